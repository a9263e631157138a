/*
 * Runs the awards panel and decides when a medal is granted. Open fills the captions and blocks
 * menu and map input, then IOpen fades and scales the panel in and hides the menu and map. Close
 * runs IClose, which reverses this and then deactivates the panel. The static side compares
 * GetAwardValue with the values thresholds, and through CheckForNewAwards and NewAward grants at
 * most one medal per call and saves the profile.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class s_Awards : MonoBehaviour {

	public s_Button backButton;

	public s_Alpha sAlpha;
	public Transform objTr;
	/// <summary>
	/// Set by Open and Close and cleared when their coroutines end; while true, Update ignores
	/// Cancel and clicks, so Close cannot start twice.
	/// </summary>
	private bool isAnimating;
	
	public SpriteRenderer shadowRend;
	public SpriteRenderer bgRend;
	public GameObject mmBgObj;

	public s_Caption titleCaption;
	public s_Caption[] awardsNames = new s_Caption[10];
	public s_Caption[] awardsDescriptions = new s_Caption[10];

	/// <summary>
	/// Rows are award indices as used by GetAwardValue; columns are the three medal tiers in rising
	/// order.
	/// </summary>
	public static int[,] values = new int[10, 3] {
					  {100, 400, 800},			//iron Stars
					  {70, 200, 400},			//pieces of strings
					  {10, 18, 25},				//Combo
					  {25, 75, 149},			//Buildings are done
					  {30, 100, 190},			//Pieces of fabric
					  {25000, 75000, 150000},	//Coins
					  {200, 450, 750},			//Mana
					  {3, 15, 30},				//Joker
					  {10, 70, 120},			//Shields
					  {300, 650, 950}			//Freezed tiles
		};

	/// <summary>
	/// Returns the lowest tier that is reached but not yet saved, or -1, so tiers come one at a
	/// time: at 450 on row 0 with saved level 0, tier 0 is returned; once NewAward saves 1, tier 0
	/// is skipped and tier 1 is returned because 450 &gt;= 400.
	/// </summary>
	private static int CheckForAward(int iAward) {
		int medal = -1;
		for(int i = 0; i < 3; i++) {
			if ((GetAwardValue(iAward) >= values[iAward, i]) &&
				(s_Player.saveData.awards[iAward] <= i))
			{
				medal = i;
				break;
			}
		}

		return medal;
	}

	/// <summary>
	/// Most awards take the best of the three per-difficulty entries rather than their sum; case 2
	/// reads one shared value, and an index outside 0 to 9 yields 0.
	/// </summary>
	public static int GetAwardValue(int iAward) {
		int value = 0;
		switch(iAward) {
			case 0:
				int[] arrayOfStars = new int[3];
				for(int i = 0; i < 3; i++) {
					arrayOfStars[i] = s_Player.GetStarsCollected(i);
				}
				value = Mathf.Max(arrayOfStars);
				break;

			case 1:
				int[] arrayOfUntied = new int[3];
				for(int i = 0; i < 3; i++) {
					arrayOfUntied[i] = s_Player.saveData.data[i].cardsUntied;
				}
				value = Mathf.Max(arrayOfUntied);
				break;

			case 2:
				value = s_Player.saveData.maxCombo;
				break;

			case 3:
				int[] arrayOfBuildingsDone = new int[3];
				for(int i = 0; i < 3; i++) {
					arrayOfBuildingsDone[i] = s_Player.BuildingUpgradesWereMadeCommon(i);
				}
				value = Mathf.Max(arrayOfBuildingsDone);
				break;

			case 4:
				int[] arrayOfFabrics = new int[3];
				for(int i = 0; i < 3; i++) {
					arrayOfFabrics[i] = s_Player.saveData.data[i].cardsUnmisted;
				}
				value = Mathf.Max(arrayOfFabrics);
				break;

			case 5:
				int[] arrayOfCoins = new int[3];
				for(int i = 0; i < 3; i++) {
					arrayOfCoins[i] = s_Player.saveData.data[i].coinsCollected;
				}
				value = Mathf.Max(arrayOfCoins);
				break;

			case 6:
				int[] arrayOfMana = new int[3];
				for(int i = 0; i < 3; i++) {
					arrayOfMana[i] = s_Player.saveData.data[i].manaCollected;
				}
				value = Mathf.Max(arrayOfMana);
				break;

			case 7:
				int[] arrayOfJokersUsed = new int[3];
				for(int i = 0; i < 3; i++) {
					arrayOfJokersUsed[i] = s_Player.saveData.data[i].jokerUsed;
				}
				value = Mathf.Max(arrayOfJokersUsed);
				break;

			case 8:
				int[] arrayOfShieldsDestroyed = new int[3];
				for(int i = 0; i < 3; i++) {
					arrayOfShieldsDestroyed[i] = s_Player.saveData.data[i].shieldsDestroyed;
				}
				value = Mathf.Max(arrayOfShieldsDestroyed);
				break;

			case 9:
				int[] arrayOfFreezedTaken = new int[3];
				for(int i = 0; i < 3; i++) {
					arrayOfFreezedTaken[i] = s_Player.saveData.data[i].cardsUnfreezed;
				}
				value = Mathf.Max(arrayOfFreezedTaken);
				break;

		}

		return value;
	}

	// METHODS
	
	public void Open() {
		titleCaption.AssignText(s_TextData.awards_title);
		backButton.AssignTextData(s_TextData.awards_buttonBack);
		
		for(int i = 0, size = awardsNames.Length; i < size; i++) {
			awardsNames[i].AssignText(s_TextData.awardsNames[i]);
			awardsDescriptions[i].AssignText(s_TextData.awardsDescriptions[i]);
		}
		
		gameObject.SetActive(true);
		ExternalInput(false);
		isAnimating = true;

		StartCoroutine(IOpen());
	}

	public void Close() {
		isAnimating = true;
		StartCoroutine(IClose());
	}

	private void ExternalInput(bool value) {
		s_MainMenu mm = s_MainMenu.instance;
		if (mm != null) {
			mm.updateInput = value;
		}
		
		s_Map map = s_Map.instance;
		if (map != null) {
			map.updateInput = value;
		}
	}
	
	private void MainMenuEnabled(bool value) {
		s_MainMenu mm = s_MainMenu.instance;
		if (mm != null) {
			mm.gameObject.SetActive(value);
		}
	}
	
	private void MapEnabled(bool value) {
		s_Map map = s_Map.instance;
		if (map != null) {
			map.gameObject.SetActive(value);
		}
	}

	void Update () {
		if ((!s_Common.inputIsBlocked) && (!isAnimating)) {
			if (Input.GetButtonDown("Cancel")) {
				Close();
				return;
			}

			bool backOver = false;
			Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			// Fire1 closes the panel only when UpdateCursor returns false for the pointer's world
			// position.
			backOver = !s_Button.UpdateCursor(pos, gameObject);

			if ((Input.GetButtonDown("Fire1")) && (backOver)) {
				Close();
				return;
			}
		}
	}
	
	// INUMERATORS
	
	private IEnumerator IOpen () {
		s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_panel_open);
		AnimationCurve curve = s_Common.instance.curves[0];
		// Unscaled time keeps the animation running when time scale is 0; at speed 1.5, t reaches
		// 1 after about 0.67 seconds.
		float animSpeed = 1.5f;
		float t = 0f;

		//Color
		Color shadowCol = shadowRend.color;
		Color bgCol = bgRend.color;

		// The colors are captured once before the loop, so each frame scales the original alpha by
		// k instead of compounding.
		while (t < 1f) {
			t += Time.unscaledDeltaTime * animSpeed;
			if (t > 1f) {
				t = 1f;
			}
			
			float k = curve.Evaluate(t);
			// Scale follows the curve from 0.8 to 1; k = 0.5 gives 0.9.
			float s = 0.8f + k * 0.2f;

			sAlpha.Alpha = k;
			
			objTr.localScale = new Vector3(s, s, 1f);
			
			shadowRend.color = new Color(shadowCol.r, shadowCol.g, shadowCol.b, shadowCol.a * k);
			bgRend.color = new Color(bgCol.r, bgCol.g, bgCol.b, bgCol.a * k);
			
			yield return new WaitForEndOfFrame();
		}
		
		isAnimating = false;
		MainMenuEnabled(false);
		MapEnabled(false);
	}

	private IEnumerator IClose () {
		// Menu and map come back before the fade so they show behind the disappearing panel.
		MainMenuEnabled(true);
		MapEnabled(true);
		AnimationCurve curve = s_Common.instance.curves[0];
		float animSpeed = 1.5f;
		float t = 0f;

		//Color
		Color shadowCol = shadowRend.color;
		Color bgCol = bgRend.color;
		
		while (t < 1f) {
			t += Time.unscaledDeltaTime * animSpeed;
			if (t > 1f) {
				t = 1f;
			}
			
			float k = curve.Evaluate(t);
			float s = 1f - k * 1f;

			sAlpha.Alpha = 1f - k;
			
			objTr.localScale = new Vector3(s, s, 1f);

			shadowRend.color = new Color(shadowCol.r, shadowCol.g, shadowCol.b, shadowCol.a * (1f-k));
			bgRend.color = new Color(bgCol.r, bgCol.g, bgCol.b, bgCol.a * (1f-k));

			yield return new WaitForEndOfFrame();
		}
		
		// Full alpha is restored because IOpen uses the renderers' current color as its base; left
		// faded, the next open would stay faded.
		shadowRend.color = new Color(shadowCol.r, shadowCol.g, shadowCol.b, shadowCol.a);
		bgRend.color = new Color(bgCol.r, bgCol.g, bgCol.b, bgCol.a);

		ExternalInput(true);
		isAnimating = false;
		gameObject.SetActive(false);
		sAlpha.initialized = false;
	}

	public static void CheckForNewAwards(GameObject prefab = null) {
		if (!s_Common.isNewAwardNow) {
			int medal = -1;
			// Awards are checked in index order and the first hit returns at once, so one medal at
			// most is granted per call.
			for(int i = 0; i < 10; i++) {
				medal = CheckForAward(i);
				if (medal != -1) {
					if (prefab == null) {
						prefab = s_Common.instance.sCommonPrefabs.pNewAward;
					}
					if (prefab != null) {
						// medal+1 turns the 0-based tier into the 1-based level stored in the
						// save.
						NewAward(prefab, i, medal+1);

						return;
					}
				}
			}
		}
	}

	/// <summary>
	/// iMedal must be 1 to 3 since it selects column iMedal-1; the level is saved at once so
	/// CheckForAward moves on to the next tier.
	/// </summary>
	public static void NewAward(GameObject prefab, int iAward, int iMedal) {
		s_Common.isNewAwardNow = true;
		GameObject go = Instantiate(prefab, s_Const.newAwardPosition, Quaternion.identity);
		go.name = "NewAward";
		s_awardNew newAwardPanel = go.GetComponent<s_awardNew>();
		string value = values[iAward,iMedal-1].ToString();
		newAwardPanel.Init(iAward, iMedal, value);
		s_Player.saveData.awards[iAward] = iMedal;
		s_SaveData.SaveCurrentProfile();
	}

}
