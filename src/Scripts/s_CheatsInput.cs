/*
 * Debug key handler: while the shared cheat flag is on, single key presses trigger game actions.
 * These are a multiplier impulse at the deck, the results screen, the combo text, revealing cards,
 * adding a wild card, progressing one of four suits, or activating one of four GUI bonuses.
 */
using UnityEngine;

public class s_CheatsInput : MonoBehaviour
{
	void Awake()
	{
		// Disabling the component stops Unity from calling Update at all, so with the flag off at
		// load no key is ever polled.
		if (!s_Common.cheatKeys)
		{
			enabled = false;
		}
	}
	
	void Update()
	{
		if (s_Game.instance != null)
		{
			if (s_Common.cheatKeys)
			{
				if (Input.GetKeyDown("q"))
				{
					Vector3 pos = s_Game.instance.sDeck.GetAverageDeckPosition();
					s_MultiplierImpulse.CreateImpulse(pos);
				}
				if (Input.GetKeyDown("r"))
				{
					// Results get the count of level cards closed out of three. For example, 1
					// card left gives 2, while 5 left would give -2 and is clamped to 0.
					int levelCardsClosed = 3 - s_Level.instance.GetLevelCardsLeft();
					if (levelCardsClosed < 0)
					{
						levelCardsClosed = 0;
					}
					s_Game.instance.sResults.Open(levelCardsClosed);
				}
				if (Input.GetKeyDown("c"))
				{
					s_Game.instance.sComboText.Show();
				}
				if (Input.GetKeyDown("t"))
				{
					s_Game.instance.sResults.Open(3);
				}
				if (Input.GetKeyDown("s"))
				{
					s_Game.instance.ShowSomeCards(30);
				}
				if (Input.GetKeyDown("w"))
				{
					s_Game.instance.CreateWildCards(1);
				}
				if (Input.GetKeyDown("1"))
				{
					s_Game.instance.ProgressSuit(0);
				}
				if (Input.GetKeyDown("2"))
				{
					s_Game.instance.ProgressSuit(1);
				}
				if (Input.GetKeyDown("3"))
				{
					s_Game.instance.ProgressSuit(2);
				}
				if (Input.GetKeyDown("4"))
				{
					s_Game.instance.ProgressSuit(3);
				}
				if (Input.GetKeyDown("5"))
				{
					s_Game.instance.sGui.bonuses[0].Activate();
				}
				if (Input.GetKeyDown("6"))
				{
					s_Game.instance.sGui.bonuses[1].Activate();
				}
				if (Input.GetKeyDown("7"))
				{
					s_Game.instance.sGui.bonuses[2].Activate();
				}
				if (Input.GetKeyDown("8"))
				{
					s_Game.instance.sGui.bonuses[3].Activate();
				}
			}
		}
	}
} // endOfClass
