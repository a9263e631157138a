/*
 * Shows and sells one shop upgrade. Its level is read from the current difficulty's save data at
 * index, and prices[level] is the cost of the next level. Buying deducts money, raises the level,
 * refreshes the shop and saves the profile unless a tutorial is running.
 */
using UnityEngine;

// улучшение в магазине: уровень, цена следующего уровня, покупка
public class s_shopUpgrade : MonoBehaviour
{
	public int index;
	public int[] prices = new int[] { 200, 500, 1000 };
	public s_Button buyButton;
	public s_Caption priceCaption;
	public GameObject[] levelMarks = new GameObject[0];

	int Level
	{
		get { return s_Player.saveData.data[s_Player.saveData.difficulty].upgrades[index]; }
	}

	public bool Completed()
	{
		// With three prices, levels 0 to 2 can still be bought and level 3 is complete.
		return Level >= prices.Length;
	}

	public int GetLastPrice()
	{
		return Completed() ? 0 : prices[Level];
	}

	public void UpdatePrice()
	{
		int level = Level;
		for (int i = 0; i < levelMarks.Length; i++)
		{
			// At level 2, the first two marks are shown and the rest are hidden.
			levelMarks[i].SetActive(i < level);
		}
		priceCaption.text = Completed() ? string.Empty : GetLastPrice().ToString();
		buyButton.Disabled = Completed() || GetLastPrice() > s_Player.saveData.data[s_Player.saveData.difficulty].money;
	}

	// кнопка покупки
	public void Buy()
	{
		if (Completed() || GetLastPrice() > s_Player.saveData.data[s_Player.saveData.difficulty].money) return;

		s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_shopBuyCard, 0f);
		s_Player.saveData.data[s_Player.saveData.difficulty].money -= GetLastPrice();
		s_Player.saveData.data[s_Player.saveData.difficulty].upgrades[index]++;

		s_Shop.instance.UpdateCoinsCaption();
		s_Shop.instance.UpdateBuyButtons();
		s_Shop.instance.UpdateGameGui();
		s_Shop.instance.UpdateMapGui();
		s_Tutorial.CheckForTutorialAction(TTutorialAction.BuyUpgrade);
		if (!s_Common.isTutorialNow)
		{
			s_SaveData.SaveCurrentProfile();
		}
	}
}
