/*
 * Sends a blink wave along the s_pathLine children. After a random wait within interval, one
 * coroutine steps through the segments in order. It waits 1/speed seconds before blinking each
 * one. Nothing runs until Initialize is called.
 */
using UnityEngine;
using System.Collections;

public class s_pathLineAnimation : MonoBehaviour 
{
	public TRange interval = new TRange(4f, 6f);
	public float speed = 2.5f;
	
	private s_pathLine[] path;
	
	public float blinkLevel = 0.2f;
	public float blinkSpeed = 5f;
	
	private float timeCounter = 0f;
	private float nextTime = 0f;
	
	bool initialized = false;
	
	public void Initialize()
	{
		// GetComponentsInChildren returns segments in hierarchy order, and that order sets the
		// direction of the wave.
		path = transform.GetComponentsInChildren<s_pathLine>();
		
		nextTime = Random.Range(interval.Min, interval.Max);
		
		initialized = true;
	}
	
	void Update()
	{
		if (initialized)
		{
			timeCounter += Time.deltaTime;
			if (timeCounter >= nextTime)
			{
				timeCounter = 0f;
				nextTime = Random.Range(interval.Min, interval.Max);
				// At speed 2.5 each segment starts 0.4 s after the previous one, so 10 segments
				// take 4 s. A new wave starts on schedule whether or not the last one has
				// finished.
				StartCoroutine(IPathAnimation());
			}
		}
	}
	
	IEnumerator IPathAnimation()
	{ 
		int c = path.Length;
		for (int i=0; i<c; i++)
		{
			float t =0f;
			while (t < 1f)
			{
				t += Time.deltaTime * speed;
				if (t > 1f) t = 1f;
				
				yield return new WaitForEndOfFrame();
			}
			
			path[i].DoBlink(blinkLevel, blinkSpeed);
		}

		yield return new WaitForEndOfFrame();
	}
}
