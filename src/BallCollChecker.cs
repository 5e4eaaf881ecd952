/*
 * Forwards each ball collision to the GameManager with the ball's momentum magnitude, for example
 * mass 2 at speed 3 gives 6.
 */
using UnityEngine;

public class BallCollChecker : MonoBehaviour {
	void OnCollisionEnter(Collision col) {
		var rb = gameObject.GetComponent<Rigidbody>();
		var velMag = (rb.velocity * rb.mass).magnitude;

		Singleton<GameManager>.I.ProcessBallCollision(col, velMag);
	}
}
