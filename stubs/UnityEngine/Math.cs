// Stand-in for the Unity engine's math types: vectors, quaternions, colours, Mathf and Random.
// Vector3 and Quaternion keep public fields, so XmlSerializer writes and reads them in level files.
using System;

namespace UnityEngine {
	public struct Vector2 {
		public float x;
		public float y;

		public Vector2(float x, float y) {
			this.x = x;
			this.y = y;
		}
	}

	public struct Vector3 {
		public float x;
		public float y;
		public float z;

		public static readonly Vector3 zero = new Vector3(0f, 0f, 0f);
		public static readonly Vector3 forward = new Vector3(0f, 0f, 1f);

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public float sqrMagnitude {
			get { return x * x + y * y + z * z; }
		}

		public float magnitude {
			get { return (float)Math.Sqrt(sqrMagnitude); }
		}

		public Vector3 normalized {
			get {
				float m = magnitude;
				return m > 1e-5f ? this / m : zero;
			}
		}

		public static float Dot(Vector3 a, Vector3 b) {
			return a.x * b.x + a.y * b.y + a.z * b.z;
		}

		public static Vector3 Scale(Vector3 a, Vector3 b) {
			return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) {
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator -(Vector3 a, Vector3 b) {
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public static Vector3 operator -(Vector3 a) {
			return new Vector3(-a.x, -a.y, -a.z);
		}

		public static Vector3 operator *(Vector3 a, float d) {
			return new Vector3(a.x * d, a.y * d, a.z * d);
		}

		public static Vector3 operator *(float d, Vector3 a) {
			return a * d;
		}

		public static Vector3 operator /(Vector3 a, float d) {
			return new Vector3(a.x / d, a.y / d, a.z / d);
		}

		// Near-equality, as in Unity.
		public static bool operator ==(Vector3 a, Vector3 b) {
			return (a - b).sqrMagnitude < 1e-10f;
		}

		public static bool operator !=(Vector3 a, Vector3 b) {
			return !(a == b);
		}

		public override string ToString() {
			return ToString("F1");
		}

		public string ToString(string format) {
			return "(" + x.ToString(format) + ", " + y.ToString(format) + ", " + z.ToString(format) + ")";
		}
	}

	public struct Quaternion {
		public float x;
		public float y;
		public float z;
		public float w;

		public static readonly Quaternion identity = new Quaternion(0f, 0f, 0f, 1f);

		public Quaternion(float x, float y, float z, float w) {
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion AngleAxis(float angle, Vector3 axis) {
			var n = axis.normalized;
			double half = angle * Math.PI / 360.0;
			float s = (float)Math.Sin(half);
			return new Quaternion(n.x * s, n.y * s, n.z * s, (float)Math.Cos(half));
		}

		public static Quaternion Inverse(Quaternion q) {
			return new Quaternion(-q.x, -q.y, -q.z, q.w);
		}

		static float Degrees(double rad) {
			float deg = (float)(rad * 180.0 / Math.PI);
			return deg < 0f ? deg + 360f : deg;
		}

		// Unity's Z, then X, then Y order, each angle within 0..360.
		public Vector3 eulerAngles {
			get {
				double sx = Math.Max(-1.0, Math.Min(1.0, 2.0 * (w * x - y * z)));
				return new Vector3(Degrees(Math.Asin(sx)),
				                   Degrees(Math.Atan2(2.0 * (x * z + w * y), w * w - x * x - y * y + z * z)),
				                   Degrees(Math.Atan2(2.0 * (x * y + w * z), w * w - x * x + y * y - z * z)));
			}
		}

		public static Quaternion operator *(Quaternion a, Quaternion b) {
			return new Quaternion(a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			                      a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
			                      a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
			                      a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator *(Quaternion q, Vector3 v) {
			var r = q * new Quaternion(v.x, v.y, v.z, 0f) * Inverse(q);
			return new Vector3(r.x, r.y, r.z);
		}

		// Near-equality through the dot product, as in Unity.
		public static bool operator ==(Quaternion a, Quaternion b) {
			return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w > 0.999999f;
		}

		public static bool operator !=(Quaternion a, Quaternion b) {
			return !(a == b);
		}

		public override string ToString() {
			return ToString("F1");
		}

		public string ToString(string format) {
			return "(" + x.ToString(format) + ", " + y.ToString(format) + ", " + z.ToString(format) + ", " + w.ToString(format) + ")";
		}
	}

	public struct Color {
		public float r;
		public float g;
		public float b;
		public float a;

		public static readonly Color white = new Color(1f, 1f, 1f, 1f);

		public Color(float r, float g, float b, float a) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}

	public static class Mathf {
		public static float Abs(float f) {
			return Math.Abs(f);
		}

		public static float Clamp(float value, float min, float max) {
			return Math.Max(min, Math.Min(max, value));
		}
	}

	public static class Random {
		static readonly System.Random rnd = new System.Random();

		public static float Range(float min, float max) {
			return min + (float)rnd.NextDouble() * (max - min);
		}
	}
}
