// Stand-in for the Unity player, and the program's Main: it runs each
// [RuntimeInitializeOnLoadMethod], then runs frames of 1/60 s on a simulated clock as the typed
// commands on standard input say, in place of keyboard, mouse and screen.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine {
	public static class UnityPlayer {
		const float FrameTime = 1f / 60f;
		static bool quit;

		public static void Main(string[] args) {
			Load();
			string line;
			while (!quit && !Application.QuitRequested && (line = Console.ReadLine()) != null) {
				Command(line);
			}
			Close();
		}

		internal static void Load() {
			Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
			foreach (var m in Assembly.GetExecutingAssembly().GetTypes().SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))) {
				if (m.GetCustomAttribute<RuntimeInitializeOnLoadMethod>() != null) {
					m.Invoke(null, null);
				}
			}
			Frames(1);
		}

		internal static void Command(string line) {
			var a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			try {
				Command(a);
			}
			catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException) {
				Console.WriteLine("Bad command: " + line);
			}
		}

		static void Command(string[] a) {
			if (a.Length == 0) {
				return;
			}
			switch (a[0]) {
			case "press":
				Key((KeyCode)Enum.Parse(typeof(KeyCode), a[1]), 1);
				break;
			case "hold":
				Key((KeyCode)Enum.Parse(typeof(KeyCode), a[1]), Count(a[2]));
				break;
			case "click":
				Click(a[1]);
				break;
			case "drag":
				Drag(a[1], float.Parse(a[2]), Count(a[3]));
				break;
			case "mouse":
				var pos = new Vector3(float.Parse(a[1]), float.Parse(a[2]), 0f);
				Input.MouseDelta = pos - Input.mousePosition;
				Input.mousePosition = pos;
				Input.MouseDown = true;
				Frames(1);
				Input.MouseUp = true;
				Frames(1);
				break;
			case "wait":
				Frames(Count(a[1]));
				break;
			case "show":
				Show();
				break;
			case "quit":
				quit = true;
				break;
			default:
				Console.WriteLine("Unknown command: " + a[0]);
				break;
			}
		}

		static int Count(string seconds) {
			return (int)Math.Round(float.Parse(seconds) * 60f);
		}

		static void Key(KeyCode key, int frames) {
			Input.Held.Add(key);
			Input.Down.Add(key);
			Frames(Math.Max(frames, 1));
			Input.Held.Remove(key);
		}

		// The last one made is drawn on top, so it takes the click.
		static T Find<T>(string name) where T : Component {
			return GameObject.All.Where(go => go.activeInHierarchy && go.name == name)
				.Select(go => go.GetComponent<T>()).LastOrDefault(c => c != null);
		}

		static bool Usable(Selectable s, string name) {
			if (s == null) {
				Console.WriteLine("No active " + name + " on the screen.");
			}
			else if (!s.interactable) {
				Console.WriteLine(name + " can't be used now.");
			}
			return s != null && s.interactable;
		}

		static void Click(string name) {
			var button = Find<Button>(name);
			if (Usable(button, name)) {
				Script(button.onClick.Invoke);
				Frames(1);
			}
		}

		static void Drag(string name, float value, int frames) {
			var bar = Find<Scrollbar>(name);
			if (Usable(bar, name)) {
				bar.value = value;
				Frames(frames);
				foreach (var trigger in bar.GetComponents<EventTrigger>()) {
					foreach (var entry in trigger.triggers.Where(e => e.eventID == EventTriggerType.EndDrag)) {
						Script(() => entry.callback.Invoke(new BaseEventData()));
					}
				}
				Frames(1);
			}
		}

		// An exception from a script is printed, and play goes on.
		static void Script(Action action) {
			try {
				action();
			}
			catch (Exception e) {
				Console.WriteLine(e);
			}
		}

		static MonoBehaviour[] Behaviours() {
			return GameObject.All.Where(go => go.activeInHierarchy).SelectMany(go => go.GetComponents<MonoBehaviour>()).ToArray();
		}

		/// <summary>
		/// Physics.Step runs once per frame with the scaled frame time, and only Start and Update
		/// are sent. Unity steps physics in fixed steps of Time.fixedDeltaTime, which are
		/// independent of the frame rate, and it also sends FixedUpdate and LateUpdate.
		/// </summary>
		internal static void Frames(int count) {
			for (int i = 0; i < count && !Application.QuitRequested; i++) {
				Time.frameCount++;
				Time.realtimeSinceStartup += FrameTime;
				Time.deltaTime = FrameTime * Time.timeScale;
				foreach (var mb in Behaviours()) {
					if (!mb.started && mb.isActiveAndEnabled) {
						mb.started = true;
						mb.Send("Start");
					}
				}
				Physics.Step(Time.deltaTime);
				foreach (var mb in Behaviours()) {
					if (mb.started && mb.isActiveAndEnabled) {
						mb.Send("Update");
					}
				}
				MonoBehaviour.RunCoroutines();
				Input.Down.Clear();
				Input.MouseDown = Input.MouseUp = false;
				Input.MouseDelta = Vector3.zero;
			}
		}

		// As a window's close: OnApplicationQuit, then every object is destroyed.
		static void Close() {
			foreach (var mb in Behaviours()) {
				mb.Send("OnApplicationQuit");
			}
			foreach (var go in GameObject.All.Where(go => go.transform.parent == null).ToArray()) {
				Object.Destroy(go);
			}
		}

		static void Show() {
			Console.WriteLine("Screen: " + Screen.width + "x" + Screen.height + (Screen.fullScreen ? " fullscreen" : " windowed"));
			var cam = (Camera)Object.FindObjectOfType(typeof(Camera));
			foreach (var go in GameObject.All.Where(go => go.activeInHierarchy)) {
				foreach (var text in go.GetComponents<Text>().Where(t => t.enabled)) {
					Console.WriteLine("Text " + go.name + ": " + text.text.Replace("\n", " / "));
				}
				foreach (var button in go.GetComponents<Button>()) {
					Console.WriteLine("Button " + go.name + (button.interactable ? "" : " (not clickable)"));
				}
				foreach (var bar in go.GetComponents<Scrollbar>()) {
					Console.WriteLine("Scrollbar " + go.name + ": " + bar.value.ToString("0.##") + (bar.interactable ? "" : " (not usable)"));
				}
				foreach (var image in go.GetComponents<Image>().Where(i => i.enabled)) {
					Console.WriteLine("Image " + go.name + ": " + (image.sprite != null ? image.sprite.name : "none"));
				}
				if (go.GetComponent<Renderer>() != null) {
					var t = go.transform;
					var px = cam.WorldToScreenPoint(t.position);
					Console.WriteLine("Object " + go.name + " tag=" + go.tag + " pos=" + t.position.ToString("F2") +
					                  " px=(" + px.x.ToString("F0") + ", " + px.y.ToString("F0") + ") angle=" + t.rotation.eulerAngles.z.ToString("F0"));
				}
			}
		}
	}
}
