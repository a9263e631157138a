/*
 * Runs the shop as a two-page modal: page 0 holds the upgrades and page 1 sells wild cards and
 * jokers. Open can be called from the game or from the map; it pauses game time and blocks the
 * host's input, so every animation runs on unscaled time. Update handles closing by Cancel or by a
 * click outside any button, and Close resumes time and hands input back to whichever host exists
 * once IClose ends. The buy methods take money from the save data, add the card to the saved list,
 * refresh the shop, game and map displays and save the profile outside the tutorial.
 */
using System.Collections;
using UnityEngine;

public class s_Shop : MonoBehaviour
{
	public static s_Shop instance;

	/// <summary>
	/// These default sizes can be changed in the inspector; AssignWildCards needs wildCards to hold
	/// at least s_Const.wildCardsMax entries.
	/// </summary>
	public s_shopUpgrade[] upgrades = new s_shopUpgrade[12];
	public s_Card[] wildCards = new s_Card[7];

	public GameObject shopObj;
	public Transform objTr;
	public SpriteRenderer shadowRend;

	public s_Alpha sAlpha_0;
	public s_Alpha sAlpha_1;

	public s_Caption coinsCaption_0;
	public s_Caption coinsCaption_1;

	public s_Button closeButton_0;
	public s_Button closeButton_1;
	public s_Button shopButton;
	public s_Button wildShopButton;

	public Transform page_0;
	public Transform page_1;

	public s_Caption wildPriceCaption;
	public s_Caption jokerPriceCaption;

	// кэптионы
	public s_Caption titleCaption;
	public s_Button buttonWildShop;
	public s_Caption[] descriptionCaptions;
	public s_Caption wildTitleCaption;
	public s_Button buttonBuyWild;
	public s_Button buttonBuyJoker;
	public s_Button buttonShop;

	private bool isAnimating;

	/// <summary>
	/// Stays false until IOpen finishes and turns false again as soon as Close runs, so clicks are
	/// ignored during both animations.
	/// </summary>
	private bool updateInput;

	/// <summary>
	/// Holds 0 or 1; IChangePage switches it between the two.
	/// </summary>
	private int page;

	private void Awake()
	{
		s_Shop.instance = this;
	}

	public void Open(int iPage)
	{
		this.page = iPage;

		// Price is the base plus the truncated value of upgrade 11, e.g. base 50 with value 5.7
		// gives 55; the same formula is used in ChangePage and BuyWildCard.
		this.wildPriceCaption.text = (s_Const.wildCardPrice + (int)s_Player.GetUpgradeValue(11)).ToString();
		this.jokerPriceCaption.text = (s_Const.jokerCardPrice + (int)s_Player.GetUpgradeValue(11)).ToString();

		this.page_0.gameObject.SetActive(this.page == 0);
		this.page_1.gameObject.SetActive(this.page == 1);
		this.shopObj.SetActive(true);
		if (iPage == 0)
		{
			this.UpdateBuyButtons();

			this.buttonWildShop.AssignTextData(s_TextData.shop_buttonWildShop);
		}
		else if (iPage == 1)
		{
			this.buttonBuyWild.AssignTextData(s_TextData.wildShop_buttonBuyWild);
			this.buttonBuyJoker.AssignTextData(s_TextData.wildShop_buttonBuyJoker);
			this.buttonShop.AssignTextData(s_TextData.wildShop_buttonShop);
		}
		this.sAlpha_0.initialized = false;
		this.sAlpha_1.initialized = false;
		this.sAlpha_0.Alpha = 0f;
		this.sAlpha_1.Alpha = 0f;
		this.AssignWildCards();
		if (s_Game.instance != null)
		{
			s_Game.instance.updateInput = false;
			// The wild-card page button only appears from level index 2: in a game the current
			// level is checked, on the map the last opened level.
			this.wildShopButton.gameObject.SetActive(s_Level.instance.level >= 2);
		}
		else if (s_Map.instance != null)
		{
			s_Map.instance.updateInput = false;
			int lastOpenedLevel = s_Player.GetLastOpenedLevel(s_Player.saveData.difficulty);
			this.wildShopButton.gameObject.SetActive(lastOpenedLevel >= 2);
		}
		this.titleCaption.AssignText(s_TextData.shop_title);
		int count = this.descriptionCaptions.Length;
		for (int i = 0; i < count; i++)
		{
			this.descriptionCaptions[i].AssignText(s_TextData.shop_descriptions[i]);
		}
		this.wildTitleCaption.AssignText(s_TextData.wildShop_title);
		this.UpdateCoinsCaption();
		this.isAnimating = true;
		// Pausing time does not stop IOpen, which advances by unscaled delta time.
		Time.timeScale = 0f;
		base.StartCoroutine(IOpen());
	}

