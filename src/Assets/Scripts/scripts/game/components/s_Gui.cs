/*
 * Runs the in-game HUD. On Start it labels its buttons and fills the level, money and mana
 * captions from the current difficulty's save data. It also enables the shop, wild shop and timer
 * panel according to level and difficulty. Update counts the shown money up toward the saved
 * amount, faster when the gap is larger. Click handlers forward to the undo, shop, pause, results
 * and bonus components. ButtonFade fades a button's alpha in a coroutine while blocking its input.
 */
using UnityEngine;
using System.Collections;
using TMPro;
#pragma warning disable 618

public class s_Gui : MonoBehaviour
{
	public s_Button undoButton;
	public s_Button shopButton;
	public s_Button wildShopButton;
	public s_Button menuButton;
	public s_Button finishButton;
	public s_Button comboButton;
	/// <summary>
	/// InitializeBonuses calls every element and BonusButtonClick indexes this array directly, so
	/// every slot must be filled.
	/// </summary>
	public s_GuiBonus[] bonuses = new s_GuiBonus [4];
	public s_Caption levelCaption;
	public s_Caption moneyCaption;
	public s_Caption manaCaption;
	public s_Caption comboCaption;
	public s_Caption cardsLeftCaption;
	public s_Caption multiplierCaption;
	public s_LightUp moneyLightUp;
	public s_LightUp manaLightUp;
	public Animation topPanelAnim;
	public Animation bottomPanelAnim;
	public s_gameCheats sGameCheats;
	// Timer
	public GameObject timePanel;
	public s_Caption timeCaption;
	
	public GameObject shopNotification;
	
	public Transform moneyTargetDummy;
	public Transform manaTargetDummy;
	public Transform multiplierTargetDummy;

	public AnimationCurve blinkSuiteCurve = new AnimationCurve();

	/// <summary>
	/// Shown money, kept as a float so it can grow by fractions each frame. Update only raises it;
	/// the cheats panel sets it directly.
	/// </summary>
	[HideInInspector]public float realMoney;
	float moneySpeed;

	public s_Button buttonMenu;
	public s_Button buttonShop;
	public s_Button buttonWildShop;
	public s_Button buttonFinish;
	public s_Button buttonCombo;

	Coroutine buttonFadeCoroutine; 
	
	void Start()
	{


		buttonMenu.AssignTextData(s_TextData.game_buttonMenu);
		buttonShop.AssignTextData(s_TextData.game_buttonShop);
		buttonWildShop.AssignTextData(s_TextData.game_buttonWildShop);
		buttonFinish.AssignTextData(s_TextData.game_buttonFinish);
		buttonCombo.AssignTextData(s_TextData.game_buttonCombo);

		// The level is stored zero-based and shown one-based.
		levelCaption.text = (s_Level.instance.level + 1).ToString ();
		realMoney = s_Player.saveData.data[s_Player.saveData.difficulty].money;
		moneyCaption.text = realMoney.ToString ();
		manaCaption.text = s_Player.saveData.data[s_Player.saveData.difficulty].mana.ToString ();
		
		SetUndoButtonCaption (s_Game.instance.undosLeft);
		
		InitializeBonuses ();
		// The shop is disabled on level 0, and the wild shop appears from stored level 2 onward.
		shopButton.Disabled = s_Level.instance.level <= 0;
		
		wildShopButton.gameObject.SetActive(s_Level.instance.level >= 2);
		
		timePanel.SetActive(s_Player.saveData.difficulty == 1);
		
		UpdateShopNotification();
	}
	
	public void InitializeBonuses()
	{
		for (int i = 0, iLen = bonuses.Length; i < iLen; i++)
		{
			bonuses[i].Initialize();
		}
	}
	
	public void UpdateShopNotification()
	{
		if (shopNotification != null && s_Shop.instance != null)
		{
			shopNotification.SetActive(s_Shop.instance.EnoughMoneyForUpgrade());
		}
	}
	
	void Update()
	{
		// Example: with a gap of 100 the rate is 3 + guiMoneySpeed × 100 per second. The clamp
		// stops overshoot, and the caption shows the value truncated to an integer.
		if (realMoney < s_Player.saveData.data[s_Player.saveData.difficulty].money)
		{
			int realDif = s_Player.saveData.data[s_Player.saveData.difficulty].money - (int)realMoney;
			moneySpeed = 3f + s_Const.guiMoneySpeed * realDif;
			realMoney += Time.deltaTime * moneySpeed;
			if (realMoney >= s_Player.saveData.data[s_Player.saveData.difficulty].money)
			{
				realMoney = s_Player.saveData.data[s_Player.saveData.difficulty].money;
			}
			int temp = (int)realMoney;
			moneyCaption.text = temp.ToString();
		}
	}
	
