/*
 * Shows a sequence of dialog panels before certain levels, then hands control back to the game or
 * the building screen. CheckForDialog uses the level number and the save data to decide whether to
 * spawn a dialog prefab, and OpenDialogPrefab creates it and calls Open. Open binds the child
 * s_DialogObject panels to text lines once and shows the first panel. Continue steps through the
 * panels one at a time, and Finish destroys the dialog and acts according to dialogFinish. The
 * static instance points to the dialog from Initialize until Finish.
 */
using UnityEngine;
using System.Collections.Generic;

public class s_Dialog : MonoBehaviour 
{
	//=======================================================
	//variables
	//=======================================================
	public static s_Dialog instance = null;

	/// <summary>
	/// Chooses what Finish resumes: the game, or the building screen.
	/// </summary>
	public TDialogFinish dialogFinish;

	/// <summary>
	/// Selects which entry of s_TextData.dialogs supplies the panel texts.
	/// </summary>
	public int index;

	/// <summary>
	/// Position of the visible panel: -1 before Open and after Finish, 0 for the first panel.
	/// </summary>
	public int stage = -1;

	[HideInInspector]
	public bool isAnimating;

	public s_DialogObject[] sDialogObjs;

	private bool initialized;

	private int count;

	/// <summary>
	/// When set, Finish with StageComplete also shows the location-complete message and records the
	/// current location as completed.
	/// </summary>
	private bool completedLocationAfterAnim;
	
	//=======================================================
	//CheckForDialog
	//=======================================================
	public static bool CheckForDialog()
	{
		// True only when this call opened a dialog prefab.
		bool ret = false;
		s_CommonPrefabs sCommonPrefabs = s_Common.instance.sCommonPrefabs;
		if(sCommonPrefabs!=null  &&  s_Common.showDialogs)
		{
			int level = 0;
			s_Game game = s_Game.instance;
			if(game!=null)
			{
				// While a load is pending, the level about to be loaded counts rather than the
				// current one.
				if(s_Game.doLoad) level = s_Game.loadLevel;
				else level = game.sLevel.level;
				
				// Only levels 0, 40, 80, 120, 160, 200 and 240 have an opening dialog, each with
				// its own slot in dialogs; any other level returns false.
				switch(level)
				{
					case 0:
						if(!s_Game.buildingMode)
						{
							// The dialog shows outside building mode when the saved value for this
							// level under the current difficulty is zero or less, or when
							// testDialogsAlwaysShow forces it.
							if(s_Player.saveData.data[s_Player.saveData.difficulty].levels[0]<=0 || s_Common.testDialogsAlwaysShow)
							{
								OpenDialogPrefab(sCommonPrefabs.dialogs[0], false);
								ret = true;
							}
						}
						break;
					case 40:
						if(!s_Game.buildingMode)
						{
							if(s_Player.saveData.data[s_Player.saveData.difficulty].levels[40]<=0 || s_Common.testDialogsAlwaysShow)
							{
								OpenDialogPrefab(sCommonPrefabs.dialogs[6], false);
								ret = true;
							}
						}
						break;
					case 80:
						if(!s_Game.buildingMode)
						{
							if(s_Player.saveData.data[s_Player.saveData.difficulty].levels[80]<=0 || s_Common.testDialogsAlwaysShow)
							{
								OpenDialogPrefab(sCommonPrefabs.dialogs[11], false);
								ret = true;
							}
						}
						break;
					case 120:
						if(!s_Game.buildingMode)
						{
							if(s_Player.saveData.data[s_Player.saveData.difficulty].levels[120]<=0 || s_Common.testDialogsAlwaysShow)
							{
								OpenDialogPrefab(sCommonPrefabs.dialogs[17], false);
								ret = true;
							}
						}
						break;
					case 160:
						if(!s_Game.buildingMode)
						{
							if(s_Player.saveData.data[s_Player.saveData.difficulty].levels[160]<=0 || s_Common.testDialogsAlwaysShow)
							{
								OpenDialogPrefab(sCommonPrefabs.dialogs[24], false);
								ret = true;
							}
						}
						break;
					case 200:
						if(!s_Game.buildingMode)
						{
							if(s_Player.saveData.data[s_Player.saveData.difficulty].levels[200]<=0 || s_Common.testDialogsAlwaysShow)
							{
								OpenDialogPrefab(sCommonPrefabs.dialogs[33], false);
								ret = true;
							}
						}
						break;
					case 240:
						if(!s_Game.buildingMode)
						{
							if(s_Player.saveData.data[s_Player.saveData.difficulty].levels[240]<=0 || s_Common.testDialogsAlwaysShow)
							{
								OpenDialogPrefab(sCommonPrefabs.dialogs[36], false);
								ret = true;
							}
						}
						break;
				}
			}
		}
		return ret;
	}

