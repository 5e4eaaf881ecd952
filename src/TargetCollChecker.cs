/*
 * Forwards each collision of a target object to the GameManager, with that object.
 */
using UnityEngine;

public class TargetCollChecker : MonoBehaviour {
	void OnCollisionEnter(Collision col) {
		Singleton<GameManager>.I.ProcessTargetCollision(gameObject, col);
	}
}
