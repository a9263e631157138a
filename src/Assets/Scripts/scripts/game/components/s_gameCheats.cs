/*
 * Runs a debug panel that pauses the game while shown. Visible toggles the panel, blocks general
 * input and sets timeScale to 0 or 1. While the panel is active, Update sends clicks only to
 * buttons owned by this panel. Its actions write straight into the current difficulty's save data
 * and refresh the HUD captions.
 */
using UnityEngine;
using TMPro;

public class s_gameCheats : MonoBehaviour 
{
	bool visible = false;

	public bool Visible
	{
		set
		{
			visible = value;
			gameObject.SetActive(visible);
			s_Common.inputIsBlocked = visible;
			if (visible)
			{
				Time.timeScale = 0;
			}
			else
			{
				Time.timeScale = 1;
			}
		}
		get
		{
			return visible;
		}
	}

	void Update()
	{
		Vector3 wp = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		s_Button.UpdateCursor(wp,gameObject);
	}
	
	/// <summary>
	/// Uses the same star rule as the finish button, but does not turn any pending combo into
	/// multiplier.
	/// </summary>
	public void CompleteLevel()
	{


		int stars = 3 - s_Level.instance.GetLevelCardsLeft();
		if (stars < 0) 
		{
			stars = 0;
		}
		s_Game.instance.sResults.Open(stars);

		Close();
	}
	
	/// <summary>
	/// Fills only the slots whose bonus upgrade is owned.
	/// </summary>
	public void FillBonuses()
	{
		for (int i = 0; i < s_Player.bonusesCount; i++)
		{
			if (s_Player.saveData.data[s_Player.saveData.difficulty].upgrades[5 + i] > 0)
			{
				s_Game.instance.sGui.bonuses[i].SetProgressInstant(1);
			}
		}
		Close();
	}

	public void AddMana()
	{
		s_Player.saveData.data[s_Player.saveData.difficulty].mana += 10;
		s_Game.instance.sGui.manaCaption.text = s_Player.saveData.data[s_Player.saveData.difficulty].mana.ToString ();
	}

	public void AddCoins()
	{
		s_Player.saveData.data[s_Player.saveData.difficulty].money += 1000;
		s_Game.instance.sGui.realMoney = s_Player.saveData.data[s_Player.saveData.difficulty].money;
		s_Game.instance.sGui.moneyCaption.text = s_Player.saveData.data[s_Player.saveData.difficulty].money.ToString ();
	}
	
	public void Close()
	{
		Visible = false; 
	}


}