	//=======================================================
	//OpenDialogPrefab
	//=======================================================
	public static void OpenDialogPrefab(s_Dialog iObject, bool iCompletedLocationAfterAnim)
	{
		Vector3 vec = new Vector3(0f, 0f, 0f);
		// The prefab is copied at the origin, and the copy, not the prefab, receives the flag and
		// is opened.
		GameObject go = Instantiate(iObject.gameObject, vec, Quaternion.identity);
		s_Dialog sDialog = go.GetComponent<s_Dialog>();
		sDialog.completedLocationAfterAnim = iCompletedLocationAfterAnim;
		sDialog.Open();
	}

	//=======================================================
	private void Initialize()
	{
		// This guard stops repeated Open calls from reloading texts or rebinding panels.
		if(initialized)
		   return;

		s_TextData.LoadTexts();
		instance = this;
		// Passing true also collects inactive panels, which are all hidden right after.
		sDialogObjs = transform.GetComponentsInChildren<s_DialogObject>(true);
		CloseAllDialogObjs();
		AssignDialogObjs(s_TextData.dialogs[index]);
		initialized = true;
	}

	//=======================================================
	public void Open()
	{
		Initialize();
		// A dialog with no child panels stays as it is, and stage remains -1.
		if(count>=1)
		{
			gameObject.SetActive(true);
			sDialogObjs[0].Open();
			stage = 0;
		}
	}

	//=======================================================
	private void AssignDialogObjs(List<txt_Dialog> txtDialog)
	{
		count = sDialogObjs.Length;
		// Texts are bound only when there are at least as many lines as panels; otherwise the
		// panels keep their current text, while count still equals the panel count.
		if(count<=txtDialog.Count)
		{
			for(int i=0; i<count; i++)
			{
				sDialogObjs[i].AssignText(txtDialog[i]);
				sDialogObjs[i].gameObject.SetActive(false);
			}
		}
	}

	//=======================================================
	private void CloseAllDialogObjs()
	{
		count = sDialogObjs.Length;
		for(int i=0; i<count; i++)
		   sDialogObjs[i].gameObject.SetActive(false);
	}

	//=======================================================
	public void Continue()
	{
		// Input is ignored while a panel animates, so stage cannot skip ahead.
		if(!isAnimating)
		{
			stage ++;
			// Example: with 3 panels, stages 1 and 2 open the next panel, and stage 3 falls
			// through to Finish.
			if(stage <= count-1)
			{
				CloseAllDialogObjs();
				sDialogObjs[stage].Open();
			}else{
				Finish();
			}
		}
	}

	//=======================================================
	public void Finish()
	{
		stage = -1;
		instance = null;
		// Destroy takes effect at the end of the frame, so the switch below still runs.
		Destroy(gameObject);
		
		switch(dialogFinish)
		{
		case TDialogFinish.Game:
			s_Game game = s_Game.instance;
			if(game!=null)
			{
				game.gameObject.SetActive(true);
				game.AwakeAction();
			}
			break;
		case TDialogFinish.StageComplete:
			s_BuildingScreen screen = s_BuildingScreen.instance;
			if(screen!=null)
			{
				if(completedLocationAfterAnim)
				{
					s_Message.Show(TMessageName.LocationComplete);
					int location = s_Location.instance.location;
					s_Player.saveData.data[s_Player.saveData.difficulty].locationsCompleted[location] = true;
				}
				
				screen.Show();
				screen.UpdateNextCaption();
			}
			break;
		}
	}
}
