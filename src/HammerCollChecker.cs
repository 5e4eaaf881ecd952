/*
 * Forwards every collision of the hammer's GameObject to the GameManager.
 */
using UnityEngine;

public class HammerCollChecker : MonoBehaviour {
	void OnCollisionEnter(Collision col) {
		Singleton<GameManager>.I.ProcessHammerCollision(col);
	}
}
