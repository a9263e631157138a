/*
 * Fades one path segment's sprite by scaling the alpha it had at Awake. DoBlink replaces any
 * running blink with a short dip and recovery shaped by a shared curve. OnDisable stops the blink
 * and restores full opacity.
 */
using UnityEngine;
using System.Collections;

public class s_pathLine : MonoBehaviour 
{
	private SpriteRenderer rend;
	private Color startCol;
	
	private Coroutine coroutine;
	
	float alpha = 1f;
	public float Alpha
	{
		set
		{
			alpha = value;
			// Alpha multiplies the original alpha rather than replacing it, so a sprite authored
			// at 0.5 never goes above 0.5.
			rend.color = new Color(startCol.r, startCol.g, startCol.b, startCol.a * alpha);
		}
		get { return alpha; }
	}
	
	void Initialize()
	{
		rend = GetComponent<SpriteRenderer>();
		startCol = rend.color;
	}
	
	void Awake()
	{
		Initialize();
	}
	
	public void DoBlink(float iBlinkLevel, float iBlinkSpeed)
	{
		KillCoroutine();
		
		// A coroutine cannot start on an inactive object, so the segment is just reset to full.
		if (gameObject.activeInHierarchy)
		{
			coroutine = StartCoroutine(IBlink(iBlinkLevel, iBlinkSpeed));
		}
		else
		{
			Alpha = 1f;
		}
	}

IEnumerator IBlink(float iBlinkLevel, float iBlinkSpeed)
	{ 
		AnimationCurve curve = s_Common.instance.curves[1];

		float t =0f;
		while (t < 1f)
		{
			t += Time.deltaTime * iBlinkSpeed;
			if (t > 1f) t = 1f;

			// With blinkLevel 0.2, a curve value of 1 gives alpha 0.8. At blinkSpeed 5 the blink
			// lasts 0.2 s.
			Alpha = 1f - curve.Evaluate(t) * iBlinkLevel;

			yield return new WaitForEndOfFrame();
		}
		
		yield return new WaitForEndOfFrame(); 
	}
	
	void KillCoroutine()
	{
		if (coroutine != null)
		{
			StopCoroutine(coroutine);
		}
	}
	
	void OnDisable()
	{
		KillCoroutine();
		Alpha = 1f;
	}
}
