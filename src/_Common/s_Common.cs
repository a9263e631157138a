/*
 * Keeps one object with shared curves and prefabs alive across scene loads, plus static flags and
 * settings that the rest of the game reads. Awake keeps the first instance, loads common save data
 * and applies its fullscreen setting. The static helpers switch between cursors and turn 0..1
 * volumes into mixer decibels.
 */
using UnityEngine;

// общие данные сцен (живёт между сценами) и глобальные флаги
public class s_Common : MonoBehaviour
{
	public static s_Common instance;

	public AnimationCurve[] curves;
	public s_CommonPrefabs sCommonPrefabs;

	// состояние
	public static bool inputIsBlocked = false;
	public static bool isTutorialNow = false;
	public static bool isNewAwardNow = false;
	public static bool forceDisplaceShaderOff = false;
	public static int shaderModel = 50;

	// издание
	public static bool CE = true;
	/// <summary>
	/// These are zero-based maximums: 200 and 280 levels give 199 and 279, and 5 and 7 locations
	/// give 4 and 6.
	/// </summary>
	public static int maxLevel_se = s_Player.levelsCount_se - 1;
	public static int maxLevel_ce = s_Player.levelsCount_ce - 1;
	public static int maxLocation_se = s_Player.locationsCount_se - 1;
	public static int maxLocation_ce = s_Player.locationsCount_ce - 1;

	// настройки
	public static bool lowQuality = false;
	public static string debugLanguage = string.Empty;
	public static bool loadLocalizationFromExternalFile = true;
	public static bool loadSoundDataFromExternalFiles = true;
	public static bool allRangeInputSymbols = false;
	public static bool showTutorials = true;
	public static bool showDialogs = true;
	public static bool startMapAnimation = true;
	public static bool saveGameAfterBuilding = true;
	public static bool openCardsBonusActive = true;

	// отладка
	public static bool cheats = false;
	public static bool cheatKeys = false;
	public static bool cheatUndos = false;
	public static bool editorMode = false;
	public static bool fixedCardsAlways = false;
	public static bool testDialogsAlwaysShow = false;
	public static bool testDontBlockProgress = false;
	public static bool testQuickBuilding = false;
	public static bool buildingTestCompleted = false;

	void Awake()
	{
		// A copy coming from a reloaded scene destroys its whole object and returns before it can
		// replace instance or reload save data.
		if (instance != null && instance != this)
		{
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
		s_SaveData.LoadCommonData();
		Screen.fullScreen = s_SaveData.fullscreen;
	}

	public static void ChangeFullScreen(bool iValue)
	{
		Screen.fullScreen = iValue;
	}

	// true - свой курсор игры, false - курсор системы
	public static void ChangeCursor(bool iCustom)
	{
		// The system cursor shows exactly when the custom one is hidden.
		Cursor.visible = !iCustom;
		if (s_Cursor.instance != null)
		{
			s_Cursor.instance.SetVisible(iCustom);
		}
	}

	public static void HideCursor()
	{
		Cursor.visible = false;
		if (s_Cursor.instance != null)
		{
			s_Cursor.instance.SetVisible(false);
		}
	}

	// громкость 0..1 в децибелы микшера
	public static float Decibel(float iVolume)
	{
		// 0.0001 is the point where the log curve reaches -80 dB. Above it, 1 gives 0 dB and 0.5
		// about -6 dB.
		return iVolume <= 0.0001f ? -80f : 20f * Mathf.Log10(iVolume);
	}

	public static float GetMusicVolume()
	{
		return Decibel(s_SaveData.music);
	}

	public static float GetSfxVolume()
	{
		return Decibel(s_SaveData.sfx);
	}
}
