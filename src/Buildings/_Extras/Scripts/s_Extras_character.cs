/*
 * Fades a character panel in and out by driving an s_Alpha component along a shared animation
 * curve. Open and Close set the isAnimating flag on the s_Extras_characters owner, and each
 * coroutine clears it when its fade ends; closing also deactivates the panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class s_Extras_character : MonoBehaviour {
	
	public s_Alpha sAlpha;
	public s_Caption nameCaption;
	public s_Caption textCaption;
	public s_Extras_characters extraCharacters;

	public void Open () {
		// The object is activated first because a coroutine cannot be started on an inactive
		// GameObject.
		gameObject.SetActive(true);
		extraCharacters.isAnimating = true;
		StartCoroutine(IOpen());
	}

	public void Close () {
		extraCharacters.isAnimating = true;
		StartCoroutine(IClose());
	}

	IEnumerator IOpen () {
		s_Audio.instance.PlaySfx (s_Audio.instance.sfx.sfx_panel_open);
		AnimationCurve curve = s_Common.instance.curves[0];
		float animSpeed = 1.25f;

		float t = 0;
        while (t < 1f)
        {
			// Unscaled time keeps the fade running while timeScale is 0. At 1.25 per second, t
			// reaches 1 after 0.8 s.
			t += Time.unscaledDeltaTime * animSpeed; if (t > 1) {t = 1;}
			float k = curve.Evaluate(t);
			sAlpha.Alpha = k;

			yield return new WaitForEndOfFrame();
		}

		extraCharacters.isAnimating = false;
	}

	IEnumerator IClose () {
		AnimationCurve curve = s_Common.instance.curves[0];
		float animSpeed = 1.25f;

		float t = 0;
        while (t < 1f)
        {
			t += Time.unscaledDeltaTime * animSpeed; if (t > 1) {t = 1;}
			float k = curve.Evaluate(t);
			sAlpha.Alpha = 1-k;

			yield return new WaitForEndOfFrame();
		}

		extraCharacters.isAnimating = false;
		gameObject.SetActive(false);
		// This makes s_Alpha gather its targets and base colours again on its next Alpha set.
		sAlpha.initialized = false;
	}
}
