/*
 * Shows modal pop-up messages. Show creates the prefab for a message name at the origin.
 * AssignTextTo fills in its text and buttons and then calls Open. Open registers the instance,
 * blocks input and unrolls the scroll over 1/3 s in unscaled time, so it still plays while the
 * game is paused. Input is read only after the animation ends, and Cancel closes the message.
 * Close destroys the object and unblocks input. The other public methods carry out each message's
 * actions.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;

public class s_Message : MonoBehaviour 
{
	public static s_Message instance = null;
	
	public s_Caption txt;
	public TMessageName messageName;
	public bool unscaled;
	public Transform tr;
	public Transform topTr, bottomTr;
	public SpriteRenderer shadowRend;
	public s_MessageScroll paperScroll;
	public s_Button button0, button1;
	private Color startShadowColor;
	public UnityEvent onEscape;
	
	private float height = 0f;
	
	bool fadeinText = false;
	Color startTxtColor;
	
	bool isAnimating = false;
	float speed = 3f;
	
	Vector2 startScale = new Vector2(0.25f, 0.25f);
	
	public static void Show(TMessageName iMessageName)
	{
		// If s_Common or its prefab set is missing, or the name has no case, nothing is shown.
		if (s_Common.instance != null)
		{
			s_CommonPrefabs sCommonPrefabs = s_Common.instance.sCommonPrefabs;
			
			if (sCommonPrefabs != null)
			{
				switch (iMessageName)
				{
					case TMessageName.ExitGame:
						GameObject exitGame = Instantiate(sCommonPrefabs.messages.exitGame, new Vector3(0f,0f,0f), Quaternion.identity);
						AssignTextTo(exitGame, s_TextData.msg_exit, s_TextData.msg_buttonYes, s_TextData.msg_buttonNo);
						break;
						
					case TMessageName.ExitToMap:
						GameObject exitMap = Instantiate(sCommonPrefabs.messages.exitToMap, new Vector3(0f,0f,0f), Quaternion.identity);
						AssignTextTo(exitMap, s_TextData.msg_exittomap, s_TextData.msg_buttonYes, s_TextData.msg_buttonNo);
						break;
						
					case TMessageName.Replay:
						GameObject replay = Instantiate(sCommonPrefabs.messages.replay, new Vector3(0f,0f,0f), Quaternion.identity);
						AssignTextTo(replay, s_TextData.msg_replay, s_TextData.msg_buttonYes, s_TextData.msg_buttonNo);
						break;
						
					case TMessageName.ExitToMenu:
						GameObject exitMenu = Instantiate(sCommonPrefabs.messages.exitToMenu, new Vector3(0f,0f,0f), Quaternion.identity);
						AssignTextTo(exitMenu, s_TextData.msg_exittomenu, s_TextData.msg_buttonYes, s_TextData.msg_buttonNo);
						break;
						
					case TMessageName.ProfilesCount:
						GameObject profilesCount = Instantiate(sCommonPrefabs.messages.profilesCount, new Vector3(0f,0f,0f), Quaternion.identity);
						AssignTextTo(profilesCount, s_TextData.msg_profilescount, s_TextData.msg_buttonContinue);
						break;
						
					case TMessageName.ProfileName:
						GameObject profileName = Instantiate(sCommonPrefabs.messages.profileName, new Vector3(0f,0f,0f), Quaternion.identity);
						AssignTextTo(profileName, s_TextData.msg_profilename, s_TextData.msg_buttonContinue);
						break;
						
					case TMessageName.ProfileEmpty:
						GameObject profileEmpty = Instantiate(sCommonPrefabs.messages.profileEmpty, new Vector3(0f,0f,0f), Quaternion.identity);
						AssignTextTo(profileEmpty, s_TextData.msg_profileempty, s_TextData.msg_buttonContinue);
						break;
						
					case TMessageName.NoProfiles:
						GameObject noProfiles = Instantiate(sCommonPrefabs.messages.noProfiles, new Vector3(0f,0f,0f), Quaternion.identity);
						AssignTextTo(noProfiles, s_TextData.msg_noprofiles, s_TextData.msg_buttonContinue);
						break;
						
					case TMessageName.BadProfile:
						GameObject badProfile = Instantiate(sCommonPrefabs.messages.badProfile, new Vector3(0f,0f,0f), Quaternion.identity);
						AssignTextTo(badProfile, s_TextData.msg_badprofile, s_TextData.msg_buttonContinue);
						break;
						
					case TMessageName.ProfileNotFound:
						GameObject profileNotFound = Instantiate(sCommonPrefabs.messages.profileNotFound, new Vector3(0f,0f,0f), Quaternion.identity);
						AssignTextTo(profileNotFound, s_TextData.msg_profilenotfound, s_TextData.msg_buttonContinue);
						break;
						
					case TMessageName.DeleteProfile:
						GameObject deleteProfile = Instantiate(sCommonPrefabs.messages.deleteProfile, new Vector3(0f,0f,0f), Quaternion.identity);
						AssignTextTo(deleteProfile, s_TextData.msg_ays, s_TextData.msg_buttonYes, s_TextData.msg_buttonNo);
						break;
						
					case TMessageName.SpeedBonusNa:
						GameObject speedBonusNa = Instantiate(sCommonPrefabs.messages.speedBonusNa, new Vector3(0f,0f,0f), Quaternion.identity);
						AssignTextTo(speedBonusNa, s_TextData.msg_speedBonusNa, s_TextData.msg_buttonContinue);
						break;
						
					case TMessageName.LocationComplete:
						GameObject locationComplete = Instantiate(sCommonPrefabs.messages.locationComplete, new Vector3(0f,0f,0f), Quaternion.identity);
						AssignTextTo(locationComplete, s_TextData.msg_locationComplete, s_TextData.msg_buttonContinue);
						break;
						
					case TMessageName.BuildAllBefore:
						GameObject buildAllBefore = Instantiate(sCommonPrefabs.messages.buildAllBefore, new Vector3(0f,0f,0f), Quaternion.identity);
						AssignTextTo(buildAllBefore, s_TextData.msg_buildAllBefore, s_TextData.msg_buttonContinue);
						break;
						
					case TMessageName.CompleteStandartEdition:
						GameObject seComplete = Instantiate(sCommonPrefabs.messages.completeSE, new Vector3(0f,0f,0f), Quaternion.identity);
						AssignTextTo(seComplete, s_TextData.msg_seComplete, s_TextData.msg_buttonContinue);
						break;
				}
			}
		}
	}
	
	public static void AssignTextTo(GameObject iMsgObj, txt_Message iTxtMsg, txt_Button iBtn0, txt_Button iBtn1)
	{
		s_Message sMsg = iMsgObj.GetComponent<s_Message>();
		if (sMsg != null)
		{
			sMsg.AssignText(iTxtMsg);
			sMsg.AssignButton(sMsg.button0, iBtn0);
			sMsg.AssignButton(sMsg.button1, iBtn1);
			// startScale and startTxtColor must be set before Open, because Open calls Scroll(0)
			// at once, and Scroll reads them when fadeinText is on.
			sMsg.startScale = iTxtMsg.textScale;
			sMsg.startTxtColor = sMsg.txt.color;
			sMsg.Open();
		}
	}
	
	public static void AssignTextTo(GameObject iMsgObj, txt_Message iTxtMsg, txt_Button iBtn0)
	{
		// A missing button entry is passed as null, and AssignButton then leaves that button's
		// existing text as it is.
		AssignTextTo(iMsgObj, iTxtMsg, iBtn0, null);
	}
	
	public static void AssignTextTo(GameObject iMsgObj, txt_Message iTxtMsg)
	{
		AssignTextTo(iMsgObj, iTxtMsg, null, null);
	}

	public void AssignText(txt_Message iTxtMsg)
	{
		// height and fadeinText must be set here, before Open, because Scroll uses both.
		height = iTxtMsg.height;
		tr.localScale = new Vector3(iTxtMsg.scale.x, iTxtMsg.scale.y, 1f);
		// The offset is added to the current position, so it is relative to where Show placed the
		// object.
		tr.position = tr.position + (Vector3)iTxtMsg.offSet;
		fadeinText = iTxtMsg.fadeinText;
		
		AssignTextTarget(txt, iTxtMsg);
	}

	private void AssignTextTarget(s_Caption targetObj, txt_Message iTxtMsg)
	{
		targetObj.text = iTxtMsg.text;
		targetObj.fontSize = iTxtMsg.fontSize;
		targetObj.characterSpacing = iTxtMsg.spacing;
		targetObj.lineSpacing = iTxtMsg.leading;
		targetObj.alignment = s_TextData.Aligment(iTxtMsg.alignmentX, iTxtMsg.alignmentY);
		targetObj.enableWordWrapping = iTxtMsg.wordWrap;
		targetObj.transform.localScale = iTxtMsg.textScale;
		targetObj.transform.localPosition = (Vector3)iTxtMsg.textOffSet;
	}

	private void AssignButton(s_Button iBtn, txt_Button iTxtData)
	{
		if(iBtn != null && iTxtData != null)
		{
			iBtn.AssignTextData(iTxtData);
		}
	}
	
	public void Open()
	{
		// Only the most recently opened message is kept in the static instance.
		instance = this;
		
		startShadowColor = shadowRend.color;
		gameObject.name = "Message";
		Scroll(0f);
		
		isAnimating = true;
		StartCoroutine(IOpen());
		
		s_Common.inputIsBlocked = true;
	}
	
	public void Close()
	{
		// Destroy takes effect after the current frame, so the input flag is still cleared and
		// callers such as Replay can keep running after Close.
		Destroy(gameObject);
		s_Common.inputIsBlocked = false;
	}
	
	void Scroll(float progress)
	{
		// With height 1 and progress 1, p = 1.87 and the paper height becomes 0.7. At progress 0,
		// p = 0.25 for any height, which gives about 0.094.
		float p = (0.25f + progress * 1.62f * height);
		
		topTr.localPosition = new Vector2(0f, p);
		bottomTr.localPosition = new Vector2(0f, -p);
		
		Color tempColor =  startShadowColor;
		shadowRend.color = new Color(tempColor.r, tempColor.g, tempColor.b, tempColor.a*progress);
		
		paperScroll.Height = ((p / 1.87f) * 0.7f);
		
		if (fadeinText)
		{
			// When fadeinText is set, the text grows vertically from zero and fades in together
			// with the scroll.
			txt.transform.localScale = new Vector2(startScale.x, startScale.y*progress);
			tempColor = startTxtColor;
			txt.color = new Color(tempColor.r, tempColor.g, tempColor.b, tempColor.a*progress);
		}
	}
	
	public void ExitGame()
	{
		Application.Quit();
	}
	
	public void ExitToMap()
	{
		// Wild cards are written into the profile data before the profile is saved, so both reach
		// disk before leaving the level.
		s_Game.instance.sWildCards.SaveWildCardsToData();
		s_SaveData.SaveCurrentProfile();
		s_IGM.instance.Unpause();
		s_Fade.ChangeScene("Map", s_Const.fadeMiddle, true);
	}

	public void Replay()
	{
		Close();
		s_IGM.instance.DoReplay();
	}
	
	public void ExitToMenu()
	{	
		s_Game.instance.sWildCards.SaveWildCardsToData();
		s_SaveData.SaveCurrentProfile();
		s_IGM.instance.Unpause();
		s_Fade.ChangeScene("MainMenu", s_Const.fadeSlow, true);
	}

	public void DeleteProfile()
	{
		if(s_ChoosePlayer.instance != null)
		{
			s_ChoosePlayer.instance.DoDeleteCurrent();
		}
		Close();
	}
	
	public void BadProfile()
	{
		Close();
		// The message closes first, then the file named by s_SaveData.lastProfile is deleted.
		s_SaveData.DeleteFile(s_SaveData.lastProfile);
	}
	
	public void LocationComplete()
	{
		if (s_Location.instance != null)
		{
			int locationNumber = s_Location.instance.location;
			if( s_Player.saveData.completedDifficulties[s_Player.saveData.difficulty]
			&&  s_Player.saveData.data[s_Player.saveData.difficulty].locationsCompleted[locationNumber]
			&&  s_Player.saveData.data[s_Player.saveData.difficulty].exitToCreditsWasMade == false)
			{
				// This is a last location to be completed. Let's go to credits.
				s_Player.exitToCredits = true;
				s_Fade.ChangeScene("MainMenu", s_Const.fadeSlow, true);
			}
			// This check runs whether or not the credits transition was triggered above.
			if (s_BuildingScreen.instance != null)
			{
				s_BuildingScreen.instance.CheckForCompleteSeMessage();
			}
		}

		Close();
		// The award check runs after Close, so it runs once input is unblocked.
		s_Awards.CheckForNewAwards(null);
	}
	
	void Update()
	{
		if (!isAnimating)
		{
			if (Input.GetButtonDown("Cancel"))
			{
				Close();
				return;
			}
			
			Vector3 mPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			// The mouse position is converted with Camera.main, and this message's object is
			// passed to UpdateCursor.
			s_Button.UpdateCursor(mPos, gameObject);
		}
	}

	IEnumerator IOpen()
	{
		if (s_Audio.instance != null)
		{
			s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_message_open);
		}

		float t = 0f;
		while (t < 1f)
		{
			// Unscaled time keeps the animation moving when time scale is zero, and at speed 3 it
			// takes 1/3 s.
			t += Time.unscaledDeltaTime * speed;
			if (t > 1f) t = 1f;
			
			float f = Mathf.SmoothStep(0f, 1f, t);
			
			Scroll(f);
			
			yield return new WaitForEndOfFrame();
		}
		
		// Update starts reading Cancel and the cursor only after this flag clears.
		isAnimating = false;
	}
}
