/*
 * Shows the end-of-level results panel and writes the level's outcome into the save data. Open
 * updates progress, stars, coins and the deck record, saves the profile and fills the captions,
 * then starts iOpenAnim to fade the panel in and reveal one star per point earned. Input stays
 * blocked, and Update skips cursor handling, until that animation ends. The Replay, Continue and
 * Map handlers pick the next scene, and Continue plays iClose first when it goes to the building
 * screen.
 */
using System.Collections;
using UnityEngine;

public class s_Results : MonoBehaviour
{
	public s_Alpha alpha;
	public SpriteRenderer shadowRend;
	public SpriteRenderer[] stars;
	public Transform panelTr;
	public s_Caption captionLevel;
	public s_Caption captionMedal;
	public s_Caption captionCoins_title;
	public s_Caption captionCoins_value;
	public s_Caption captionMana_title;
	public s_Caption captionMana_value;
	public s_Caption captionCards_title;
	public s_Caption captionCards_value;
	public s_Button buttonReplay;
	public s_Button buttonContinue;
	public s_Button buttonMap;
	public Transform smallCoinTr;

	/// <summary>
	/// True while the open or close animation runs; Update ignores the cursor during that time.
	/// </summary>
	private bool isAnimating;

	/// <summary>
	/// The shadow colour as found when Open runs; both animations scale its alpha, so it must be
	/// captured before the shadow is set transparent.
	/// </summary>
	private Color startShadow;

	private delegate void Callback();

