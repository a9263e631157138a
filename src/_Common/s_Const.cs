/*
 * Game-wide constants: window and folder names, fade and audio rates, rule values, and card, coin
 * and interface animation settings. It also holds a table of pip positions for number cards, built
 * once when the class loads.
 */
using UnityEngine;

// игровые константы
public static class s_Const
{
	public const string appWindowName = "Solitaire";
	public const string extrasDir = "/Solitaire Extras";

	// сцены (скорость затемнения, 1/с)
	public const float fadeSlow = 1f;
	/// <summary>
	/// As rates per second, 1.5 makes a full fade last about 0.67 seconds, while fadeSlow takes one
	/// second.
	/// </summary>
	public const float fadeMiddle = 1.5f;

	// звук (громкость в секунду)
	public const float audioFadeInSpeed = 0.5f;
	public const float audioFadeOutSpeed = 1f;
	public const float audioFadeOutForOstSpeed = 2f;

	// правила
	public const int moveTime = 10;
	public const int comboStartsAt = 5;
	public const int bonusCoins = 10;
	public const int wildCardPrice = 150;
	public const int jokerCardPrice = 300;
	public const int wildCardsMax = 7;

	// анимации карт
	public const float cardRotateSpeed = 4f;
	public const float cardLightOnSpeed = 6f;
	public const float cardLightOutSpeed = 3f;
	public const float wildCard_OnOverSpeed = 5f;
	public const float wildCard_offset = 0.3f;
	public const float matchLevelCardSpeed = 6f;
	public const float matchLevelCardScale = 0.2f;
	public const float openFromDeckSpeed = 8f;
	public const float openFromDeckOffset = 0.5f;
	public const float startAnimCardDelay = 1.5f;
	public const float startAnimCardSpeed = 4f;
	public const float startAnimDeckCardDelay = 0.8f;
	public const float startAnimDeckCardSpeed = 4f;
	public const float finishAnimCardSpeed = 1f;
	/// <summary>
	/// Vector3 values can't be const, so these are static readonly fields set once when the class
	/// loads.
	/// </summary>
	public static readonly Vector3 startAnimStartPosForLevelCards = new Vector3(0f, -8f, 0f);
	public static readonly Vector3 startAnimStartPosForDeckCards = new Vector3(-8f, -6f, 0f);

	// монеты и мана
	public const float coinCollectSpeed = 3f;
	public const float coinCollectScale = 0.5f;
	public const float coinCollectRotateSpeed = 360f;
	public const float manaCollectSpeed = 3f;
	public const float manaCollectScale = 0.5f;

	// интерфейс
	public const float buttonsFadeOutSpeed = 3f;
	public const float guiMoneySpeed = 2f;
	public static readonly Vector3 newAwardPosition = new Vector3(0f, 3f, 0f);

	// строительство (1/длительность)
	public const float buildEffect_speed = 0.5f;
	public const float burnEffect_speed = 0.4f;
	public const float burnInvertedEffect_speed = 0.4f;

	// расположение мастей на картах 2..10: [номер - 2, масть]; y >= 0 - масть не перевёрнута
	public static readonly Vector2[,] cardsSuitsPos = Pips();

	static Vector2[,] Pips()
	{
		// x is the horizontal offset of the side columns, t the height of the top and bottom rows,
		// and m the height of the inner rows used by the nine-pip layout.
		float x = 0.25f, t = 0.45f, m = 0.15f;
		Vector2[][] rows =
		{
			new[] { new Vector2(0, t), new Vector2(0, -t) },
			new[] { new Vector2(0, t), new Vector2(0, 0), new Vector2(0, -t) },
			new[] { new Vector2(-x, t), new Vector2(x, t), new Vector2(-x, -t), new Vector2(x, -t) },
			new[] { new Vector2(-x, t), new Vector2(x, t), new Vector2(0, 0), new Vector2(-x, -t), new Vector2(x, -t) },
			new[] { new Vector2(-x, t), new Vector2(x, t), new Vector2(-x, 0), new Vector2(x, 0), new Vector2(-x, -t), new Vector2(x, -t) },
			new[] { new Vector2(-x, t), new Vector2(x, t), new Vector2(0, t / 2), new Vector2(-x, 0), new Vector2(x, 0), new Vector2(-x, -t), new Vector2(x, -t) },
			new[] { new Vector2(-x, t), new Vector2(x, t), new Vector2(0, t / 2), new Vector2(-x, 0), new Vector2(x, 0), new Vector2(0, -t / 2), new Vector2(-x, -t), new Vector2(x, -t) },
			new[] { new Vector2(-x, t), new Vector2(x, t), new Vector2(-x, m), new Vector2(x, m), new Vector2(0, 0), new Vector2(-x, -m), new Vector2(x, -m), new Vector2(-x, -t), new Vector2(x, -t) },
			new[] { new Vector2(-x, t), new Vector2(x, t), new Vector2(0, 0.3f), new Vector2(-x, m), new Vector2(x, m), new Vector2(-x, -m), new Vector2(x, -m), new Vector2(0, -0.3f), new Vector2(-x, -t), new Vector2(x, -t) },
		};
		// Rows hold 2 to 10 pips for cards 2 to 10, so each row of the 9 by 10 table is padded
		// with zero vectors past its pip count. For example, pos[3, 2] is the centre pip (0, 0) of
		// the five.
		Vector2[,] pos = new Vector2[rows.Length, 10];
		for (int i = 0; i < rows.Length; i++)
			for (int j = 0; j < rows[i].Length; j++)
				pos[i, j] = rows[i][j];
		return pos;
	}
}
