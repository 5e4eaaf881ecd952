/*
 * Marks a GameObject with an integer index, where -1 means unset.
 */
using UnityEngine;

public class RotatorLabel : MonoBehaviour {
	public int Idx = -1;
}
