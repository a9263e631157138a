/*
 * Runs the soundtrack panel of the extras screen. Open fades the background music through
 * s_MusicAndAmbience, shows the panel, turns main-menu input off, fills the captions and starts a
 * grow-and-fade-in coroutine. Close reopens the extras panel, restarts the background music and
 * runs a shrink-and-fade-out coroutine. That coroutine also lowers the track volume, stops the
 * tracks and deactivates the object. isAnimating is set before each coroutine and cleared at its
 * end, and Update ignores Cancel and clicks while it is true.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>Панель саундтрека в экстрах</summary>
public class s_Extras_OST : MonoBehaviour {
	/// <summary>Тексты с номерами треков</summary>
	public s_Caption[] tracksCaptions = new s_Caption[7];
	/// <summary>Треки</summary>
	public s_Extras_track[] tracks;
	/// <summary>Альфа</summary>
	public s_Alpha sAlpha;
	/// <summary>Трансформ</summary>
	public Transform objTr; 
	/// <summary>Рендер тени</summary>
	public SpriteRenderer shadowRend;
	/// <summary>Заголовок</summary>
	public s_Caption titleCaption;
	/// <summary>Кнопка открыть папку</summary>
	public s_Button buttonGotoFolder;
	/// <summary>Идёт анимация</summary>
	private bool isAnimating;

	/// <summary>Открыть панель</summary>
	public void Open() {
		s_MusicAndAmbience.instance.FadeOutForOST_panel();
		gameObject.SetActive(true);
		ExternalInput(false);
		
		// вывод текста
		titleCaption.AssignText(s_TextData.extras_ost_title);
		// Each caption i takes entry i of extras_ost_track, so that array needs at least as many
		// entries as tracksCaptions (7 by default); null slots are skipped.
		int captionsCount = tracksCaptions.Length;
		for (int i=0; i<captionsCount; i++) {
			if (tracksCaptions[i] != null) {
				tracksCaptions[i].AssignText(s_TextData.extras_ost_track[i]);
			}
		}
		
		buttonGotoFolder.AssignTextData(s_TextData.extras_ost_gotoFolder);
		
		// анимация
		isAnimating = true;
		StartCoroutine(IOpen());
	}
	/// <summary>Закрыть панель</summary>
	public void Close() {
		s_Extras.instance.extrasPanel.Open();
		s_MusicAndAmbience.instance.StartPlaying();
		
		// анимация
		isAnimating = true;
		StartCoroutine(IClose());
	}
		
	private void Update() {
		// Input is read only when it is not globally blocked and no open or close animation is
		// running, so a second Close cannot start mid-animation.
		if (s_Common.inputIsBlocked == false && isAnimating == false) {
			if (Input.GetButtonDown("Cancel") == true) {
				Close();
				return;
			}
			
			bool clickedOutside = false;
			
			Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			// A false result from UpdateCursor for the cursor's world position counts here as the
			// cursor being outside the panel, so Fire1 there closes it.
			clickedOutside = s_Button.UpdateCursor(pos, gameObject) == false;
			
			if (Input.GetButtonDown("Fire1") == true && clickedOutside == true) {
				Close();
				return;
			}
		}
	}
		
	private void ExternalInput(bool value) { // передаём ввод в меню
		s_MainMenu menu = s_MainMenu.instance;
		if (menu != null) {
			menu.updateInput = value;
		}
	}
		
	private IEnumerator IOpen() {
		// Volume is set back to 1 because the previous IClose left every track near 0.
		SetVolumeForTracks(1f);
		
		s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_panel_open);
		
		AnimationCurve curve = s_Common.instance.curves[0];
		// At 1.25 per unscaled second the animation lasts 0.8 s whatever Time.timeScale is, and
		// time is clamped so the last frame evaluates the curve at exactly 1.
		float animSpeed = 1.25f;
		float time = 0f;
		Color shadowCol = shadowRend.color;
		
		while (time < 1f) {
			time += Time.unscaledDeltaTime * animSpeed;
			if (time > 1f) {
				time = 1f;
			}
			float curveValue = curve.Evaluate(time);
			
			// The scale grows from 0.8 to 1; for example, a curve value of 0.5 gives 0.9.
			float scale = 0.8f + curveValue * 0.2f;
			
			sAlpha.Alpha = curveValue;
			objTr.localScale = new Vector3(scale, scale, 1f);
			// shadowCol was captured before the loop, so each frame scales the starting alpha
			// instead of compounding on the previous frame.
			shadowRend.color = new Color(shadowCol.r, shadowCol.g, shadowCol.b, shadowCol.a * curveValue);
				
			yield return new WaitForEndOfFrame();
		}
		
		isAnimating = false;
	}
	
	private IEnumerator IClose() {
		AnimationCurve curve = s_Common.instance.curves[0];
		float animSpeed = 1.25f;
		float time = 0f;
		Color shadowCol = shadowRend.color;
		
		while (time < 1f) {
			time += Time.unscaledDeltaTime * animSpeed;
			if (time > 1f) {
				time = 1f;
			}
			float curveValue = curve.Evaluate(time);
			
			// The panel shrinks all the way to 0, while IOpen starts from 0.8.
			float scale = 1f - curveValue * 1f;
			
			sAlpha.Alpha = 1f -curveValue;
			objTr.localScale = new Vector3(scale, scale, 1f);
			shadowRend.color = new Color(shadowCol.r, shadowCol.g, shadowCol.b, shadowCol.a * (1f - curveValue));
			
			// Volume follows raw time, not the curve, so it falls linearly; at time 0.4 it is 0.6.
			SetVolumeForTracks(1f-time);
			
			yield return new WaitForEndOfFrame();
		}
		
		StopAll();
		
		// The shadow's starting alpha is restored so the next IOpen scales from the full value
		// rather than from 0.
		shadowRend.color = new Color(shadowCol.r, shadowCol.g, shadowCol.b, shadowCol.a);
		
		isAnimating = false;
		
		gameObject.SetActive(false);
		sAlpha.initialized = false;
	}
	
	/// <summary>
	/// Stops every non-null track; IClose calls this after the volume fade has reached 0.
	/// </summary>
	public void StopAll() {
		for (int i=0; i<tracks.Length; i++) { // звук в треках 0
			if (tracks[i] != null) {
				tracks[i].Stop();
			}
		}
	}
	
	public void SetVolumeForTracks(float value) {
		for (int i=0; i<tracks.Length; i++) {
			if (tracks[i] != null) {
				tracks[i].track.volume = value;
			}
		}
	}
	
	public void OpenExtrasFolder() {
		string extrasFolderFull = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + s_Const.extrasDir + "/OST";
		F.OpenFolderInWinExplorer(extrasFolderFull);
	}
}
