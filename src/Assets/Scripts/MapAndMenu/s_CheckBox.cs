/*
 * Checkbox button that shows or hides its check mark object and, through the IsChecked setter,
 * stores the matching setting and applies it at once. CheckBoxClick toggles the box, except for
 * the three difficulty boxes. Those set a difficulty value and ask the owning Options panel to
 * refresh its boxes. SetCheckedWithoutUpdate changes only the visual state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
 
public class s_CheckBox : s_Button 
{
	public TCheckBoxName checkBoxName;
	public GameObject checkedObj;
	
	private bool isChecked;
	
	/*==============================*/

	public bool IsChecked
	{
		get 
		{
			return isChecked;
		}
		
		set 
		{
			isChecked = value;
			checkedObj.SetActive(isChecked);
			
			switch (checkBoxName)
			{
			case TCheckBoxName.Tutorial:
				// Unchecking the tutorial also ends a running tutorial, if there is one.
				s_Player.saveData.tutorial = IsChecked;
				if (!isChecked)
				{
					s_Tutorial tutorial = s_Tutorial.instance;
					if (tutorial != null)
					{
						s_Tutorial.instance.Finish();
					}
				}
				break;
			case TCheckBoxName.Fullscreen:
				s_SaveData.fullscreen = isChecked;
				s_Common.ChangeFullScreen(isChecked);		
				if (!isChecked)
				{
					// Leaving fullscreen starts a coroutine that re-centers the window several
					// times.
					StartCoroutine(CenteringAppWindow());
				}
				break;
			case TCheckBoxName.Cursor:
				s_SaveData.cursor = isChecked;
				s_Common.ChangeCursor(isChecked);		
				break;
			// Stretched only updates the check mark.
			case TCheckBoxName.Stretched:
				break;
			}
		}
	}
	
	/*==============================*/
	
	public void SetCheckedWithoutUpdate(bool value)
	{
		// This skips the setter's save and apply steps, so it suits showing values that are
		// already stored.
		isChecked = value;
		checkedObj.SetActive(isChecked);
	}

	void UpdateDifficulty()
	{
		// The refresh runs only when the owner from s_Button is named "Options".
		if (owner != null && owner.name == "Options")
		{
			s_Options options = owner.GetComponent<s_Options>();
			if (options != null)
			{
				options.InitializeDifficultyCheckboxes();
			}
		}
	}
	
	public void CheckBoxClick()
	{
		if (checkBoxName == TCheckBoxName.Normal)
		{
			// The difficulty boxes act as a group. A click stores 0, 1 or 2, and the panel then
			// re-initializes every difficulty box instead of toggling this one.
			s_Player.saveData.difficulty = 0;
			UpdateDifficulty();
		}
		else if (checkBoxName == TCheckBoxName.Hard)
		{
			s_Player.saveData.difficulty = 1;
			UpdateDifficulty();
		}
		else if (checkBoxName == TCheckBoxName.Relaxed)
		{
			s_Player.saveData.difficulty = 2;
			UpdateDifficulty();
		}
		else
		{
			// This goes through the property so the setter saves and applies the new state.
			IsChecked = !IsChecked;
		}
	}
	
	IEnumerator CenteringAppWindow()
	{
		// With no game instance, it waits one fixed update. Otherwise it tries centering three
		// times, 0.01 s apart in real time.
		if (s_Game.instance == null)
		{
			yield return new WaitForFixedUpdate();
		}
		else
		{
			for (int i=0; i<3; i++)
			{
				yield return new WaitForSecondsRealtime(0.01f);
				
				if (!s_SaveData.fullscreen)
				{
					s_WinApi_Window.CenteringWindow();
				}
			}
		}
		
		// Each try rechecks fullscreen, so turning it back on stops any further centering.
		if (!s_SaveData.fullscreen)
		{
			s_WinApi_Window.CenteringWindow();
		}
		
		for (int i=0; i<3; i++)
		{
			yield return new WaitForSecondsRealtime(0.1f);
			
			if (!s_SaveData.fullscreen)
			{
				s_WinApi_Window.CenteringWindow();
			}
		}
	}
}
