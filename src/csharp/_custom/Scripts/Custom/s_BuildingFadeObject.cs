/*
 * Holds per-object fade settings, a start value and whether to animate, with no behaviour of its
 * own.
 */
using UnityEngine;

public class s_BuildingFadeObject : MonoBehaviour {
	public float startFading;
	public bool doFadeAnimation = true;
}
