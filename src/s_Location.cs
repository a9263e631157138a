using System.Collections;
using UnityEngine;

// сцена локации: номер локации и переход между столом с картами и городом
public class s_Location : MonoBehaviour
{
	public static s_Location instance;

	public int location;
	public s_Alpha townAlpha;
	public float fadeSpeed = 1.5f;

	void Awake()
	{
		instance = this;
	}

	// к уровню: город уходит в тень
	public static void FadeIn()
	{
		instance.Fade(1, 0);
	}

	// к экрану строительства: город проявляется
	public static void FadeOut()
	{
		instance.Fade(0, 1);
	}

	void Fade(float iFrom, float iTo)
	{
		if (townAlpha == null) return;
		StopAllCoroutines();
		StartCoroutine(IFade(iFrom, iTo));
	}

	IEnumerator IFade(float iFrom, float iTo)
	{
		for (float t = 0; t < 1; t += Time.deltaTime * fadeSpeed)
		{
			townAlpha.Alpha = Mathf.Lerp(iFrom, iTo, t);
			yield return null;
		}
		townAlpha.Alpha = iTo;
	}
}
