/*
 * Builds a hammer as a physics body that swings on a motorised hinge about a pivot, then releases
 * it as a free projectile. The pivot sits HAMM_ANCHOR_Y above the body's origin, so the body is
 * placed at the pivot minus Anchor. While the hinge exists, the motor drives the swing. Shoot
 * removes the hinge and adds an impulse along the current motion. Reset and SetNewShootPos rebuild
 * the hinge so the hammer can be aimed again, and State records which phase it is in.
 */
using UnityEngine;

public enum HammerState {
	None,
	Ready,
	Rotating,
	Shooting,
	Stopped
}

public class Hammer : Unit {
	public HammerState State { get; set; }
	public Vector3 Anchor { get; private set; }
	private Vector3 initPos;

	public Hammer(GameObject prefab, Vector3 pos, GameObject parent) {
		SetInitPos(pos);
		Anchor = new Vector3(0f, MAIN.HAMM_ANCHOR_Y, 0f);
		// Offsetting by Anchor puts the hinge's local anchor point at initPos when the body is
		// unrotated.
		GO = Object.Instantiate(prefab, initPos - Anchor,
		                        Quaternion.identity) as GameObject;
		GO.GetComponent<Rigidbody>().sleepThreshold = MAIN.HAMM_SLEEP_THOLD;
		AddHingeJoint();
		AttachToParent(parent);
		State = HammerState.Ready;
	}

	public void Destroy() {
		DestroyHingeJoint();
		Object.Destroy(GO);
		GO = null;
	}

	public void Reset() {
		GO.GetComponent<Rigidbody>().velocity = Vector3.zero;
		GO.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
		GO.GetComponent<Renderer>().material.color = Color.white;
		SetPosition(initPos - Anchor);
		SetRotation(Quaternion.identity);
		DestroyHingeJoint();
		AddHingeJoint();
		State = HammerState.Ready;
		ResetTimer();
	}

	/// <summary>
	/// Moves the pivot to pos with the body offset by dPos, and restarts the motor at motVel so the
	/// hammer keeps spinning after the move.
	/// </summary>
	public void SetNewShootPos(Vector3 pos, Vector3 dPos, float motVel) {
		DestroyHingeJoint();
		SetPosition(pos - dPos);
		SetInitPos(pos);
		AddHingeJoint(motVel);
	}

	public void SetInitPos(Vector3 pos) {
		initPos = pos;
	}

	/// <summary>
	/// Returns false without a GameObject or Rigidbody. The axis is forward, so the swing stays in
	/// the XY plane. The default target velocity of 0 makes the motor brake the swing with up to
	/// MOTOR_FORCE.
	/// </summary>
	public bool AddHingeJoint(float velocity = 0) {
		if (GO == null || GO.GetComponent<Rigidbody>() == null) {
			return false;
		}

		var hj = GO.AddComponent<HingeJoint>();
		hj.axis = Vector3.forward;
		hj.anchor = Anchor;
		hj.autoConfigureConnectedAnchor = true;
		
		hj.connectedAnchor = new Vector3(0F, 0F, 0F);
		
		var motor = hj.motor;
		motor.force = CTRL.MOTOR_FORCE;
		motor.targetVelocity = velocity;
		motor.freeSpin = false;
		hj.motor = motor;
		
		hj.useMotor = true;
		
		return true;
	}
	
	public void DestroyHingeJoint() {
		if (GO.GetComponent<HingeJoint>() != null) {
			Object.Destroy(GO.GetComponent<HingeJoint>());
		}
	}

	public Vector3 GetVel() {
		return GO.GetComponent<Rigidbody>().velocity;
	}
	
	public Vector3 GetAngVel() {
		return GO.GetComponent<Rigidbody>().angularVelocity;
	}

	/// <summary>
	/// Free flight starts once the hinge is removed. The timer is reset so that GetTimerValue
	/// measures time since the shot.
	/// </summary>
	public void Shoot() {
		State = HammerState.Shooting;
		DestroyHingeJoint();

		var rb = GO.GetComponent<Rigidbody>();

		// A zero velocity or spin falls back to a small default, so a hammer at rest still gets a
		// push.
		Vector3 fromVec = rb.velocity != Vector3.zero ?
			rb.velocity : new Vector3(0, 0.1f, 0);
		Vector3 tqFromVec = rb.angularVelocity != Vector3.zero ?
			rb.angularVelocity : new Vector3(0, 0, 0.1f);

		// The impulse equals the in-plane velocity with z dropped, so the body's speed roughly
		// doubles in its current direction.
		rb.AddForce(new Vector3(fromVec.x, fromVec.y, 0), ForceMode.Impulse);
		// Scales the spin by SHOOT_TORQUE (-0.1): an angular z of 10 gives a -1 impulse, which
		// damps the rotation.
		rb.AddTorque(new Vector3(0, 0, tqFromVec.z * CTRL.SHOOT_TORQUE), ForceMode.Impulse);
		UnitTimer.Reset();
	}

	public bool IsSleeping() {
		return GO.GetComponent<Rigidbody>().IsSleeping();
	}
}
