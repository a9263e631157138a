/*
 * Shows the options panel used by the main menu, the map and the pause menu, and saves settings
 * when it closes. Open blocks input on whichever of those owners exist, loads saved settings into
 * the checkboxes, fills in captions and starts IOpen. Close saves common and profile data and runs
 * IClose, which gives input back only after the panel has faded out. GoToChooseBack passes control
 * to an owner's card-back panel, which fades this panel out and later back in, clearing
 * isAnimating when done. Difficulty captions and checkboxes are skipped when unassigned.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class s_Options : MonoBehaviour 
{
	/// <summary>
	/// Points at the most recently opened options panel; s_BacksPanel reads it to fade this panel
	/// during its handover.
	/// </summary>
	public static s_Options instance; 
	public s_Alpha sAlpha;
	public Transform objTr;
	public SpriteRenderer shadowRend;
	
	public GameObject optionsPanel;
	
	public s_CheckBox tutorialCheckBox;
	public s_CheckBox fullscreenCheckBox;
	public s_CheckBox cursorCheckBox;
	public s_CheckBox normalCheckBox;
	public s_CheckBox hardCheckBox;
	public s_CheckBox relaxedCheckBox;
	
	public s_Caption titleCaption;
	public s_Caption musicCaption;
	public s_Caption sfxCaption;
	public s_Caption ambienceCaption;
	public s_Caption tutorialCaption;
	public s_Caption fullscreenCaption;
	public s_Caption cursorCaption;
	public s_Caption difficultyCaption;
	public s_Caption normalCaption;
	public s_Caption timedCaption;
	public s_Caption relaxedCaption;
	
	public s_Button buttonApply;
	public s_Button buttonChooseBack;
		
	[HideInInspector]
	public bool isAnimating = true;
	
	/*==============================*/
	
	public void Open()
	{
		instance = this;
		gameObject.SetActive(true);
		// Owners stop handling input while this panel is up; IClose re-enables them.
		ExternalInput(false);
		
		tutorialCheckBox.SetCheckedWithoutUpdate(s_Player.saveData.tutorial);
		fullscreenCheckBox.SetCheckedWithoutUpdate(s_SaveData.fullscreen);
		cursorCheckBox.SetCheckedWithoutUpdate(s_SaveData.cursor);
		InitializeDifficultyCheckboxes();
		
		titleCaption.AssignText(s_TextData.options_title);	
		musicCaption.AssignText(s_TextData.options_music);
		sfxCaption.AssignText(s_TextData.options_sfx);
		ambienceCaption.AssignText(s_TextData.options_ambience);	
		tutorialCaption.AssignText(s_TextData.options_tutorial);	
		fullscreenCaption.AssignText(s_TextData.options_fullscreen);	
		cursorCaption.AssignText(s_TextData.options_cursor);
		if (difficultyCaption != null)
		{
			difficultyCaption.AssignText(s_TextData.options_difficulty);		
		}
		if (normalCaption != null)
		{
			normalCaption.AssignText(s_TextData.options_normal);			
		}
		if (timedCaption != null)
		{
			timedCaption.AssignText(s_TextData.options_timed);			
		}
		if (relaxedCaption != null)
		{
			relaxedCaption.AssignText(s_TextData.options_relaxed);			
		}
		buttonApply.AssignTextData(s_TextData.options_buttonApply);		
		buttonChooseBack.AssignTextData(s_TextData.options_buttonBacksPanel);
		
		isAnimating = true;
		StartCoroutine(IOpen());
	}	
	
	void ExternalInput(bool value)
	{
		s_MainMenu mainMenu = s_MainMenu.instance;
		if (mainMenu != null)
		{
			mainMenu.updateInput = value;
		}
		
		s_Map map = s_Map.instance;
		if (map != null)
		{
			map.updateInput = value;
		}
		
		s_Pause pause = s_Pause.instance;
		if (pause != null)
		{
			pause.sIgm.updateInput = value;
		}
	}
	
	public void InitializeDifficultyCheckboxes()
	{
		int difficulty = s_Player.saveData.difficulty;
		if (normalCheckBox != null)
		{
			// Difficulty 0, 1 and 2 tick normal, hard and relaxed; any other value leaves all
			// three unticked.
			normalCheckBox.IsChecked = (difficulty == 0);
		}
		if (hardCheckBox != null)
		{
			hardCheckBox.IsChecked = (difficulty == 1);
		}
		if (relaxedCheckBox != null)
		{
			relaxedCheckBox.IsChecked = (difficulty == 2);
		}
	}
	
	void Update() 
	{
		if (!s_Common.inputIsBlocked && !isAnimating) 
		{
			if (Input.GetButtonDown("Cancel")) 
			{
				Close();
				return;
			}
			
			bool clickedOutside = false;				
			Vector3 touchPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			// A Fire1 press with the pointer off this panel closes it, saving settings on the way.
			clickedOutside = !s_Button.UpdateCursor(touchPos, gameObject);
			
			if (Input.GetButtonDown("Fire1") && clickedOutside) 
			{
				Close();
				return;
			}
		
			RaycastHit2D[] hits;
			// Point query at the cursor: every Trackbar-tagged collider under it gets the hit
			// point each frame, whatever the button state; what UpdateMouse does with it is up to
			// the trackbar.
			hits = Physics2D.RaycastAll(touchPos, Vector2.zero);
			int len = hits.Length;
			RaycastHit2D hit;
		
			for (int i=0; i<len; i++) 
			{
				hit = hits[i];
				if (hit.transform != null) 
				{
					if (hit.transform.CompareTag("Trackbar"))
					{
						hit.collider.GetComponent<s_HorizontalTrackBar>().UpdateMouse(hit.point);
					}
				}
			}
		}
	}
	
	public void Close()
	{
		// Common data is saved before the current profile, and both are saved before the close
		// animation begins.
		s_SaveData.SaveCommonData();
		s_SaveData.SaveCurrentProfile();
	
		isAnimating = true;
		StartCoroutine(IClose());
	}
	

	public void GoToChooseBack()
	{
		// Blocks this panel's input while the backs panel is open; s_BacksPanel.IClose sets it
		// false again.
		isAnimating = true;
		s_Pause pause = s_Pause.instance;
		// Each owner that exists has its backs panel opened, so if several owners exist, several
		// panels open.
		if (pause != null)
		{
			pause.sBacksPanel.OpenFromOptions();
		}
		
		if (s_Map.instance != null)
		{
			s_Map.instance.sBacksPanel.OpenFromOptions();
		}
		
		if (s_MainMenu.instance != null)
		{
			s_MainMenu.instance.sBacksPanel.OpenFromOptions();
		}
	}
	
	IEnumerator IOpen()
	{
		s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_panel_open);
		AnimationCurve curve = s_Common.instance.curves[0];
		float animSpeed = 1.5f;
		float t = 0.0f;
		Color shadowCol = shadowRend.color;
		
		while (t < 1.0f)
        {
            // Real-time step; at speed 1.5 the fade takes about 0.67 s even while the game is
            // paused.
            t += Time.unscaledDeltaTime * animSpeed;
		    if (t > 1.0f) 
		    {
				t = 1.0f;
			}
			
			float k = curve.Evaluate(t);
			// Scale goes from 0.8 to 1.0 while opening and from 1.0 to 0 while closing.
			float s = 0.8f + k * 0.2f;
			
			sAlpha.Alpha = k;
			objTr.localScale = new Vector3(s, s, 1.0f);
			shadowRend.color = new Color(shadowCol.r, shadowCol.g, shadowCol.b, shadowCol.a * k);
			
			yield return new WaitForEndOfFrame();
		}
		
		isAnimating = false;
	}
	
	IEnumerator IClose()
	{
		AnimationCurve curve = s_Common.instance.curves[0];
		float animSpeed = 1.5f;
		float t = 0.0f;
		Color shadowCol = shadowRend.color;
		
		while (t < 1.0f)
        {
            t += Time.unscaledDeltaTime * animSpeed;
		    if (t > 1.0f) 
		    {
				t = 1.0f;
			}
			
			float k = curve.Evaluate(t);
			float s = 1.0f - k;
			sAlpha.Alpha = 1.0f - k;
			objTr.localScale = new Vector3(s, s, 1.0f);
			shadowRend.color = new Color(shadowCol.r, shadowCol.g, shadowCol.b, shadowCol.a * (1.0f - k));
			
			yield return new WaitForEndOfFrame();
		}
		
		// Restores the shadow alpha that the loop faded to zero, since the next IOpen multiplies
		// from the current colour.
		shadowRend.color = new Color(shadowCol.r, shadowCol.g, shadowCol.b, shadowCol.a);
		// Owners regain input only after the fade ends, so a click during closing cannot reach
		// them.
		ExternalInput(true);
		isAnimating = false;
		gameObject.SetActive(false);
		sAlpha.initialized = false;
	}
}
