/*
 * Shows the card-back chooser, opened either from an options panel or from the map, and records
 * the chosen back in the player's save data. Open fills in the texts and marks the saved back,
 * then IOpen scales and fades the panel in. Close runs IClose, which does the reverse. When
 * fromOptions is set, the two coroutines hand over between this panel and whichever options panels
 * exist under the pause screen, map or main menu, hiding one while showing the other. isAnimating
 * blocks Update's cancel and click-outside handling until a coroutine finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
 
public class s_BacksPanel : MonoBehaviour 
{
	public s_Alpha sAlpha;
	public Transform objTr;
	public SpriteRenderer shadowRend;
	public GameObject bpPanel;
	public s_Button buttonApply;
	public s_Caption titleCaption;
	
	/// <summary>
	/// One check mark per back; an index into this array is the back kind stored in save data.
	/// </summary>
	public GameObject[] checkedBacks;
		
	/// <summary>
	/// True while IOpen or IClose runs; Update ignores input then, so a second close cannot start
	/// mid-animation.
	/// </summary>
	private bool isAnimating;
	/// <summary>
	/// Chooses which handover IOpen and IClose perform; OpenFromOptions or OpenFromMap sets it
	/// before calling Open.
	/// </summary>
	public bool fromOptions = true;
	
	/*==============================*/
	
	void Start() 
	{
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
			// UpdateCursor returning false means the pointer is not over this panel, so a Fire1
			// press then counts as a click outside.
			clickedOutside = !s_Button.UpdateCursor(touchPos, gameObject);
			
			if (Input.GetButtonDown("Fire1") && clickedOutside) 
			{
				Close();
				return;
			}
		}
	}	
	
	void Open()
	{
		gameObject.SetActive(true);
		
		titleCaption.AssignText(s_TextData.backsPanel_title);
		buttonApply.AssignTextData(s_TextData.backsPanel_buttonApply);
		// Marks the back already stored in save data before the panel becomes visible.
		UpdateBacksButtons(s_Player.saveData.backKind);
	
		isAnimating = true;
		StartCoroutine(IOpen());
	}
	
	public void OpenFromOptions()
	{
		fromOptions = true;
		Open();
	}
	
	public void OpenFromMap()
	{
		fromOptions = false;
		Open();
	}
	
	public void Close()
	{
		isAnimating = true;
		StartCoroutine(IClose());
	}
	
	/*==============================*/
	
	public void ChooseBack(int value)
	{
		s_Player.saveData.backKind = value;
		UpdateBacksButtons(value);
		
		// Cards already on screen are refreshed only when a level instance exists.
		if (s_Level.instance != null)
		{
			s_Level.instance.UpdateCardsBacks();
		}
	}
	
	public void UpdateBacksButtons(int value)
	{
		int len = checkedBacks.Length;
		// Only the entry whose index equals value is shown; a value outside 0..Length-1 hides
		// every mark.
		for (int i=0; i<len; i++)
		{
			checkedBacks[i].SetActive(i == value);
		}
	}
	
	/*==============================*/
	
	void ExternalInput(bool value)
	{
		s_Map map = s_Map.instance;
		if (map != null)
		{
			map.updateInput = value;
		}
	}
	
	IEnumerator IOpen()
	{
		// Stops the map from reacting to input while this panel is up; IClose turns it back on.
		ExternalInput(false);
		shadowRend.gameObject.SetActive(true);
		
		s_Options sOptions = s_Options.instance;
		s_Pause sPause = s_Pause.instance;
		// Coming from options, the options panel's own shadow is hidden so that only this panel's
		// shadow is shown.
		if (fromOptions)
		{
			if (sPause != null)
			{
				sPause.sOptions.shadowRend.gameObject.SetActive(false);
			}
			if (s_Map.instance != null)
			{
				s_Map.instance.sOptions.shadowRend.gameObject.SetActive(false);
			}
			if (s_MainMenu.instance != null)
			{
				s_MainMenu.instance.sOptions.shadowRend.gameObject.SetActive(false);
			}
		}
		
		s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_panel_open);
		AnimationCurve curve = s_Common.instance.curves[0];
		float animSpeed = 1.5f;
		float t = 0.0f;
		Color shadowCol = shadowRend.color;
		
		while (t < 1.0f)
        {
            // Unscaled time keeps the animation moving while Time.timeScale is 0; at speed 1.5, t
            // reaches 1 after about 0.67 s of real time.
            t += Time.unscaledDeltaTime * animSpeed;
		    if (t > 1.0f) 
		    {
				t = 1.0f;
			}

			float k = curve.Evaluate(t);
			// Scale grows from 0.8 to 1.0; for example, a curve value of k = 0.5 gives 0.9.
			float s = 0.8f + k * 0.2f;
			
			sAlpha.Alpha = k;
			objTr.localScale = new Vector3(s, s, 1.0f);
			
			// From the map, this panel's shadow fades in. From options, the shadow is already
			// fully shown and the options panel fades out instead.
			if (!fromOptions)
			{
				shadowRend.color = new Color(shadowCol.r, shadowCol.g, shadowCol.b, shadowCol.a * k);
			}
			else if (sOptions != null)
			{
				sOptions.sAlpha.Alpha = 1.0f - k;
			}

			yield return new WaitForEndOfFrame();
		}

		// Options panels are deactivated only once fully faded, which also stops their Update
		// while this panel is open.
		if (fromOptions)
		{
			if (sPause != null)
			{
				sPause.sOptions.gameObject.SetActive(false);
			}
			if (s_Map.instance != null)
			{
				s_Map.instance.sOptions.gameObject.SetActive(false);
			}
			if (s_MainMenu.instance != null)
			{
				s_MainMenu.instance.sOptions.gameObject.SetActive(false);
			}
		}
		
		isAnimating = false;
	}
	
	IEnumerator IClose()
	{
		ExternalInput(true);
	
		// Coming from options, this shadow goes at once because the options panel's shadow,
		// reactivated below, takes its place.
		if (fromOptions)
		{
			shadowRend.gameObject.SetActive(false);
		}
		
		s_Options sOptions = s_Options.instance;
		s_Pause sPause = s_Pause.instance;
		if (fromOptions)
		{	
			if (sPause != null)
			{
				sPause.sOptions.gameObject.SetActive(true);
				// isAnimating on each options panel keeps it from handling input until the end of
				// this coroutine clears the flag.
				sPause.sOptions.isAnimating = true;
				sPause.sOptions.shadowRend.gameObject.SetActive(true);
			}
			if (s_Map.instance != null)
			{
				s_Map.instance.sOptions.gameObject.SetActive(true);
				s_Map.instance.sOptions.isAnimating = true;
				s_Map.instance.sOptions.shadowRend.gameObject.SetActive(true);
			}
			if (s_MainMenu.instance != null)
			{
				s_MainMenu.instance.sOptions.gameObject.SetActive(true);
				s_MainMenu.instance.sOptions.isAnimating = true;
				s_MainMenu.instance.sOptions.shadowRend.gameObject.SetActive(true);
			}
		}
		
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
			// Unlike opening, which starts at 0.8, the scale shrinks all the way to 0.
			float s = 1.0f - k;
			sAlpha.Alpha = 1.0f - k;
			objTr.localScale = new Vector3(s, s, 1.0f);
			
			if (!fromOptions)
			{
				shadowRend.color = new Color(shadowCol.r, shadowCol.g, shadowCol.b, shadowCol.a * (1.0f - k));
			}
			else if (sOptions != null)
			{
				sOptions.sAlpha.Alpha = k;
			}
			
			yield return new WaitForEndOfFrame();
		}
		
		// The shadow was faded only in the map case, so only then is its stored colour put back
		// for the next open, which multiplies from it.
		if (!fromOptions)
		{
			shadowRend.color = new Color(shadowCol.r, shadowCol.g, shadowCol.b, shadowCol.a);
		}
		
		isAnimating = false;
		gameObject.SetActive(false);
		sAlpha.initialized = false;
		if (fromOptions)
		{
			if (sPause != null)
			{
				sPause.sOptions.isAnimating = false;
			}
			if (s_Map.instance != null)
			{
				s_Map.instance.sOptions.isAnimating = false;
			}
			if (s_MainMenu.instance != null)
			{
				s_MainMenu.instance.sOptions.isAnimating = false;
			}
		}
	}
}
