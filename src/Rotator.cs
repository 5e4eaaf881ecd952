/*
 * Wraps a rotator sprite that follows a given rotation and plays a click each time it turns past a
 * fixed angle step.
 */
using UnityEngine;

public class Rotator : Unit {
	float prevAngle = 0f;

	public Rotator(GameObject prefab, Vector3 pos, GameObject parent) {
		// The sprite is placed at z = 1 regardless of pos.z.
		GO = Object.Instantiate(prefab, new Vector3(pos.x, pos.y, 1),
		                        Quaternion.identity) as GameObject;
		AttachToParent(parent);
	}

	/// <summary>
	/// Only alpha changes; the sprite's RGB values are kept.
	/// </summary>
	public void SetAlpha(float val) {
		var curCol = GO.GetComponent<SpriteRenderer>().color;
		GO.GetComponent<SpriteRenderer>().color = new Color(curCol.r,
		                                                    curCol.g,
		                                                    curCol.b, val);
	}

	public void Destroy() {
		Object.Destroy(GO);
		GO = null;
	}

	public void UpdateRotation(Quaternion rot) {
		SetRotation(rot);
		
		float angle = GetRotation().eulerAngles.z;

		// Unwraps across 0/360: with prevAngle 350 and angle 10, prevAngle becomes -10, a 20°
		// difference rather than 340°.
		if (Mathf.Abs(angle - prevAngle) > 180f) {
			prevAngle = prevAngle > angle ? prevAngle - 360f : prevAngle + 360f;
		}

		// A sound plays once the turn since the last sound exceeds ROTR_SND_STEP (50°). Resetting
		// prevAngle then starts the next step.
		if (Mathf.Abs(angle - prevAngle) > MAIN.ROTR_SND_STEP) {
			Singleton<SfxManager>.I.PlaySfx(Sfx.Rotator, 1.0f);
			prevAngle = angle;
		}
	}
}
