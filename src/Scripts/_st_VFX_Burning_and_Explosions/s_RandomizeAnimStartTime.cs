/*
 * Starts the Animation's default clip at a random normalized time between min and max.
 */
using UnityEngine;

public class s_RandomizeAnimStartTime : MonoBehaviour {
	
	public Animation anim;
	public float min;
	public float max = 1;

	void Start () {
		string clipName = anim.clip.name;
		anim[clipName].normalizedTime = Random.Range (min, max);
	}
}
