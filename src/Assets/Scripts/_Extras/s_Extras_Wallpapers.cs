/*
 * Shows seven wallpapers in the extras screen and lets the user page through them with a
 * cross-fade. Each JPG is loaded once, on first view, from StreamingAssets/CE/wallpapers into its
 * sprite renderer. The current file can be copied to the Documents extras folder or set as the
 * desktop wallpaper through winWallpaper. wpIndex is the slot shared by navigation, caption, save
 * and set, and isLoaded records which slots have already been tried. The open and close
 * animations, and the isAnimating flag that gates Update, follow the same pattern as the other
 * extras panels.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>Панель с обоями в экстрах</summary>
public class s_Extras_Wallpapers : MonoBehaviour {
	/// <summary>Рендеры обоев на панели</summary>
	public SpriteRenderer[] wallpapersRends;
	/// <summary>Загружены ли данные обои из внешнего файла</summary>
	bool[] isLoaded;
	/// <summary>Альфа</summary>
	public s_Alpha sAlpha;
	/// <summary>Трансформ</summary>
	public Transform objTr;
	/// <summary>Рендер теней</summary>
	public SpriteRenderer shadowRend;
	/// <summary>Заголовок</summary>
	public s_Caption titleCaption;
	/// <summary>Текст с индексом текущих обоев</summary>
	public s_Caption indexCaption;
	/// <summary>Кнопка предыдущих обоев</summary>
	public s_Button buttonPrevious;
	/// <summary>Кнопка следующих обоев</summary>
	public s_Button buttonNext;
	/// <summary>Кнопка установить обои на раб. стол</summary>
	public s_Button buttonSet;
	/// <summary>Кнопка открыть папку</summary>
	public s_Button buttonGotoFolder;
	/// <summary>Текст с подсказкой про галочку</summary>
	public s_Caption stretchCaption;
	/// <summary>Винда</summary>
	public winWallpaper winWallpaper;
	/// <summary>Галочка с растягиванием картинки</summary>
	public s_CheckBox stretchedBox;
	/// <summary>Идёт анимация</summary>
	private bool isAnimating;
	/// <summary>Текущие обои</summary>
	private int wpIndex;
	
	/// <summary>Открыть панель</summary>
	public void Open() {
		// The flags are created on the first Open, one per renderer, and kept after that, so each
		// file is read at most once per instance.
		if (isLoaded == null) {
			isLoaded = new bool[wallpapersRends.Length];
		}
		
		// Only the first wallpaper is loaded here; the others load in IChangeWallpaper when first
		// shown.
		LoadExternalImage(0);
		stretchedBox.SetCheckedWithoutUpdate(false);
		
		gameObject.SetActive(true);
		ExternalInput(false);
		
		// вывод текста
		titleCaption.AssignText(s_TextData.extras_wp_title);
		
		buttonPrevious.AssignTextData(s_TextData.extras_wp_previous);
		buttonNext.AssignTextData(s_TextData.extras_wp_next);
		buttonSet.AssignTextData(s_TextData.extras_wp_set);
		buttonGotoFolder.AssignTextData(s_TextData.extras_wp_gotoFolder);
		
		stretchCaption.AssignText(s_TextData.extras_wp_stretch);
		
		// анимация
		isAnimating = true;
		StartCoroutine(IOpen());
	}
	
	/// <summary>Закрыть панель</summary>
	public void Close() {
		s_Extras.instance.extrasPanel.Open();

		// анимация
		isAnimating = true;
		StartCoroutine(IClose());
	}
		
	private void Update() {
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
	
	/// <summary>
	/// Returns true only on the first visit to a slot, whether or not the file existed. The flag is
	/// set even for a missing file, so that slot is never retried and its renderer keeps whatever
	/// sprite it already had.
	/// </summary>
	private bool LoadExternalImage(int iIndex) { // загрузить из файла обои (когда запускается панель)
		string root = Application.streamingAssetsPath + "/CE/wallpapers/";
		
		if (isLoaded[iIndex] == false) {
			// загрузить обои из внешнего файла
			string filePath = root + string.Format("Wallpaper_{0}.jpg", iIndex+1);
			if (File.Exists(filePath) == true) {
				byte[] bytes = File.ReadAllBytes(filePath);
				// The 2048x1024 size is only a starting size, because LoadImage resizes the
				// texture to the decoded image; that is why width and height are read afterwards.
				Texture2D tex = new Texture2D(2048, 1024, TextureFormat.ARGB32, false);
				
				tex.LoadImage(bytes);
				tex.name = Path.GetFileNameWithoutExtension(filePath);
				int width = tex.width;
				int height = tex.height;
				
				// The sprite uses the whole texture, a centre pivot and 100 pixels per unit.
				wallpapersRends[iIndex].sprite = Sprite.Create(tex, new Rect(0f, 0f, width, height), new Vector2(0.5f, 0.5f), 100f);
			}
			
			isLoaded[iIndex] = true;
			
			return true;
		}
		
		return false;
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
			
			float scale = 0.8f + curveValue * 0.2f;
			
			sAlpha.Alpha = curveValue;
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
			
			float scale = 1f - curveValue * 1f;
			
			sAlpha.Alpha = 1f -curveValue;
			objTr.localScale = new Vector3(scale, scale, 1f);
			shadowRend.color = new Color(shadowCol.r, shadowCol.g, shadowCol.b, shadowCol.a * (1f - curveValue));
				
			yield return new WaitForEndOfFrame();
		}
		shadowRend.color = new Color(shadowCol.r, shadowCol.g, shadowCol.b, shadowCol.a);
		
		isAnimating = false;
		
		gameObject.SetActive(false);
		sAlpha.initialized = false;
	}
	
	/// <summary>Изменить альфу обоев</summary>
	public void SetAlpha(int wallpaperIndex, float iAlpha) {
		for (int i=0; i<wallpapersRends.Length; i++) {
			if (wallpapersRends[i] != null) {
				if (wallpaperIndex == i) {
					wallpapersRends[i].color = new Color(wallpapersRends[i].color.r, wallpapersRends[i].color.g, wallpapersRends[i].color.b, iAlpha);
				}
				else {
					wallpapersRends[i].color = new Color(wallpapersRends[i].color.r, wallpapersRends[i].color.g, wallpapersRends[i].color.b, 1f-iAlpha);
				}
			}
		}
	}
	
	/// <summary>Скрыть все обои, кроме одних</summary>
	public void HideAllWallpapersExceptOne(int exceptIndex) {
		// Each non-null renderer is active only if its index equals exceptIndex.
		for (int i=0; i<wallpapersRends.Length; i++) {
			if (wallpapersRends[i] != null) {
				wallpapersRends[i].gameObject.SetActive(exceptIndex == i);
			}
		}
	}
	
	/// <summary>Следующие обои</summary>
	public void NextWallpaper() {
		wpIndex++;
		// The wrap uses a fixed count of 7, not wallpapersRends.Length, so the renderer array
		// needs at least 7 entries; stepping from 6 goes to 0.
		if (wpIndex >= 7) {
			wpIndex = 0;
		}
		StartCoroutine(IChangeWallpaper(wpIndex));
	}
	
	/// <summary>Предыдущие обои</summary>
	public void PreviousWallpaper() {
		wpIndex--;
		if (wpIndex < 0) {
			// Stepping back from 0 wraps to 6, the last of the seven.
			wpIndex = 6;
		}
		StartCoroutine(IChangeWallpaper(wpIndex));
	}
	
	private void UpdateIndexCaption() { // обновить текст с индексом
		// The display is 1-based; wpIndex 2 shows "3/7".
		indexCaption.text = string.Format("{0}/{1}", wpIndex+1, 7);
	}
	
	/// <summary>
	/// Cross-fades to newIndex. Only when the slot was loaded for the first time does it wait 0.5 s
	/// of scaled time before the caption changes and the fade begins. If the renderer is null it
	/// skips straight to hiding the others.
	/// </summary>
	private IEnumerator IChangeWallpaper(int newIndex) {
		if (wallpapersRends[newIndex] != null) {
			if (LoadExternalImage(wpIndex) == true) {
				yield return new WaitForSeconds(0.5f);
			}
			
			UpdateIndexCaption();
			
			// The target must be active before its alpha is raised, because
			// HideAllWallpapersExceptOne left it inactive.
			wallpapersRends[newIndex].gameObject.SetActive(true);
			
			isAnimating = true;
			float time = 0f;
			while (time < 1f) {
				// This fade uses scaled Time.deltaTime at 2 per second, so it lasts 0.5 s, unlike
				// the unscaled panel animations.
				time += Time.deltaTime * 2f;
				if (time > 1f) {
					time = 1f;
				}
				
				SetAlpha(newIndex, time);
				
				yield return new WaitForEndOfFrame();
			}
		}
		// Once the fade ends, every other renderer is deactivated, so only the shown wallpaper
		// stays active.
		HideAllWallpapersExceptOne(newIndex);
		isAnimating = false;
		
		yield return new WaitForEndOfFrame();
	}
	
	public void OpenExtrasFolder() {
		string extrasFolderFull = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + s_Const.extrasDir + "/Wallpapers";
		F.OpenFolderInWinExplorer(extrasFolderFull);
	}
	
	public void SaveToFile() {
		// The source is the StreamingAssets copy of the current wallpaper, with the same 1-based
		// name used by LoadExternalImage.
		string filePath = Application.streamingAssetsPath + string.Format("/CE/wallpapers/Wallpaper_{0}.jpg", wpIndex+1);
		
		string wallpapersFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments) + s_Const.extrasDir + "/Wallpapers";
		
		if (Directory.Exists(wallpapersFolder) == false) {
			// CreateDirectory also creates any missing parent folders under Documents.
			Directory.CreateDirectory(wallpapersFolder);
		}

		// Nothing is written if the source file is missing; an existing copy with the same name in
		// the target folder is overwritten.
		if (File.Exists(filePath) == true) {
			byte[] bytes = File.ReadAllBytes(filePath);
			string saveName = string.Format("Wallpaper_{0}.jpg", wpIndex+1);
			File.WriteAllBytes (wallpapersFolder + "/" + saveName, bytes);
		}
	}
	
	public void SetWallpaper() { // установить обои
		string filePath = Application.streamingAssetsPath + string.Format("/CE/wallpapers/Wallpaper_{0}.jpg", wpIndex+1);
		
		// The file path is passed to winWallpaper as a Uri, and the stretch checkbox picks the
		// Stretch or Center style.
		System.Uri silentURI = new System.Uri(filePath);
		
		if (stretchedBox.IsChecked == true) {
			winWallpaper.SetWallPaper(silentURI, WallpaperStyle.Stretch);
		}
		else {
			winWallpaper.SetWallPaper(silentURI, WallpaperStyle.Center);
		}
	}
}
