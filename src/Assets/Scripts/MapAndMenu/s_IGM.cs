/*
 * Runs the in-game pause menu: opening it freezes the game and closing resumes it. Open blocks
 * s_Game input, pauses audio, sets Time.timeScale to 0 and disables the cursor light before IOpen
 * scales and fades the panel in. Close undoes the pause at once, while game input returns only
 * when IClose ends. The button handlers either open the options panel, show a message or, in
 * DoReplay, save progress and rebuild the game. updateInput is cleared while the options panel is
 * open, so this menu ignores input underneath it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
 
public class s_IGM : MonoBehaviour 
{
	public s_Alpha sAlpha;
	public Transform objTr;
	public SpriteRenderer shadowRend;
	public s_Button sButtonContinue;
	public s_Button sButtonReplay;
	public s_Button sButtonOptions;
	public s_Button sButtonMap;
	public s_Button sButtonExit;
	
	private bool isAnimating;
	[HideInInspector]
	public bool updateInput = true;
	
	public static s_IGM instance = null;
	
	/*==============================*/
	
	public void Open()
	{
		// Set to the panel being opened.
		instance = this;
		gameObject.SetActive(true);
	
		Initialize();
		s_Game.instance.updateInput = false;
		s_Common.forceDisplaceShaderOff = true;
		isAnimating = true;
		
		s_Audio.instance.Pause(true);
		// With time frozen, the open and close animations rely on unscaled delta time.
		Time.timeScale = 0.0f;
		s_CursorLight.instance.enabled = false;
		StartCoroutine(IOpen());
	}
	
	public void Close()
	{
		// Time and audio resume before the close animation starts, not after it.
		Unpause();
		s_CursorLight.instance.enabled = true;
		isAnimating = true;
		StartCoroutine(IClose());
	}
	
	public void Unpause()
	{
		Time.timeScale = 1.0f;
		s_Common.forceDisplaceShaderOff = false;
		s_Audio.instance.Pause(false);
	}
	
	public void Initialize()
	{
		sButtonContinue.AssignTextData(s_TextData.igm_buttonContinue);
		sButtonReplay.AssignTextData(s_TextData.igm_buttonReplay);
		sButtonOptions.AssignTextData(s_TextData.igm_buttonOptions);
		sButtonMap.AssignTextData(s_TextData.igm_buttonMap);
		sButtonExit.AssignTextData(s_TextData.igm_buttonExit);
	}

	void Update() 
	{
		if (!s_Common.inputIsBlocked && !isAnimating && updateInput) 
		{
			if (Input.GetButtonDown("Cancel")) 
			{
				Close();
				return;
			}
			
			bool clickedOutside = false;				
			Vector3 touchPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			clickedOutside = !s_Button.UpdateCursor(touchPos, gameObject);
			
			if (Input.GetButtonDown("Fire1") && clickedOutside) 
			{
				Close();
				return;
			}
			
			RaycastHit2D[] hits;
			// A zero-direction RaycastAll acts as a point query, returning every 2D collider under
			// the cursor, so overlapping trackbars all receive the point.
			hits = Physics2D.RaycastAll(touchPos, Vector2.zero);
			int len = hits.Length;
			RaycastHit2D hit;
		
			for (int i=0; i<len; i++) 
			{
				hit = hits[i];
				if (hit.transform != null) 
				{
					// Each collider tagged Trackbar has its s_HorizontalTrackBar given the world
					// hit point on every frame the menu accepts input.
					if (hit.transform.CompareTag("Trackbar"))
					{
						hit.collider.GetComponent<s_HorizontalTrackBar>().UpdateMouse(hit.point);
					}
				}
			}
		}
	}
	
	/*==============================*/
	
	public void Continue()
	{
		Close();
	}
	
	public void Replay()
	{
		s_Message.Show(TMessageName.Replay);
	}
	
	public void DoReplay()
	{
		// Wild cards are written into save data before the profile is saved, and both happen
		// before the game object is recreated.
		s_Game.instance.sWildCards.SaveWildCardsToData();
		s_SaveData.SaveCurrentProfile();
		Close();
		
		s_MusicAndAmbience.dontRestoreMusic = true;
		s_Game.RecreateGameObject();
		if (s_Tutorial.instance != null)
		{
			s_Tutorial.instance.Finish();
		}
	}
	
	public void Options()
	{
		// Stops this menu from handling clicks under the options panel; s_Options sets it back
		// through its ExternalInput when it closes.
		updateInput = false;
		s_Pause.instance.sOptions.Open();
	}
	
	public void Map()
	{
		s_Message.Show(TMessageName.ExitToMap);
	}
	
	public void Exit()
	{
		s_Message.Show(TMessageName.ExitToMenu);
	}

	
	/*==============================*/

	IEnumerator IOpen()
	{
		s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_panel_open);
		AnimationCurve curve = s_Common.instance.curves[0];
		float animSpeed = 1.2f;
		float t = 0.0f;
		Color shadowCol = shadowRend.color;
		
		while (t < 1.0f)
        {
            // At speed 1.2, t reaches 1 after about 0.83 s of real time.
            t += Time.unscaledDeltaTime * animSpeed;
		    if (t > 1.0f) 
		    {
				t = 1.0f;
			}
			
			float k = curve.Evaluate(t);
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
		float animSpeed = 1.2f;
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
		
        // Shadow colour and panel alpha are reset after hiding, so the next IOpen reads and scales
        // from the original values.
        gameObject.SetActive(false);
		shadowRend.color = new Color(shadowCol.r, shadowCol.g, shadowCol.b, shadowCol.a);
		sAlpha.Alpha = 1.0f;
		// Game input comes back only here, after the close animation ends, so the board cannot be
		// clicked mid-fade.
		s_Game.instance.updateInput = true;
		isAnimating = false;
		sAlpha.initialized = false;
	}
}