	public void Close()
	{
		this.updateInput = false;
		Time.timeScale = 1f;
		this.sAlpha_0.initialized = false;
		this.sAlpha_1.initialized = false;
		this.isAnimating = true;
		base.StartCoroutine(IClose());
	}

	public void CloseButtonClick()
	{
		this.Close();
	}

	public void WildShopButtonClick()
	{
		this.ChangePage();
	}

	private void Update()
	{
		// Cancel or a click outside every button closes the shop unless a tutorial is running; the
		// early return keeps a closing click from also being reported to the tutorial.
		bool clickedOutside = false;

		if (this.updateInput && !s_Common.inputIsBlocked && !this.isAnimating)
		{
			if (Input.GetButtonDown("Cancel") && !s_Common.isTutorialNow)
			{
				this.Close();
				return;
			}

			Vector3 vector = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			clickedOutside = !s_Button.UpdateCursor((Vector2)vector, base.gameObject);

			if (Input.GetButtonDown("Fire1") && clickedOutside && !s_Common.isTutorialNow)
			{
				this.Close();
				return;
			}
			if (Input.GetButtonDown("Fire1"))
			{
				s_Tutorial.CheckForTutorialAction(TTutorialAction.Click);
			}
		}
	}

	public void UpdateCoinsCaption()
	{
		this.coinsCaption_0.text = s_Player.saveData.data[s_Player.saveData.difficulty].money.ToString();
		this.coinsCaption_1.text = s_Player.saveData.data[s_Player.saveData.difficulty].money.ToString();
	}

	public void UpdateBuyButtons()
	{
		int count = this.upgrades.Length;
		for (int i = 0; i < count; i++)
		{
			s_shopUpgrade upgrade = this.upgrades[i];
			upgrade.UpdatePrice();
		}
	}

	public bool EnoughMoneyForUpgrade()
	{
		int money = s_Player.saveData.data[s_Player.saveData.difficulty].money;
		if (this.upgrades != null)
		{
			int count = this.upgrades.Length;
			for (int i = 0; i < count; i++)
			{
				// True if any unfinished upgrade's price is at most the saved money; an empty or
				// null array gives false.
				if (!this.upgrades[i].Completed() && this.upgrades[i].GetLastPrice() <= money)
				{
					return true;
				}
			}
		}
		return false;
	}

	public void UpdateGameGui()
	{
		s_Game game = s_Game.instance;
		if (game != null)
		{
			game.sGui.InitializeBonuses();
			game.sGui.realMoney = s_Player.saveData.data[s_Player.saveData.difficulty].money;
			game.sGui.moneyCaption.text = s_Player.saveData.data[s_Player.saveData.difficulty].money.ToString();
			game.sGui.UpdateShopNotification();
		}
	}

	public void UpdateMapGui()
	{
		s_Map map = s_Map.instance;
		if (map != null)
		{
			map.moneyCaption.text = s_Player.saveData.data[s_Player.saveData.difficulty].money.ToString();
		}
	}

	public void ChangePage()
	{
		this.wildPriceCaption.text = (s_Const.wildCardPrice + (int)s_Player.GetUpgradeValue(11)).ToString();
		this.jokerPriceCaption.text = (s_Const.jokerCardPrice + (int)s_Player.GetUpgradeValue(11)).ToString();
		this.isAnimating = true;
		base.StartCoroutine(IChangePage());
	}