	public void UndoButtonClick()
	{
		s_Game.instance.sUndo.Undo ();
	}
	
	public void ShopButtonClick()
	{
		s_Shop.instance.Open(0);
	}
	
	public void WildShopButtonClick()
	{
		s_Shop.instance.Open(1);
	}
	
	public void MenuButtonClick()
	{
		if (s_Pause.instance != null)
		{
			s_Pause.instance.IGM ();
		}
	}

	public void HintButtonClick()
	{



	}
	
	public void FinishButtonCLick()
	{
		// Stars are 3 minus cards left, floored at 0: 1 card left gives 2 stars, 5 give 0.
		int stars = 3 - s_Level.instance.GetLevelCardsLeft ();
		if (stars < 0) 
		{
			stars = 0;
		}

		// A combo still pending is turned into multiplier before the results open. Example: combo
		// equal to comboStartsAt with upgrade value 0 adds 0.1.
		if (s_Game.instance.combo >= s_Const.comboStartsAt)
		{
			s_Game.instance.multiplier += (float)(s_Game.instance.combo - s_Const.comboStartsAt + 1 + s_Player.GetUpgradeValue(4)) * 0.1f;
			s_Game.instance.combo = 0;
		}

		s_Game.instance.sResults.Open (stars);
	}
	
	/// <summary>
	/// If no undos remain, the number is replaced with an empty caption, so a zero or negative
	/// count is never shown.
	/// </summary>
	public void SetUndoButtonCaption(int iValue)
	{
		undoButton.Text = iValue.ToString();
		if (iValue <= 0)
		{
			undoButton.Disabled = true;
			undoButton.Text = string.Empty;			
		}
		else 
		{
			undoButton.Disabled = false;
		}
	}
	
	public void ShowGui()
	{
		topPanelAnim.Play("game_topPanel_show_0");
		bottomPanelAnim.Play("game_bottomPanel_show_0");
	}
	
	public void HideGui()
	{
		topPanelAnim.Play("game_topPanel_hide_0");
		bottomPanelAnim.Play("game_bottomPanel_hide_0");
	}
	
	public void BonusButtonClick(int bonusIndex)
	{
		bonuses[bonusIndex].Activate();
	}
	
	public void ButtonFade(s_Button iBtn, bool iShow, float iSpeed)
	{
		StartCoroutine(iButtonFade(iBtn, iShow, iSpeed))   ;
	}
	
	
	/// <summary>
	/// Buttons without s_Alpha are left untouched. Clearing doUpdate stops the button from clicking
	/// or lighting up during the fade. At the end, a shown button gets doUpdate back, and a hidden
	/// one is deactivated instead.
	/// </summary>
	IEnumerator iButtonFade(s_Button iBtn, bool iShow, float iSpeed ) 
	{
		s_Alpha sAlpha = iBtn.GetComponent <s_Alpha> ();
		if (sAlpha != null)
		{
			iBtn.SaveDefaultColor();
			iBtn.doUpdate = false;
			
			if (iShow)
			{
				sAlpha.Alpha = 0;
			}
			else
			{
				sAlpha.Alpha = 1;
			}
			
			iBtn.gameObject.SetActive(true);
			
			float t = 0.0f;
			float k = 0;
			while(t < 1.0)
			{
				// The fade takes 1/iSpeed seconds of scaled time; at speed 2 that is half a
				// second, and it stalls while timeScale is 0.
				t += Time.deltaTime * iSpeed;
				if (t > 1)
				{
					t = 1;
				}
				
				if (iShow)
				{
					k = Mathf.SmoothStep(0f, 1, t);
				}
				else
				{
					k = Mathf.SmoothStep(1, 0, t);
				}
				sAlpha.Alpha = k;
				yield return new WaitForEndOfFrame();
			}
			
			if (iShow)
			{
				iBtn.doUpdate = true;
			}
			else
			{
				iBtn.gameObject.SetActive(false);
			}
			
		}
	}


}
#pragma warning restore 618
