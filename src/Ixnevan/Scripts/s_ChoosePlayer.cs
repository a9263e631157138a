/*
 * Runs the profile-picker popup: saved profile names fill a fixed set of text lines, scrolled by a
 * vertical trackbar, and the row under the cursor is found from its height inside rect. The first
 * click selects a profile and a second click on the same row loads it. Open and Close run scale
 * and alpha animations and turn main-menu input off and back on. Input is handled only when input
 * is not blocked, the open animation has finished and updateInput is set.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class s_ChoosePlayer : MonoBehaviour
{
	public static s_ChoosePlayer instance;
	public int chosenProfile = -1;
	/// <summary>
	/// Number of visible name lines; list rows and the scroll need this to match namesText.
	/// </summary>
	public int count = 11;
	public List< string > names = new List< string >();
	public s_Alpha sAlpha;
	public Transform objTr;
	public SpriteRenderer shadowRend;
	public s_Caption titleCaption;
	public s_Button sBtn_choose;
	public s_Button sBtn_create;
	public s_Button sBtn_delete;
	public GameObject lightObj;
	public Transform lightTr;
	public s_VerticalTrackBar sVertTb;
	public s_Button scrollButton;
	public s_Caption[] namesText;
	public Rect rect;
	public Color defaultColor;
	public Color lightedColor;
	public Color chosenColor;
	/// <summary>
	/// Height of one row, set in Open from rect.
	/// </summary>
	private float dY;
	/// <summary>
	/// Index in names of the top visible line, so row line maps to profile minLine + line.
	/// </summary>
	private int minLine;
	private Vector3 mPos = default(Vector3);
	private bool isAnimating = true;
	[HideInInspector]
	public bool updateInput;


	private void Initialize()
	{
		titleCaption.AssignText(s_TextData.choosePlayer_title);
		sBtn_choose.AssignTextData(s_TextData.choosePlayer_buttonChoose);
		sBtn_create.AssignTextData(s_TextData.choosePlayer_buttonCreate);
		sBtn_delete.AssignTextData(s_TextData.choosePlayer_buttonDelete);
	}


	private void Update()
	{
		bool clickedOutside = false;
		if (!s_Common.inputIsBlocked && !isAnimating && updateInput) {
			// Highlights are cleared every frame, and the hover pass below then redraws the row
			// under the cursor.
			ResetAllHilightedLines();
			if (Input.GetButtonDown("Cancel")) {
				Close();
				return;
			}
			mPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			clickedOutside = !s_Button.UpdateCursor(mPos, base.gameObject);
			if (Input.GetButtonDown("Fire1") && clickedOutside) {
				Close();
				return;
			}
			// Every collider under the cursor is checked; the trackbar reacts only when names
			// outnumber the visible lines, and rows are handled by the s_ChoosePlayer on the hit
			// object.
			RaycastHit2D[] hits = Physics2D.RaycastAll(mPos, Vector2.zero);
			for (int i = 0; i < hits.Length; i++) {
				RaycastHit2D hit = hits[i];
				Transform hitTr = hit.transform;
				if (hitTr != null) {
					if (hitTr.CompareTag("Trackbar") && names.Count > count) {
						hit.collider.GetComponent< s_VerticalTrackBar >().UpdateMouse(hit.point);
					} else if (hitTr.CompareTag("ChoosePlayer")) {
						hitTr.GetComponent< s_ChoosePlayer >().UpdateCursorOverNames(hit.point);
					}
				}
			}
		}
	}


	public void Open()
	{
		instance = this;
		Initialize();
		s_SaveData.LoadProfilesList();
		GenerateProfilesList();
		base.gameObject.SetActive(true);
		chosenProfile = -1;
		lightObj.SetActive(false);
		base.gameObject.SetActive(true);
		UpdateButtons();
		ResetAllHilightedLines();
		sVertTb.Init();
		// rect.y and rect.height are used as the bottom and top coordinates, so rect.y -2, height
		// 2 and 11 lines give a row height of 4/11, about 0.36.
		dY = (rect.height - rect.y) / count;
		if (s_MainMenu.instance != null) {
			s_MainMenu.instance.updateInput = false;
		}
		isAnimating = true;
		updateInput = true;
		base.StartCoroutine(IOpen());
	}


	public void Close()
	{
		// Closing is refused while no profile exists or none is loaded; the NoProfiles message is
		// shown and the popup stays open.
		if (s_SaveData.profiles.Count > 0 && s_Player.saveData != null) {
			base.StartCoroutine(IClose());
			isAnimating = true;
			updateInput = false;
		} else {
			s_Message.Show(TMessageName.NoProfiles);
		}
	}


	public void UpdateCursorOverNames(Vector3 iHitPoint)
	{
		if (s_Common.inputIsBlocked || isAnimating || !updateInput) {
			return;
		}
		mPos = iHitPoint;
		// rect.x and rect.width act as the left and right bounds, and rect.y and rect.height as
		// the bottom and top bounds.
		if (mPos.x >= rect.x && mPos.x <= rect.width && mPos.y >= rect.y && mPos.y <= rect.height) {
			for (int i = 0; i < count; i++) {
				if (mPos.y >= rect.y + dY * i && mPos.y < rect.y + dY * (i + 1)) {
					int line = count - 1 - i;
					if (namesText[line].gameObject.activeSelf) {
						HilightLine(line, rect.y + dY * (i + 0.5f));
						if (Input.GetButtonDown("Fire1")) {
							// A click on the row already chosen loads that profile; any other row
							// only becomes the choice.
							if (chosenProfile == minLine + line) {
								ChooseCurrent();
								Close();
							} else {
								chosenProfile = minLine + line;
							}
							UpdateButtons();
						}
						break;
					}
				}
			}
		}
	}


	public void HilightLine(int line, float lightY)
	{
		if (namesText[line].gameObject.activeSelf) {
			lightTr.position = new Vector3(lightTr.position.x, namesText[line].transform.position.y, namesText[line].transform.position.z);
			lightObj.SetActive(true);
			if (chosenProfile != minLine + line) {
				// The chosen row keeps its chosen colour while hovered; the light marker jumps to
				// the row's y.
				namesText[line].color = lightedColor;
			}
		}
	}


	public void ResetAllHilightedLines()
	{
		if (base.gameObject.activeSelf) {
			for (int i = 0; i < count; i++) {
				if (namesText[i].gameObject.activeSelf) {
					namesText[i].color = defaultColor;
					namesText[i].fontSize = 12f;
					lightObj.SetActive(false);
					// The chosen row is drawn at font size 13 in chosenColor, and every other
					// visible row at 12 in defaultColor.
					if (chosenProfile == minLine + i) {
						namesText[i].fontSize = 13f;
						namesText[i].color = chosenColor;
					}
				}
			}
		}
	}


	public void UpdatePageLines(int ind)
	{
		minLine = ind;
		int linesCount = namesText.Length;
		for (int i = 0; i < linesCount; i++) {
			namesText[i].gameObject.SetActive(false);
		}
		// Lines shown are the smaller of the line count and the number of names, read from
		// names[ind + j], so ind plus that number must not exceed names.Count.
		if (names.Count < linesCount) {
			linesCount = names.Count;
		}
		for (int j = 0; j < linesCount; j++) {
			namesText[j].text = names[ind + j];
			namesText[j].gameObject.SetActive(true);
		}
	}


	public int GetMinLine()
	{
		return minLine;
	}


	public void GenerateProfilesList()
	{
		names.Clear();
		int count = s_SaveData.profiles.Count;
		for (int i = 0; i < count; i++) {
			names.Add(s_SaveData.profiles[i].name);
		}
		UpdatePageLines(0);
	}


	private void UpdateButtons()
	{
		sBtn_choose.Disabled = (chosenProfile == -1);
		sBtn_delete.Disabled = (chosenProfile == -1);
		// Scrolling is disabled when every name fits in the visible lines.
		scrollButton.Disabled = (names.Count <= count);
	}


	public void ChooseCurrent()
	{
		if (chosenProfile >= 0) {
			// The chosen index selects the profile data to load, and its file name is stored as
			// the last profile so it can be saved.
			s_Player.saveData = s_SaveData.LoadProfileData(chosenProfile);
			s_SaveData.lastProfile = s_Player.saveData.fileName;
			s_SaveData.SaveLastProfileName();
			s_MainMenu.instance.SetWelcomeName(s_Player.saveData.playerName);
			Close();
		}
	}


	public void DoDeleteCurrent()
	{
		if (chosenProfile >= 0) {
			// After deletion the list is rebuilt and the selection cleared, since the old index
			// may now point to another profile.
			s_SaveData.DeleteFile(s_SaveData.profiles[chosenProfile].file);
			s_SaveData.LoadProfilesList();
			GenerateProfilesList();
			chosenProfile = -1;
			sVertTb.Init();
			UpdateButtons();
		}
	}


	public void CreateNew()
	{
		if (s_SaveData.CanCreateOneMoreProfile()) {
			s_MainMenu.instance.sEnterName.Open();
		} else {
			s_Message.Show(TMessageName.ProfilesCount);
		}
	}


	public void DeleteCurrent()
	{
		// This only shows the DeleteProfile message and removes nothing itself.
		if (chosenProfile >= 0) {
			s_Message.Show(TMessageName.DeleteProfile);
		}
	}


	private IEnumerator IOpen()
	{
		s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_panel_open);
		AnimationCurve curve = s_Common.instance.curves[0];
		float animSpeed = 1.2f;
		float time = 0f;
		Color shadowCol = shadowRend.color;
		while (time < 1f) {
			// At speed 1.2 the animation lasts about 0.83 seconds; scale goes from 0.8 to 1 as the
			// curve value k goes from 0 to 1, and panel and shadow alpha follow k.
			time += Time.deltaTime * animSpeed;
			if (time > 1f) {
				time = 1f;
			}
			float k = curve.Evaluate(time);
			float s = 0.8f + k * 0.2f;
			sAlpha.Alpha = k;
			objTr.localScale = new Vector3(s, s, 1f);
			shadowRend.color = new Color(shadowCol.r, shadowCol.g, shadowCol.b, shadowCol.a * k);
			yield return new WaitForEndOfFrame();
		}
		// Input is accepted only from here on.
		isAnimating = false;
		yield break;
	}


	private IEnumerator IClose()
	{
		AnimationCurve curve = s_Common.instance.curves[0];
		float animSpeed = 1.2f;
		float time = 0f;
		Color color = shadowRend.color;
		while (time < 1f) {
			time += Time.deltaTime * animSpeed;
			if (time > 1f) {
				time = 1f;
			}
			float k = curve.Evaluate(time);
			// Scale shrinks from 1 to 0 and alpha fades from 1 to 0 as k rises.
			float s = 1f - k * 1f;
			sAlpha.Alpha = 1f - k;
			objTr.localScale = new Vector3(s, s, 1f);
			shadowRend.color = new Color(color.r, color.g, color.b, color.a * (1f - k));
			yield return new WaitForEndOfFrame();
		}
		// The shadow's original colour is put back after fading, so the next IOpen scales from
		// full alpha again.
		shadowRend.color = new Color(color.r, color.g, color.b, color.a);
		if (s_MainMenu.instance != null) {
			s_MainMenu.instance.updateInput = true;
		}
		isAnimating = false;
		base.gameObject.SetActive(false);
		sAlpha.initialized = false;
		yield break;
	}
}
