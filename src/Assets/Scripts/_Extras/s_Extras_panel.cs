/*
 * Runs the main extras panel. The soundtrack, wallpaper and character panels call its Open from
 * their own Close, so it reappears while they animate out. Open turns main-menu input off, fills
 * the title and the three button captions, and grows in at 1.5 per unscaled second, which takes
 * about 0.67 s. Close(restoreInput) shrinks it to 0 and hands input back to the main menu only
 * when restoreInput is true. Update closes it with restoreInput true on Cancel or on a click for
 * which UpdateCursor reports false.
 */
using System.Collections;
using UnityEngine;

/// <summary>Панель с дополнительными возможностями</summary>
public class s_Extras_panel : MonoBehaviour {
	/// <summary>Альфа</summary>
	public s_Alpha sAlpha;
	/// <summary>Трансформ</summary>
	public Transform objTr; 
	/// <summary>Рендер тени</summary>
	public SpriteRenderer shadowRend;
	/// <summary>Заголовок</summary>
	public s_Caption titleCaption;
	/// <summary>Кнопка саундтрека</summary>
	public s_Button ostButton;
	/// <summary>Кнопка обоев</summary>
	public s_Button wallpapersButton;
	/// <summary>Кнопка информации о персонажах</summary>
	public s_Button charactersButton;
	/// <summary>Идёт анимация</summary>
	private bool isAnimating;
	
	/// <summary>Открыть панель</summary>
	public void Open() {
		gameObject.SetActive(true);
		ExternalInput(false);
		
		// вывод текста
		titleCaption.AssignText(s_TextData.extras_panel_title);
		ostButton.AssignTextData(s_TextData.extras_buttonOST);
		wallpapersButton.AssignTextData(s_TextData.extras_buttonWallpapers);
		charactersButton.AssignTextData(s_TextData.extras_buttonCharacters);
		
		// анимация
		isAnimating = true;
		StartCoroutine(IOpen());
	}
	
	/// <summary>Закрыть панель</summary>
	public void Close(bool restoreInput) {
		// анимация
		isAnimating = true;
		StartCoroutine(IClose(restoreInput));
	}
		
	private void Update() {
		// Input is ignored while it is globally blocked or while an open or close animation runs.
		if (s_Common.inputIsBlocked == false && isAnimating == false) {
			if (Input.GetButtonDown("Cancel") == true) {
				Close(true);
				return;
			}
			
			bool clickedOutside = false;
			
			Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			clickedOutside = s_Button.UpdateCursor(pos, gameObject) == false;
			
			if (Input.GetButtonDown("Fire1") == true && clickedOutside == true) {
				Close(true);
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
		s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_panel_open);
		
		AnimationCurve curve = s_Common.instance.curves[0];
		// A speed of 1.5 makes this panel's animation about 0.67 s, shorter than the 0.8 s of the
		// sub-panels.
		float animSpeed = 1.5f;
		float time = 0f;
		Color shadowCol = shadowRend.color;
		
		while (time < 1f) {
			time += Time.unscaledDeltaTime * animSpeed;
			if (time > 1f) {
				time = 1f;
			}
			float curveValue = curve.Evaluate(time);
			
			float scale = 0.8f + curveValue * 0.2f;
			
			sAlpha.Alpha = curveValue;
			objTr.localScale = new Vector3(scale, scale, 1f);
			shadowRend.color = new Color(shadowCol.r, shadowCol.g, shadowCol.b, shadowCol.a * curveValue);
				
			yield return new WaitForEndOfFrame();
		}
		
		isAnimating = false;
	}
	
	private IEnumerator IClose(bool restoreInput) {
		AnimationCurve curve = s_Common.instance.curves[0];
		float animSpeed = 1.5f;
		float time = 0f;
		Color shadowCol = shadowRend.color;
		
		while (time < 1f) {
			time += Time.unscaledDeltaTime * animSpeed;
			if (time > 1f) {
				time = 1f;
			}
			float curveValue = curve.Evaluate(time);
			
			float scale = 1f - curveValue * 1f;
			
			sAlpha.Alpha = 1f -curveValue;
			objTr.localScale = new Vector3(scale, scale, 1f);
			shadowRend.color = new Color(shadowCol.r, shadowCol.g, shadowCol.b, shadowCol.a * (1f - curveValue));
			
			yield return new WaitForEndOfFrame();
		}
		// The shadow's starting alpha is restored before the object is deactivated, so the next
		// IOpen fades it from the full value.
		shadowRend.color = new Color(shadowCol.r, shadowCol.g, shadowCol.b, shadowCol.a);
		
		// Input goes back to the main menu only here, after the close animation has finished, and
		// only when the caller asked for it.
		if (restoreInput == true) {
			ExternalInput(true);
		}
			
		isAnimating = false;
		
		gameObject.SetActive(false);
		sAlpha.initialized = false;
	}
}
