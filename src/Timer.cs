/*
 * Measures real time since creation or the last Reset, and keeps counting through changes to
 * timeScale.
 */
using UnityEngine;

public class Timer {
	private float initTimerValue;

	public Timer() {
		Reset();
	}

	public void Reset() {
		initTimerValue = Time.realtimeSinceStartup;
	}

	public float GetSeconds() {
		return Time.realtimeSinceStartup - initTimerValue;
	}
}
