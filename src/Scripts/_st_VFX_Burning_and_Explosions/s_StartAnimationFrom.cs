/*
 * In Awake, starts the default clip of the given Animation, or this object's own, at startFrom.
 * The value is clamped to [0,1] and written back, and nothing happens if there is no Animation.
 */
using UnityEngine;

public class s_StartAnimationFrom : MonoBehaviour {
	
	public float startFrom;
	public Animation anim;

	void Awake () {

		if (anim == null)
		{
			anim = GetComponent<Animation>();
		}

		if (anim != null)
		{
			if (startFrom < 0) {startFrom = 0;
			} else if (startFrom > 1) {startFrom = 1;}

			string clipName = anim.clip.name;
			anim[clipName].normalizedTime = startFrom;
		}
	}
}
