/*
 * Cheat panel for the map scene that edits the current difficulty's save data by opening levels,
 * adding mana or coins and lifting progress blocking. Setting Visible pauses the game and blocks
 * input; clearing it restores both.
 */
using UnityEngine;

public class s_mapCheats : MonoBehaviour
{
	private bool visible = false;
	
	public bool Visible
	{
		set
		{
			visible = value;
			gameObject.SetActive(visible);
			s_Common.inputIsBlocked = visible;
			
			if (visible)
			{
				Time.timeScale = 0f;
			}
			else
			{
				Time.timeScale = 1f;
			}
		}
		get { return visible; }
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Passes the world-space mouse position and this panel's object to s_Button.UpdateCursor.
		Vector3 mPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		s_Button.UpdateCursor((Vector2)mPos, gameObject);
	}
	
	public void OpenLevels()
	{
		int stCount = s_Player.saveData.data[s_Player.saveData.difficulty].levels.Length;
		
		int maxLevel = s_Common.maxLevel_se;
		if (s_Common.CE) maxLevel = s_Common.maxLevel_ce;
		
		// Clamps to the edition's cap, then to one less than the map's level count; e.g. 20 saved,
		// cap 15, 12 map levels gives 11.
		if (stCount > maxLevel)
		{
			stCount = maxLevel;
		}
		
		if (stCount > s_Map.instance.levels.Length-1)
		{
			stCount = s_Map.instance.levels.Length-1;
		}
		
		for (int i=0; i<stCount; i++)
		{
			// Only zero entries become 1, so higher stored values are kept.
			if (s_Player.saveData.data[s_Player.saveData.difficulty].levels[i] == 0)
				s_Player.saveData.data[s_Player.saveData.difficulty].levels[i] = 1;
		}
		
		s_Fade.ChangeScene("Map", s_Const.fadeMiddle, true);
		s_SaveData.SaveCurrentProfile();
	}
	
	public void UnblockLocations()
	{
		s_Common.testDontBlockProgress = true;
		Visible = false;
	}
	
	public void AddMana()
	{
		s_Player.saveData.data[s_Player.saveData.difficulty].mana += 10;
		s_Map.instance.manaCaption.text = s_Player.saveData.data[s_Player.saveData.difficulty].mana.ToString();
	}
	
	public void AddCoins()
	{
		s_Player.saveData.data[s_Player.saveData.difficulty].money += 1000;
		s_Map.instance.moneyCaption.text = s_Player.saveData.data[s_Player.saveData.difficulty].money.ToString();
	}
	
	public void Close()
	{
		// Saves first so mana and coin changes persist.
		s_SaveData.SaveCurrentProfile();
		Visible = false;
	}
}
