/*
 * Runs the character info panel of the extras screen. Open shows the panel, turns main-menu input
 * off, fills the title, the buttons, and the name and description captions by index from
 * s_TextData, starts the grow-in animation and opens the current character object. Next and
 * previous close the current character, step chIndex with wraparound over four and open the new
 * one. Unlike the other extras panels it has no s_Alpha, so only scale and shadow alpha animate.
 * chIndex is not reset on Open, so the panel reopens on the last character viewed.
 */
using System.Collections;
using UnityEngine;

/// <summary>Панель с информацией о персонажах в экстрах</summary>
public class s_Extras_characters : MonoBehaviour {
	/// <summary>Текущий персонаж</summary>
	public int chIndex;
	/// <summary>Объекты с персонажами</summary>
	public s_Extras_character[] characters = new s_Extras_character[4];
	/// <summary>Тексты с именами</summary>
	public s_Caption[] namesCaptions = new s_Caption[4];
	/// <summary>Тексты с описаниями</summary>
	public s_Caption[] textsCaptions = new s_Caption[4];
	/// <summary>Трансформ</summary>
	public Transform objTr; 
	/// <summary>Рендер тени</summary>
	public SpriteRenderer shadowRend;
	/// <summary>Заголовок</summary>
	public s_Caption titleCaption;
	/// <summary>Текст с индексом текущего персонажа</summary>
	public s_Caption indexCaption;
	/// <summary>Кнопка предыдущего персонажа</summary>
	public s_Button buttonPrevious;
	/// <summary>Кнопка следующего персонажа</summary>
	public s_Button buttonNext;
	/// <summary>Идёт анимация</summary>
	[HideInInspector] public bool isAnimating;
	
	/// <summary>Открыть панель</summary>
	public void Open() {
		gameObject.SetActive(true);
		ExternalInput(false);
		
		// вывод текста
		titleCaption.AssignText(s_TextData.extras_ch_title);
		buttonPrevious.AssignTextData(s_TextData.extras_ch_previous); // вывод текстов в кнопки
		buttonNext.AssignTextData(s_TextData.extras_ch_next);
		
		// Names and descriptions are looked up by caption index, so extras_ch_name and
		// extras_ch_text need at least as many entries as their caption arrays (4 by default).
		int namesCaptionsCount = namesCaptions.Length;
		for (int i=0; i<namesCaptionsCount; i++) {
			if (namesCaptions[i] != null) {
				namesCaptions[i].AssignText(s_TextData.extras_ch_name[i]);
			}
		}
		int textsCaptionsCount = textsCaptions.Length;
		for (int i=0; i<textsCaptionsCount; i++) {
			if (textsCaptions[i] != null) {
				textsCaptions[i].AssignText(s_TextData.extras_ch_text[i]);
			}
		}
		
		// анимация
		isAnimating = true;
		StartCoroutine(IOpen());
		
		// The character object is opened while the panel animation runs, not after it ends.
		if (characters[chIndex] != null) {
			characters[chIndex].Open();
		}
	}
	
	/// <summary>Закрыть панель</summary>
	public void Close() {
		s_Extras.instance.extrasPanel.Open();

		// анимация
		isAnimating = true;
		StartCoroutine(IClose());
		
		// The current character is closed along with the panel; chIndex keeps its value for the
		// next Open.
		if (characters[chIndex] != null) {
			characters[chIndex].Close();
		}
	}
		
	private void Update() {
		// Input is read only when it is not globally blocked and no animation is running; Cancel,
		// or Fire1 when UpdateCursor reports false, closes the panel.
		if (s_Common.inputIsBlocked == false && isAnimating == false) {
			if (Input.GetButtonDown("Cancel") == true) {
				Close();
				return;
			}
			
			bool clickedOutside = false;
			
			Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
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
		s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_panel_open);
		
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
			
			// The scale grows from 0.8 to 1 over 0.8 s of unscaled time (1.25 per second).
			float scale = 0.8f + curveValue * 0.2f;
			objTr.localScale = new Vector3(scale, scale, 1f);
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
			
			// The panel shrinks to 0, and the shadow alpha falls from its starting value to 0.
			float scale = 1f - curveValue * 1f;
			objTr.localScale = new Vector3(scale, scale, 1f);
			shadowRend.color = new Color(shadowCol.r, shadowCol.g, shadowCol.b, shadowCol.a * (1f - curveValue));
				
			yield return new WaitForEndOfFrame();
		}
		// The shadow's starting alpha is restored so the next IOpen scales from the full value.
		shadowRend.color = new Color(shadowCol.r, shadowCol.g, shadowCol.b, shadowCol.a);
		
		isAnimating = false;
		
		gameObject.SetActive(false);
	}
	
	/// <summary>Следующий персонаж</summary>
	public void NextCharacter() {
		// The outgoing character must be closed before chIndex changes, because afterwards the
		// index points at the new one.
		if (characters[chIndex] != null) {
			characters[chIndex].Close();
		}
		
		chIndex++;
		// The wrap uses a fixed count of 4, so the characters array needs at least 4 entries;
		// stepping from 3 goes to 0.
		if (chIndex >= 4) {
			chIndex = 0;
		}
		
		if (characters[chIndex] != null) {
			characters[chIndex].Open();
		}
		
		UpdateIndexCaption();
	}
	
	/// <summary>Предыдущий персонаж</summary>
	public void PreviousCharacter() {
		if (characters[chIndex] != null) {
			characters[chIndex].Close();
		}
		
		chIndex--;
		if (chIndex < 0) {
			// Stepping back from 0 wraps to 3, the last of the four.
			chIndex = 3;
		}
		
		if (characters[chIndex] != null) {
			characters[chIndex].Open();
		}
		
		UpdateIndexCaption();
	}
	
	private void UpdateIndexCaption() { // обновить текст с текущим индексом
		// The display is 1-based; chIndex 0 shows "1/4".
		indexCaption.text = string.Format("{0}/{1}", chIndex + 1, 4);
	}
}
