using UnityEngine;

// текущий игрок: загруженный профиль и вычисления по нему
public static class s_Player
{
	public static s_profileData saveData;

	// секунды, оставшиеся на ход (режим на время)
	public static int time = s_Const.moveTime;

	// после уровня - в главное меню, к титрам
	public static bool exitToCredits = false;

	public const int bonusesCount = 4;
	public const int levelsCount_se = 200;
	public const int levelsCount_ce = 280;
	public const int locationsCount_se = 5;
	public const int locationsCount_ce = 7;
	public const int levelsInLocation = 40;

	// действие улучшений магазина по уровню улучшения (0 - не куплено)
	static readonly float[][] upgradeValues =
	{
		new float[] { 0, 2, 4, 6 },            // 0 - карт в колоде
		new float[] { 0, 1, 2, 3 },            // 1 - отмен хода
		new float[] { 0, 5, 7.5f, 10 },        // 2 - шанс wild-карты, %
		new float[] { 0, 2, 3, 4 },            // 3 - шанс джокера, %
		new float[] { 0, 1, 2, 3 },            // 4 - добавка к множителю комбо
		new float[] { 0, 1, 2 },               // 5 - бонус: смена карты (2 - джокер)
		new float[] { 0, 3, 4, 5 },            // 6 - бонус: цепная молния, целей
		new float[] { 0, 1 },                  // 7 - бонус: перемешивание
		new float[] { 0, 1 },                  // 8 - бонус: астероид
		new float[] { 0.1f, 0.125f, 0.15f, 0.2f }, // 9 - заряд бонуса за карту масти
		new float[] { 0, 1, 2, 3 },            // 10 - открытых карт в начале
		new float[] { 0, -25, -50, -75 },      // 11 - скидка на wild-карты и джокеры
	};

	public static float GetUpgradeValue(int iUpgrade)
	{
		int level = saveData.data[saveData.difficulty].upgrades[iUpgrade];
		float[] values = upgradeValues[iUpgrade];
		return values[Mathf.Clamp(level, 0, values.Length - 1)];
	}

	// первый не пройденный уровень (последний, если пройдены все)
	public static int GetLastOpenedLevel(int iDifficulty)
	{
		int[] levels = saveData.data[iDifficulty].levels;
		for (int i = 0; i < levels.Length; i++)
		{
			if (levels[i] <= 0) return i;
		}
		return levels.Length - 1;
	}

	public static int GetLastOpenedLocation(int iDifficulty)
	{
		int location = GetLastOpenedLevel(iDifficulty) / levelsInLocation;
		if (location > 0 && !saveData.data[iDifficulty].locationsCompleted[location - 1]) location--;
		return location;
	}

	public static int GetStarsCollected(int iDifficulty)
	{
		int stars = 0;
		foreach (int level in saveData.data[iDifficulty].levels) stars += Mathf.Max(level - 1, 0);
		return stars;
	}

	public static int ThisBuildingUpgradesWereMade(int iLocation)
	{
		return CountBuildings(saveData.data[saveData.difficulty].buildings[iLocation]);
	}

	public static int BuildingUpgradesWereMadeCommon(int iDifficulty)
	{
		int count = 0;
		foreach (int[][] location in saveData.data[iDifficulty].buildings) count += CountBuildings(location);
		return count;
	}

	static int CountBuildings(int[][] iLocation)
	{
		int count = 0;
		if (iLocation == null) return 0;
		foreach (int[] stage in iLocation)
		{
			if (stage == null) continue;
			foreach (int group in stage) count += group;
		}
		return count;
	}

	// сыгранные карты уровня (их монеты и мана уже собраны)

	public static void InitializeMatchedCardGroup(int iLevel, int iGroupsCount, int iGroup, int iCardsCount)
	{
		TMatchedGroups[] matched = saveData.data[saveData.difficulty].matchedCards;
		if (matched[iLevel].groups == null || matched[iLevel].groups.Length != iGroupsCount)
		{
			TMatchedCards[] groups = new TMatchedCards[iGroupsCount];
			if (matched[iLevel].groups != null)
				System.Array.Copy(matched[iLevel].groups, groups, Mathf.Min(iGroupsCount, matched[iLevel].groups.Length));
			matched[iLevel].groups = groups;
		}
		bool[] cards = matched[iLevel].groups[iGroup].cards;
		if (cards == null || cards.Length != iCardsCount)
		{
			bool[] newCards = new bool[iCardsCount];
			if (cards != null) System.Array.Copy(cards, newCards, Mathf.Min(iCardsCount, cards.Length));
			matched[iLevel].groups[iGroup].cards = newCards;
		}
	}

	public static bool ThisCardWasMatched(int iLevel, int iGroup, int iIndex)
	{
		TMatchedCards[] groups = saveData.data[saveData.difficulty].matchedCards[iLevel].groups;
		if (groups == null || iGroup >= groups.Length || groups[iGroup].cards == null || iIndex >= groups[iGroup].cards.Length) return false;
		return groups[iGroup].cards[iIndex];
	}

	public static void SaveMatchedCardGroupMaxCompleted(int iLevel, int iGroup, int iIndex)
	{
		TMatchedCards[] groups = saveData.data[saveData.difficulty].matchedCards[iLevel].groups;
		if (groups == null || iGroup >= groups.Length || groups[iGroup].cards == null || iIndex >= groups[iGroup].cards.Length) return;
		groups[iGroup].cards[iIndex] = true;
	}
}
