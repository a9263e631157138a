using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

// смена сцены через затемнение экрана
public class s_Fade : MonoBehaviour
{
	SpriteRenderer rend;

	// iSpeed - 1/длительность затемнения; iFadeMusic - увести музыку сцены
	public static void ChangeScene(string iScene, float iSpeed, bool iFadeMusic)
	{
		GameObject go = new GameObject("Fade");
		// The fade survives the load so that it can fade the new scene back in.
		DontDestroyOnLoad(go);
		s_Fade fade = go.AddComponent<s_Fade>();
		fade.rend = go.AddComponent<SpriteRenderer>();
		// 4 pixels at 4 per unit make a 1-unit sprite, and the scale of 100 stretches it to 100
		// units.
		fade.rend.sprite = Sprite.Create(Texture2D.whiteTexture, new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f), 4);
		go.transform.localScale = new Vector3(100, 100, 1);
		fade.rend.color = new Color(0, 0, 0, 0);
		// short.MaxValue is the largest sorting order, so the fade draws above everything.
		fade.rend.sortingOrder = short.MaxValue;
		s_Common.inputIsBlocked = true;
		if (iFadeMusic && s_MusicAndAmbience.instance != null)
		{
			s_MusicAndAmbience.instance.FadeOut();
		}
		fade.StartCoroutine(fade.IChangeScene(iScene, iSpeed));
	}

	IEnumerator IChangeScene(string iScene, float iSpeed)
	{
		// Unscaled time keeps the fade running while timeScale is 0. Speed 2 means about 0.5 s
		// each way.
		for (float t = 0; t < 1; t += Time.unscaledDeltaTime * iSpeed)
		{
			rend.color = new Color(0, 0, 0, t);
			yield return null;
		}
		rend.color = Color.black;
		// the new scene starts with free input and running time; its own Start may block it again
		s_Common.inputIsBlocked = false;
		Time.timeScale = 1f;
		SceneManager.LoadScene(iScene);
		// LoadScene finishes on the next frame, so the fade-in waits one frame.
		yield return null;

		for (float t = 1; t > 0; t -= Time.unscaledDeltaTime * iSpeed)
		{
			rend.color = new Color(0, 0, 0, t);
			yield return null;
		}
		Destroy(gameObject);
	}
}