	public void Open(int iStars)
	{
		s_Common.inputIsBlocked = true;
		s_Game game = s_Game.instance;
		game.updateInput = false;
		this.isAnimating = true;
		s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_results_open, 0f);
		if (s_Spider.instance != null && s_Spider.instance.gameObject.activeSelf)
		{
			s_Spider.instance.Kill();
		}
		if (s_Roots.instance != null && s_Roots.instance.gameObject.activeSelf)
		{
			s_Roots.instance.Kill();
		}
		if (s_Mists.instance != null && s_Mists.instance.gameObject.activeSelf)
		{
			s_Mists.instance.Kill();
		}
		game.sWildCards.SaveWildCardsToData();
		s_Level.instance.FinishLevelCardsAnim();
		int levelsCount = s_Player.levelsCount_se;
		// This edition flag picks which level count applies; the same flag picks the location
		// count below.
		if (s_Common.CE)
		{
			levelsCount = s_Player.levelsCount_ce;
		}
		// Runs only on the last level of the edition, and only the first time the current
		// difficulty is completed; the credits exit is flagged if it has not happened yet and the
		// final location is done.
		if (s_Level.instance.level == levelsCount - 1 && !s_Player.saveData.completedDifficulties[s_Player.saveData.difficulty])
		{
			int maxLocation = s_Common.maxLocation_se;
			if (s_Common.CE)
			{
				maxLocation = s_Common.maxLocation_ce;
			}
			if (!s_Player.saveData.data[s_Player.saveData.difficulty].exitToCreditsWasMade && s_Player.saveData.data[s_Player.saveData.difficulty].locationsCompleted[maxLocation])
			{
				s_Player.exitToCredits = true;
			}
			s_Player.saveData.completedDifficulties[s_Player.saveData.difficulty] = true;
		}
		// For a level not yet marked completed, the completed flag needs all mana collected, but
		// lastLevel moves to the next level either way unless this is the last level.
		if (!s_Player.saveData.data[s_Player.saveData.difficulty].completed[s_Level.instance.level])
		{
			int manaTotal = game.mana + game.manaCollected;
			int manaMax = game.manaMax;
			if (manaTotal >= manaMax)
			{
				s_Player.saveData.data[s_Player.saveData.difficulty].completed[s_Level.instance.level] = true;
			}
			if (s_Level.instance.level + 1 < levelsCount)
			{
				s_Player.saveData.data[s_Player.saveData.difficulty].lastLevel = s_Level.instance.level + 1;
			}
		}
		// Keeps the best result: the stored value is 1 + stars, so a finished level with no stars
		// stores 1 and a replay with fewer stars never lowers it.
		if (s_Player.saveData.data[s_Player.saveData.difficulty].levels[s_Level.instance.level] < 1 + iStars)
		{
			s_Player.saveData.data[s_Player.saveData.difficulty].levels[s_Level.instance.level] = 1 + iStars;
		}
		int cardsCount = game.cardsMatched;
		// On difficulty 2 only matched cards count; otherwise cards left in the deck are added.
		if (s_Player.saveData.difficulty != 2)
		{
			cardsCount += game.sDeck.GetCardsLeft();
		}
		// Example: 20 cards with multiplier 1.5 gives Mathf.RoundToInt(30.0) = 30 coins, shown as
		// "20 x 1.5 = 30" and added to both money and coinsCollected.
		int cardsCoins = Mathf.RoundToInt(cardsCount * game.multiplier);
		this.captionCards_value.text = string.Format("{0} x {1} = {2}", cardsCount, game.multiplier.ToString("N1"), cardsCoins);
		s_Player.saveData.data[s_Player.saveData.difficulty].money += cardsCoins;
		s_Player.saveData.data[s_Player.saveData.difficulty].coinsCollected += cardsCoins;
		// The lowest-deck-use record is only taken from levels at index levelsInLocation or
		// higher.
		if (s_Level.instance.level >= s_Player.levelsInLocation && s_Game.instance.deckUsing < s_Player.saveData.minDeckUsing)
		{
			s_Player.saveData.minDeckUsing = s_Game.instance.deckUsing;
		}
		// Saved before the GUI is hidden and the panel animates, so the results persist even if
		// the scene changes mid-animation.
		s_SaveData.SaveCurrentProfile();
		game.sGui.HideGui();
		this.captionLevel.AssignText(s_TextData.results_level, string.Format(s_TextData.results_level.text, s_Level.instance.level + 1));
		if (iStars == 3)
		{
			this.captionMedal.AssignText(s_TextData.results_medal_gold, null);
		}
		else if (iStars == 2)
		{
			this.captionMedal.AssignText(s_TextData.results_medal_silver, null);
		}
		else if (iStars == 1)
		{
			this.captionMedal.AssignText(s_TextData.results_medal_bronze, null);
		}
		else
		{
			this.captionMedal.AssignText(s_TextData.results_medal_none, null);
		}
		this.captionCoins_title.AssignText(s_TextData.results_coins, null);
		this.captionCoins_value.text = string.Format("{0} / {1}", game.money + game.moneyCollected, game.moneyMax);
		this.captionMana_title.AssignText(s_TextData.results_mana, null);
		this.captionMana_value.text = string.Format("{0} / {1}", game.mana + game.manaCollected, game.manaMax);
		this.captionCards_title.AssignText(s_TextData.results_cards, null);
		this.buttonReplay.AssignTextData(s_TextData.results_buttonReplay);
		this.buttonContinue.AssignTextData(s_TextData.results_buttonContinue);
		this.buttonMap.AssignTextData(s_TextData.results_buttonMap);
		// Buttons and stars start hidden; iOpenAnim turns them on in sequence.
		this.buttonReplay.gameObject.SetActive(false);
		this.buttonContinue.gameObject.SetActive(false);
		this.buttonMap.gameObject.SetActive(false);
		// The stars array must hold at least three renderers.
		for (int i = 0; i < 3; i++)
		{
			this.stars[i].gameObject.SetActive(false);
		}
		// Panel and shadow start fully transparent; iOpenAnim fades them up to alpha 1 and
		// startShadow.a.
		this.alpha.Alpha = 0f;
		this.startShadow = this.shadowRend.color;
		this.shadowRend.color = new Color(this.startShadow.r, this.startShadow.g, this.startShadow.b, 0f);
		base.gameObject.SetActive(true);
		base.StartCoroutine(this.iOpenAnim(iStars));
		s_Awards.CheckForNewAwards(null);
	}

	public void Replay()
	{
		// The flag is set before the game object is recreated.
		s_MusicAndAmbience.dontRestoreMusic = true;
		s_Game.RecreateGameObject();
	}

	public void Continue()
	{
		// Same test as UpdateButtonsVisibility: when some building is affordable with the saved
		// mana, or on level 0 before any upgrade, Continue leads to the building screen, which is
		// exactly when the Map button is hidden.
		int lowestBuildingPrice = s_BuildingScreen.instance.GetLowestBuildingPrice();
		int upgradesMade = s_Player.ThisBuildingUpgradesWereMade(0);
		if (lowestBuildingPrice > 0 && lowestBuildingPrice <= s_Player.saveData.data[s_Player.saveData.difficulty].mana)
		{
			base.StartCoroutine(this.iClose(new s_Results.Callback(s_BuildingScreen.instance.Show)));
		}
		else if (s_Level.instance.level == 0 && upgradesMade <= 0)
		{
			base.StartCoroutine(this.iClose(new s_Results.Callback(s_BuildingScreen.instance.Show)));
		}
		else if (!s_Player.exitToCredits)
        {
			int level = s_Level.instance.level;
			// Index of the last level in the current location; for location 1 with 5 levels per
			// location, last = 1*5 + 5 - 1 = 9.
			int last = s_Location.instance.location * s_Player.levelsInLocation + s_Player.levelsInLocation - 1;
			if (level < last && s_Game.instance.thisIsLastOrPreviousLevel)
            {
				s_MusicAndAmbience.dontRestoreMusic = true;
				s_Game.NextLevel();
			} 
			else 
            {
				s_Fade.ChangeScene("Map", s_Const.fadeMiddle, true);
			}
		}
        else
        {
			s_Fade.ChangeScene("MainMenu", s_Const.fadeSlow, true);
		}
	}

	public void Map()
	{
        if (!s_Player.exitToCredits)
        {
			s_Fade.ChangeScene("Map", s_Const.fadeMiddle, true);
		} 
        else
        {
			s_Fade.ChangeScene("MainMenu", s_Const.fadeSlow, true);
		}
	}

	private void UpdateButtonsVisibility()
	{
		int lowestBuildingPrice = s_BuildingScreen.instance.GetLowestBuildingPrice();
		int upgradesMade = s_Player.ThisBuildingUpgradesWereMade(0);
		if (lowestBuildingPrice > 0 && lowestBuildingPrice <= s_Player.saveData.data[s_Player.saveData.difficulty].mana)
		{
			this.buttonMap.gameObject.SetActive(false);
		}
		else if (s_Level.instance.level == 0 && upgradesMade <= 0)
		{
			this.buttonMap.gameObject.SetActive(false);
		}
		else
		{
			this.buttonMap.gameObject.SetActive(true);
		}
        // With the credits exit pending, Replay is disabled.
        if (s_Player.exitToCredits)
		{
			this.buttonReplay.Disabled = true;

			this.alpha.Alpha = 1f;
			this.alpha.initialized = false;
		}
	}

	private void UpdateSmallCoinPosition()
	{
		this.captionCards_value.ForceMeshUpdate();
		// Puts the coin icon at the right end of the cards caption: its scaled width less 0.4,
		// raised 0.013; the forced mesh update makes the width reflect the text just set.
		float offsetX = this.captionCards_value.width * this.captionCards_value.Scale.x - 0.4f;
		float offsetY = 0.013f;
		this.smallCoinTr.localPosition = this.captionCards_value.transform.localPosition + new Vector3(offsetX, offsetY, 0f);
	}

	private IEnumerator iOpenAnim(int iStars)
	{
		// The fade speed starts at maxSpeed and is recomputed each frame as twice a SmoothStep
		// from 5.5 to 0.015, so the fade-in starts fast and slows sharply near the end.
		float maxSpeed = 5.5f;
		float minSpeed = 0.015f;
		float speed = maxSpeed;
		yield return new WaitForSeconds(0.2f);
		this.UpdateSmallCoinPosition();
		this.UpdateButtonsVisibility();
		this.buttonReplay.gameObject.SetActive(true);
		this.buttonContinue.gameObject.SetActive(true);
		this.UpdateButtonsVisibility();
		float t = 0f;
		while (t < 1f)
		{
			t += Time.deltaTime * speed;
			if (t > 1f)
			{
				t = 1f;
			}
			speed = Mathf.SmoothStep(maxSpeed, minSpeed, t) * 2f;
			this.alpha.Alpha = t;
			// At t = 0 the panel is 1.15 times its size and 5 units higher; at t = 1 it is at
			// scale 1 and y = 0.
			float d = 1f + (1f - t) * 0.15f;
			this.panelTr.localScale = new Vector3(d, d, 1f);
			this.panelTr.localPosition = new Vector3(0f, 5f * (1f - t), 0f);
			this.shadowRend.color = new Color(this.startShadow.r, this.startShadow.g, this.startShadow.b, this.startShadow.a * t);
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForSeconds(0.1f);

		// Reveals only iStars stars, one after another, each followed by a short pulse of the
		// whole panel.
		for (int i = 0; i < iStars; i++)
		{
			// звук
			s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_results_star, 0f);

			// звезда
			SpriteRenderer starRend = this.stars[i];

			starRend.color = new Color(this.stars[i].color.r, this.stars[i].color.g, this.stars[i].color.b, 0f);

			Transform starTr = starRend.transform;
			starTr.gameObject.SetActive(true);
			Vector3 starLS = starTr.localScale;
			// Speed rises linearly from 1 toward 7 as t grows, so the star speeds up while
			// shrinking from its base scale plus 2 to its base scale and fading in.
			t = 0f;
			minSpeed = 1f;
			maxSpeed = 7f;
			speed = maxSpeed;
			while (t < 1f)
			{
				t += Time.deltaTime * speed * 1.45f;
				if (t > 1f)
				{
					t = 1f;
				}
				speed = Mathf.Lerp(minSpeed, maxSpeed, t);
				float d2 = (1f - t) * 2f;
				starTr.localScale = new Vector3(starLS.x + d2, starLS.y + d2, 1f);
				starRend.color = new Color(starRend.color.r, starRend.color.g, starRend.color.b, t);
				yield return new WaitForEndOfFrame();
			}
			// The particle burst only fires if the star has a child named "Fx" with a
			// ParticleSystem.
			Transform star_fx_Tr = starTr.Find("Fx");
			if (star_fx_Tr != null)
			{
				ParticleSystem star_fx = star_fx_Tr.GetComponent<ParticleSystem>();
				if (star_fx != null)
				{
					star_fx.Emit(150);
				}
			}
			// The pulse starts at t = 0.15 and shrinks the panel by up to 2%: at t = 0.5 the sine
			// is about 1, giving scale 0.98, and it returns to 1 at t = 1.
			t = 0.15f;
			maxSpeed = 7f;
			minSpeed = 0.2f;
			speed = maxSpeed;
			while (t < 1f)
			{
				t += Time.deltaTime * speed * 1.45f;
				if (t > 1f)
				{
					t = 1f;
				}
				speed = Mathf.SmoothStep(maxSpeed, minSpeed, t) * 2f;
				float d3 = Mathf.Sin(t * 3.14f);
				float d4 = 1f - d3 * 0.02f;
				this.panelTr.localScale = new Vector3(d4, d4, 1f);
				yield return new WaitForEndOfFrame();
			}
		}
		// Input is released only after the last star, or right after the fade when iStars is 0.
		this.isAnimating = false;
		s_Common.inputIsBlocked = false;
		this.CheckForCompleteSeMessage();
		yield break;
	}

	private IEnumerator iClose(s_Results.Callback callback)
	{
		this.isAnimating = true;
		Transform tr = this.panelTr;
		Vector3 vA = tr.position;
		// Targets a point at y = -10 directly below, with vB halfway in x and 2 units above the
		// start; the panel is placed each frame from these three points and t.
		Vector3 vC = new Vector3(vA.x, -10f, tr.position.z);
		Vector3 vB = new Vector3((vA.x + vC.x) / 2f, vA.y + 2f, vA.z);

		yield return new WaitForSeconds(0.2f);

		float t = 0f;
		float speed = 1.0f;
		while (t < 1f)
		{
			// Speed climbs from 1 by one unit per second and caps at 2, so the exit accelerates.
			if (speed < 2f) speed += Time.deltaTime;
			else speed = 2f;
			t += Time.deltaTime * speed;
			if (t > 1f)
			{
				t = 1f;
			}
			tr.position = F.AS_BezierCurve(vA, vB, vC, t);
			this.alpha.Alpha = 1f - t;
			this.shadowRend.color = new Color(this.startShadow.r, this.startShadow.g, this.startShadow.b, this.startShadow.a * (1f - t));
			yield return new WaitForEndOfFrame();
		}

		this.isAnimating = false;
		// The callback runs after isAnimating is cleared.
		callback();
        yield return new WaitForEndOfFrame();
    }

    private void Update()
	{
		if (s_Common.inputIsBlocked || this.isAnimating)
		{
			return;
		}
		Vector3 vector = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		s_Button.UpdateCursor(vector, base.gameObject);
	}

	public void CheckForCompleteSeMessage()
	{
		// Shows the message at most once per difficulty, only in this edition, on the other
		// edition's last level once its final location is completed, and saves at once so the flag
		// persists.
		if (!s_Player.saveData.data[s_Player.saveData.difficulty].completeSeMessageWasShown && s_Common.CE && s_Level.instance.level == s_Player.levelsCount_se - 1 && s_Player.saveData.data[s_Player.saveData.difficulty].locationsCompleted[s_Common.maxLocation_se])
		{
			s_Player.saveData.data[s_Player.saveData.difficulty].completeSeMessageWasShown = true;
			s_Message.Show(TMessageName.CompleteStandartEdition);
			s_SaveData.SaveCurrentProfile();
		}
	}
}
