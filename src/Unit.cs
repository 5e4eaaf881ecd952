/*
 * Base wrapper around a GameObject that subclasses assign to GO. It provides transform access and
 * a timer started at construction.
 */
using UnityEngine;

public class Unit {
	public GameObject GO { get; protected set; }
	protected Timer UnitTimer;

	public Unit() {
		UnitTimer = new Timer();
	}

	public Vector3 GetPosition() {
		return GO.transform.position;
	}

	public void SetPosition(Vector3 pos) {
		GO.transform.position = pos;
	}

	public Quaternion GetRotation() {
		return GO.transform.rotation;
	}

	public void SetRotation(Quaternion rot) {
		GO.transform.rotation = rot;
	}

	public void Rotate(Vector3 axis, float angle) {
		GO.transform.Rotate(axis, angle);
	}

	public Vector3 GetScale() {
		return GO.transform.localScale;
	}

	public void SetScale(Vector3 scl) {
		GO.transform.localScale = scl;
	}

	public void AttachToParent(GameObject parentGO) {
		// Unity's bool conversion treats null and destroyed objects as false, leaving the unit
		// unparented.
		if (parentGO) {
			GO.transform.parent = parentGO.transform;
		}
	}

	public void ResetTimer() {
		UnitTimer.Reset();
	}

	public float GetTimerValue() {
		return UnitTimer.GetSeconds();
	}
}