	public void BuyWildCard()
	{
		int count = s_Player.saveData.data[s_Player.saveData.difficulty].wildCards.Count;
		// The purchase needs a free slot below wildCardsMax and enough money; otherwise nothing
		// happens.
		if (count < s_Const.wildCardsMax && s_Player.saveData.data[s_Player.saveData.difficulty].money >= s_Const.wildCardPrice + (int)s_Player.GetUpgradeValue(11))
		{
			// звук
			s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_shopBuyCard, 0f);

			// соzдаем карту
			int cardNumber = UnityEngine.Random.Range(2, 14);
			s_Player.saveData.data[s_Player.saveData.difficulty].wildCards.Add(cardNumber);

			this.AssignWildCards();
			s_Player.saveData.data[s_Player.saveData.difficulty].money -= s_Const.wildCardPrice + (int)s_Player.GetUpgradeValue(11);
			this.UpdateCoinsCaption();
			s_Game game = s_Game.instance;
			if (game != null)
			{
				// count was read before the Add, so the new card goes to slot index count, the
				// position it now holds in the saved list.
				game.sWildCards.CreateCard(new TCardInfo(0, cardNumber, TCardKind.Wild, false, 0, 0, 0, 0, default(TArmor), false, false, 0, 0), count);
			}
			this.sAlpha_1.Alpha = 1f;
			this.UpdateGameGui();
			this.UpdateMapGui();
			// Outside the tutorial the purchase is saved straight away.
			if (!s_Common.isTutorialNow)
			{
				s_SaveData.SaveCurrentProfile();
			}
		}
	}

	public void BuyJoker()
	{
		// Same flow as BuyWildCard, but the stored number is always 15 and the joker price
		// applies.
		int count = s_Player.saveData.data[s_Player.saveData.difficulty].wildCards.Count;
		if (count < s_Const.wildCardsMax && s_Player.saveData.data[s_Player.saveData.difficulty].money >= s_Const.jokerCardPrice + (int)s_Player.GetUpgradeValue(11))
		{
			// звук
			s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_shopBuyCard, 0f);

			// соzдаем карту
			s_Player.saveData.data[s_Player.saveData.difficulty].wildCards.Add(15);

			this.AssignWildCards();
			s_Player.saveData.data[s_Player.saveData.difficulty].money -= s_Const.jokerCardPrice + (int)s_Player.GetUpgradeValue(11);
			this.UpdateCoinsCaption();
			s_Game game = s_Game.instance;
			if (game != null)
			{
				game.sWildCards.CreateCard(new TCardInfo(0, 15, TCardKind.Wild, false, 0, 0, 0, 0, default(TArmor), false, false, 0, 0), count);
			}
			this.sAlpha_1.Alpha = 1f;
			this.UpdateGameGui();
			this.UpdateMapGui();
			if (!s_Common.isTutorialNow)
			{
				s_SaveData.SaveCurrentProfile();
			}
		}
	}

	private void AssignWildCards()
	{
		System.Collections.Generic.List<int> wildCards = s_Player.saveData.data[s_Player.saveData.difficulty].wildCards;
		int count = wildCards.Count;
		// Shows one card object per saved entry up to wildCardsMax and hides the rest, so objects
		// beyond the list never keep stale numbers visible.
		for (int i = 0; i < s_Const.wildCardsMax; i++)
		{
			if (i < count)
			{
				this.wildCards[i].gameObject.SetActive(true);
				this.wildCards[i].cardInfo.number = wildCards[i];
				this.wildCards[i].UpdateCard();
			}
			else
			{
				this.wildCards[i].gameObject.SetActive(false);
			}
		}
	}

	private IEnumerator IOpen()
	{
		s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_panel_open, 0f);

		AnimationCurve curve = s_Common.instance.curves[0];
		float animSpeed = 1.2f;

		float t = 0f;
		Color shadowCol = this.shadowRend.color;
		while (t < 1)
		{
			t += Time.unscaledDeltaTime * animSpeed; // слайдер анимации
			if (t > 1) t = 1;
			float k = curve.Evaluate(t);
			// The panel grows from 0.8 to full size as the curve value goes from 0 to 1.
			float s = 0.8f + k * 0.2f;

			// прозрачность элементов по ЭНИМЕЙШН КАВЕ
			sAlpha_0.Alpha = k;
			sAlpha_1.Alpha = k;
			objTr.localScale = new Vector3(s, s, 1f);

			// тень по ЭНИМЕЙШН КАВЕ
			shadowRend.color = new Color(shadowCol.r, shadowCol.g, shadowCol.b, shadowCol.a * k);

			yield return new WaitForEndOfFrame();
		}
		// Input opens only after the animation, and the tutorial is notified after that.
		this.isAnimating = false;
		this.updateInput = true;

		s_Tutorial.CheckForTutorialAction(TTutorialAction.WaitForShopOpen);
		yield break;
	}

	private IEnumerator IClose()
	{
		AnimationCurve curve = s_Common.instance.curves[0];
		float animSpeed = 1.2f;

		float t = 0f;
		// Captured at full alpha so the fade-out can scale it, and restored after the shop is
		// hidden because IOpen reads the current shadow colour as its target.
		Color shadowCol = this.shadowRend.color;
		while (t < 1)
		{
			t += Time.unscaledDeltaTime * animSpeed;
			if (t > 1)
			{
				t = 1;
			}
			float k = curve.Evaluate(t);

			// Scale goes from 1 down to 0 as the curve value reaches 1.
			float s = 1 - k * 1;
			objTr.localScale = new Vector3(s, s, 1f);

			// прозрачность элементов по ЭНИМЕЙШН КАВЕ
			sAlpha_0.Alpha = 1 - k;
			sAlpha_1.Alpha = 1 - k;

			// тень по ЭНИМЕЙШН КАВЕ
			shadowRend.color = new Color(shadowCol.r, shadowCol.g, shadowCol.b, shadowCol.a * (1f - k));

			yield return new WaitForEndOfFrame();
		}
		this.shopObj.SetActive(false);
		this.shadowRend.color = new Color(shadowCol.r, shadowCol.g, shadowCol.b, shadowCol.a);
		// Input goes back to whichever host exists, game or map.
		if (s_Game.instance != null)
		{
			s_Game.instance.updateInput = true;
		}
		if (s_Map.instance != null)
		{
			s_Map.instance.updateInput = true;
		}
		this.isAnimating = false;

		s_Tutorial.CheckForTutorialAction(TTutorialAction.WaitForShopClose);

		yield break;
	}

	private IEnumerator IChangePage()
	{
		// The target page is chosen first; the visible page changes only at the halfway point.
		this.page++;
		if (this.page >= 2)
		{
			this.page = 0;
		}
		AnimationCurve curve = s_Common.instance.curves[0];
		float animSpeed = 1.35f;

		float t = 0f;
		bool reverse = false;
		while (t < 1f)
		{
			t += Time.unscaledDeltaTime * animSpeed;
			if (t > 1f)
			{
				t = 1f;
			}
			float k = curve.Evaluate(t);

			// At k = 0.5 both pages are turned 90 degrees, edge-on, so the swap of the active page
			// and its captions is hidden.
			if (!reverse && k >= 0.5f)
			{
				reverse = true;
				this.page_0.gameObject.SetActive(this.page == 0);
				this.page_1.gameObject.SetActive(this.page == 1);
				if (this.page == 0)
				{
					this.UpdateBuyButtons();
					this.buttonWildShop.AssignTextData(s_TextData.shop_buttonWildShop);
					this.sAlpha_0.initialized = false;
					this.sAlpha_0.Alpha = 1f;
				}
				else if (this.page == 1)
				{
					this.buttonBuyWild.AssignTextData(s_TextData.wildShop_buttonBuyWild);
					this.buttonBuyJoker.AssignTextData(s_TextData.wildShop_buttonBuyJoker);
					this.buttonShop.AssignTextData(s_TextData.wildShop_buttonShop);
					this.sAlpha_1.initialized = false;
					this.sAlpha_1.Alpha = 1f;
				}
			}
			if (!reverse)
			{
				// Until the swap the angle is k*180 (45 degrees at k = 0.25); after it, 180 -
				// k*180 (45 degrees at k = 0.75), so the new page turns back to face the camera.
				this.page_0.eulerAngles = new Vector3(0f, k * 180f, 0f);
				this.page_1.eulerAngles = new Vector3(0f, k * 180f, 0f);
			}
			else
			{
				this.page_0.eulerAngles = new Vector3(0f, 180f - k * 180f, 0f);
				this.page_1.eulerAngles = new Vector3(0f, 180f - k * 180f, 0f);
			}
			yield return new WaitForEndOfFrame();
		}
		// Both pages are reset to 0 degrees in case the last frame left them short of it.
		this.page_0.eulerAngles = new Vector3(0f, 0f, 0f);
		this.page_1.eulerAngles = new Vector3(0f, 0f, 0f);
		this.isAnimating = false;
		yield break;
	}
}
