/*
 * Destroys its GameObject once the scaled time since Start reaches time, checked each frame, so a
 * timeScale of 0 postpones it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class s_DestroyTime : MonoBehaviour {
	
	public float time = 1;

	void Start () {
		StartCoroutine(IDestroyAfterTime());
	}

	IEnumerator IDestroyAfterTime()
	{
		float t = 0;
		while (t < time)
		{
			t += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		Kill();
	}

	void Kill () {
		Destroy(gameObject);
	}
}
