/*
 * Wraps a breakable target. Foul targets are tinted red. Smash swaps the intact object for a
 * debris prefab in the same pose, scale and parent, then starts the destruction timer.
 */
using UnityEngine;

public class Target : Unit {
	public TargetKind Kind { get; private set; }
	public bool IsFoul { get; private set; }
	public bool IsBroken { get; private set; }

	public Target(GameObject prefab, Vector3 pos, Quaternion rot, int kind,
	              bool isFoul, GameObject parent) {
		GO = Object.Instantiate(prefab, pos, rot) as GameObject;
		// The int is cast to TargetKind unchecked, so it should lie in Jar..Jug.
		Kind = (TargetKind)kind;
		GO.GetComponent<Rigidbody>().sleepThreshold = MAIN.TARG_SLEEP_THOLD;
		IsFoul = isFoul;

		if (IsFoul) {
			// Material 0 gets the red tint and material 1 a dark translucent one. Smash repeats
			// both on each debris piece.
			GO.GetComponent<Renderer>().materials[0].color =
				new Color(1f, 0f, 0f, 0.75f);
			GO.GetComponent<Renderer>().materials[1].color =
				new Color(0.137f, 0.117f, 0.176f, 0.196f);
		}

		IsBroken = false;
		// Unlike AttachToParent, this needs a non-null parent.
		GO.transform.parent = parent.transform;
	}

	public void Smash(GameObject debrisPref) {
		var go = Object.Instantiate(debrisPref, GO.transform.position, GO.transform.rotation) as GameObject;

        if (IsFoul) {
			for (int i=0; i < go.transform.childCount; ++i) {
				go.transform.GetChild(i).GetComponent<Renderer>().materials[0].color =
					new Color(1f, 0f, 0f, 0.75f);
				go.transform.GetChild(i).GetComponent<Renderer>().materials[1].color =
					new Color(0.137f, 0.117f, 0.176f, 0.196f);
			}
        }

		go.transform.localScale = GO.transform.localScale;
		go.name = GO.name + "_Broken";
		go.transform.parent = GO.transform.parent;
		Object.Destroy(GO);

		UnitTimer.Reset();
		IsBroken = true;
		// GO now refers to the debris root, so later calls act on the debris.
		GO = go;
	}

	public void Destroy() {
		Object.Destroy(GO);
		GO = null;
	}

	public bool IsSleeping() {
		return GO.GetComponent<Rigidbody>().IsSleeping();
	}

	/// <summary>
	/// Gives the seconds since Smash, or since construction if the target was never smashed.
	/// </summary>
	public float GetDestrTime() { 
		return UnitTimer.GetSeconds();
	}

	public Vector3 GetVelocity() {
		return GO.GetComponent<Rigidbody>().velocity;
	}

	public Vector3 GetAngularVelocity() {
		return GO.GetComponent<Rigidbody>().angularVelocity;
	}
}
