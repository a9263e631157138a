/*
 * Runs the building screen that shows a location's build stages, the mana total and navigation
 * buttons. Saved progress per location is loaded into the stage buttons, and the stage on show is
 * the first unfinished one; no stage is shown once the location is completed. Show places the
 * panels off-screen, and the IShow coroutine then brings them back to their recorded start
 * positions. IClose moves them out and then runs a callback. s_Common.inputIsBlocked is held true
 * during both animations. The static instance and s_Game.buildingMode decide whether the screen
 * was opened to browse locations, which shows the arrow buttons, or after a level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class s_BuildingScreen : MonoBehaviour
{
	public static s_BuildingScreen instance;
	public GameObject obj;
	public GameObject buildPanelObj;
	public GameObject manaPanelObj;
	public GameObject arrowsPanelObj;
	public s_BuildStage[] stages;
	public s_Button leftButton;
	public s_Button rightButton;
	public s_Caption manaCaption;
	public s_Button buttonMap;
	public s_Button buttonContinue;
	public s_Caption nextCaption;
	public Color defaultPriceColor;
	public Color naPriceColor;
	public Sprite spriteMana;
	public Sprite spriteMana_gs;

	/// <summary>
	/// Resting positions captured from the scene layout in Initialize; IShow animates back to them,
	/// and IClose overwrites the build and mana ones with wherever the panels are when closing
	/// starts.
	/// </summary>
	private Vector3 buildPanelStartPos;
	private Vector3 manaPanelStartPos;
	private Vector3 arrowsPanelStartPos;
	/// <summary>
	/// Set only in Start when s_Game.buildingMode was on, so it stays true for this screen even
	/// after IShow clears the global flag.
	/// </summary>
	private bool buildingMode;
	public int currentStage;
	public bool locationCompleted;
	private Vector2 mPos = new Vector2(0, 0);

	[HideInInspector]
	public bool doStageAnimCheck;

	public delegate void Callback();


	private void Initialize()
	{
		// Only the first instance records the start positions; this must happen before Show moves
		// the panels off-screen, or the off-screen spots would become the resting ones.
		if (instance == null) {
			instance = this;
			buildPanelStartPos = buildPanelObj.transform.localPosition;
			manaPanelStartPos = manaPanelObj.transform.localPosition;
			arrowsPanelStartPos = arrowsPanelObj.transform.localPosition;
		}
		buttonContinue.AssignTextData(s_TextData.bs_buttonContinue);
		buttonMap.AssignTextData(s_TextData.bs_buttonMap);
		// Loading must come before UpdateBuildProgress, because that reads each button's completed
		// flag.
		LoadAllBuildings();
		if (!buildingMode) {
			UpdateBuildProgress();
		}
	}


	private void Start()
	{
		Initialize();
		// The left and right location arrows exist only when browsing; in that mode the screen
		// opens at once and music starts here.
		leftButton.gameObject.SetActive(s_Game.buildingMode);
		rightButton.gameObject.SetActive(s_Game.buildingMode);
		if (s_Game.buildingMode) {
			obj.SetActive(true);
			buildingMode = true;
			s_MusicAndAmbience music = s_MusicAndAmbience.instance;
			if (music != null) {
				music.StartPlaying();
			}
		}
		if (obj.activeSelf) {
			Show();
		}
	}


	private void Update()
	{
		UpdateInput();
	}


	private void UpdateInput()
	{
		// Hover and click handling is skipped while an animation blocks input or the screen is
		// hidden; a Fire1 press is also reported to the tutorial.
		if (s_Common.inputIsBlocked || !obj.activeSelf) {
			return;
		}
		mPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		s_Button.UpdateCursor(mPos, null);
		if (Input.GetButtonDown("Fire1")) {
			s_Tutorial.CheckForTutorialAction(TTutorialAction.Click);
		}
	}


	private void UpdateActualStage()
	{
		int location = s_Location.instance.location;
		locationCompleted = s_Player.saveData.data[s_Player.saveData.difficulty].locationsCompleted[location];
		int stagesCount = stages.Length;
		// Every stage is hidden first; at most one is then shown. When the location is completed
		// none is shown and currentStage keeps its previous value.
		for (int i = 0; i < stagesCount; i++) {
			stages[i].gameObject.SetActive(false);
		}
		for (int j = 0; j < stagesCount; j++) {
			if (!locationCompleted && !stages[j].IsCompleted()) {
				currentStage = j;
				stages[j].gameObject.SetActive(true);
				return;
			}
		}
	}


	private void HideAllBuildButtons()
	{
		int stagesCount = stages.Length;
		for (int i = 0; i < stagesCount; i++) {
			if (stages[i] != null) {
				// Only the current stage of an unfinished location is active, and within each
				// group only the button at GetActualIndex is shown.
				stages[i].gameObject.SetActive(i == currentStage && !locationCompleted);
				int groupsCount = stages[i].groups.Length;
				for (int j = 0; j < groupsCount; j++) {
					if (stages[i].groups[j] != null) {
						int buttonsCount = stages[i].groups[j].buttons.Length;
						int actualIndex = stages[i].groups[j].GetActualIndex();
						for (int k = 0; k < buttonsCount; k++) {
							if (stages[i].groups[j].buttons[k] != null) {
								stages[i].groups[j].buttons[k].gameObject.SetActive(k == actualIndex);
								// Test mode: a button flagged testCompleted is hidden and marked
								// completed, and actualIndex is recomputed so the buttons after it
								// in this loop show the next one instead.
								if (s_Common.buildingTestCompleted && stages[i].groups[j].buttons[k].testCompleted) {
									stages[i].groups[j].buttons[k].gameObject.SetActive(false);
									stages[i].groups[j].buttons[k].completed = true;
									actualIndex = stages[i].groups[j].GetActualIndex();
								}
							}
						}
					}
				}
			}
		}
	}


	private void UpdateBuildButtons()
	{
		// Visibility is reset first; then each button refreshes its own state before being shown
		// or hidden again by GetActualIndex.
		HideAllBuildButtons();
		int stagesCount = stages.Length;
		for (int i = 0; i < stagesCount; i++) {
			if (stages[i] != null) {
				int groupsCount = stages[i].groups.Length;
				for (int j = 0; j < groupsCount; j++) {
					if (stages[i].groups[j] != null) {
						stages[i].UpdateCompleteObjects();
						int buttonsCount = stages[i].groups[j].buttons.Length;
						int actualIndex = stages[i].groups[j].GetActualIndex();
						for (int k = 0; k < buttonsCount; k++) {
							if (stages[i].groups[j].buttons[k] != null) {
								stages[i].groups[j].buttons[k].UpdateButton();
								stages[i].groups[j].buttons[k].gameObject.SetActive(k == actualIndex);
							}
						}
					}
				}
			}
		}
	}


	public IEnumerator IClose(Callback callback)
	{
		s_Common.inputIsBlocked = true;
		Transform buildPanelTr = buildPanelObj.transform;
		Transform manaPanelTr = manaPanelObj.transform;
		// The current positions become the new start positions, so a later IShow returns the
		// panels to where they were when closing began.
		buildPanelStartPos = buildPanelTr.localPosition;
		manaPanelStartPos = manaPanelTr.localPosition;
		Vector3 A = buildPanelStartPos;
		// The build panel ends 3 units lower and the mana panel 1.1 units higher; the middle
		// points (0.5 up, 0.2 down) are passed to F.AS_BezierCurve with time.
		Vector3 Cp = A + new Vector3(0f, -3f, 0f);
		Vector3 Bp = A + new Vector3(0f, 0.5f, 0f);
		Vector3 A2 = manaPanelStartPos;
		Vector3 Cp2 = A2 + new Vector3(0f, 1.1f, 0f);
		Vector3 Bp2 = A2 + new Vector3(0f, -0.2f, 0f);
		float time = 0f;
		while (time < 1f) {
			time += Time.deltaTime;
			// testQuickBuilding forces time to 1, so the move finishes in a single frame.
			if (s_Common.testQuickBuilding) {
				time = 1f;
			}
			if (time > 1f) {
				time = 1f;
			}
			buildPanelTr.localPosition = F.AS_BezierCurve(A, Bp, Cp, time);
			manaPanelTr.localPosition = F.AS_BezierCurve(A2, Bp2, Cp2, time);
			yield return new WaitForEndOfFrame();
		}
		// The callback runs before the screen is hidden and input is released.
		callback.Invoke();
		obj.SetActive(false);
		s_Common.inputIsBlocked = false;
	}


	public void Show()
	{
		if (s_Common.saveGameAfterBuilding) {
			s_SaveData.SaveCurrentProfile();
		}
		if (s_Game.instance != null) {
			s_Game.instance.gameObject.SetActive(false);
		}
		manaCaption.text = s_Player.saveData.data[s_Player.saveData.difficulty].mana.ToString();
		// The panels start off-screen here (build at y -3, mana at y 6), and IShow animates them
		// from these spots back to their start positions.
		buildPanelObj.transform.localPosition = new Vector3(0f, -3f, 0f);
		manaPanelObj.transform.localPosition = new Vector3(0f, 6f, 0f);
		arrowsPanelObj.transform.localPosition = buildPanelObj.transform.localPosition;
		obj.gameObject.SetActive(true);
		UpdateNextCaption();
		base.StartCoroutine(IShow());
		s_Location.FadeOut();
	}


	private void CloseForNextLevel()
	{
		// The coroutine runs on this component, and DoNextLevel runs only after the closing
		// animation ends.
		base.StartCoroutine(instance.IClose(new Callback(DoNextLevel)));
	}


	private void DoNextLevel()
	{
		s_MusicAndAmbience.dontRestoreMusic = true;
		s_Game.NextLevel();
	}


	public void UpdateNextCaption()
	{
		int levelsCount = s_Player.levelsCount_se;
		if (s_Common.CE) {
			levelsCount = s_Player.levelsCount_ce;
		}
		nextCaption.gameObject.SetActive(false);
		int location = s_Location.instance.location;
		int lastOpenedLevel = s_Player.GetLastOpenedLevel(s_Player.saveData.difficulty);
		// End level of the location, capped by the edition's level count: with 10 levels per
		// location, location 2 gives 30.
		int locationEndLevel = s_Player.levelsInLocation * (location + 1);
		if (locationEndLevel > levelsCount) {
			locationEndLevel = levelsCount;
		}
		nextCaption.AssignText(s_TextData.bs_nextLocation, string.Format(s_TextData.bs_nextLocation.text, locationEndLevel));
		int locationsCount = s_Player.locationsCount_se;
		if (s_Common.CE) {
			locationsCount = s_Player.locationsCount_ce;
		}
		// The caption shows only if this is not the last location, this location is completed, the
		// next one is not, and the last opened level is still below the location's end level.
		if (location < locationsCount - 1 && s_Player.saveData.data[s_Player.saveData.difficulty].locationsCompleted[location] && !s_Player.saveData.data[s_Player.saveData.difficulty].locationsCompleted[location + 1] && lastOpenedLevel < locationEndLevel) {
			nextCaption.gameObject.SetActive(true);
		}
	}


	public void UpdateBuildProgress()
	{
		UpdateBuildButtons();
		// Buttons are updated before the stage choice because UpdateActualStage deactivates every
		// stage object and activates only the current one, overriding what HideAllBuildButtons
		// set.
		UpdateActualStage();
	}


	private IEnumerator IShow()
	{
		s_Common.inputIsBlocked = true;
		UpdateBuildProgress();
		Transform buildPanelTr = buildPanelObj.transform;
		Transform manaPanelTr = manaPanelObj.transform;
		Transform arrowPanelTr = arrowsPanelObj.transform;
		Vector3 pointA = buildPanelTr.localPosition;
		Vector3 pointC = buildPanelStartPos;

		Vector3 pointB = pointC + new Vector3(0f, 0.25f, 0f);
		Vector3 pointA2 = manaPanelTr.localPosition;
		Vector3 pointC2 = manaPanelStartPos;

		Vector3 pointB2 = pointC2 + new Vector3(0f, -0.2f, 0f);
		Vector3 pointA3 = arrowPanelTr.localPosition;
		Vector3 pointC3 = arrowsPanelStartPos;
		Vector3 pointB3 = pointC3 + new Vector3(0f, 0.25f, 0f);

		float time = 0f;
		while (time < 1f) {
			time += Time.deltaTime;
			if (s_Common.testQuickBuilding) {
				time = 1f;
			}
			if (time > 1f) {
				time = 1f;
			}
			// For a completed location the build panel stays off-screen; only the arrows and mana
			// panel come in.
			if (!locationCompleted) {
				buildPanelTr.localPosition = F.AS_BezierCurve(pointA, pointB, pointC, time);
			}
			arrowPanelTr.localPosition = F.AS_BezierCurve(pointA3, pointB3, pointC3, time);
			manaPanelTr.localPosition = F.AS_BezierCurve(pointA2, pointB2, pointC2, time);
			yield return new WaitForEndOfFrame();
		}
		s_Common.inputIsBlocked = false;
		s_Tutorial.CheckForTutorial();
		// Clearing the global flag means the next time the screen opens after a level, it does not
		// count as browsing.
		s_Game.buildingMode = false;
		yield break;
	}


	public void MapButtonClick()
	{
		s_Fade.ChangeScene("Map", s_Const.fadeSlow, true);
	}


	public void PlayButtonClick()
	{
		if (s_Level.instance == null) {
			s_Fade.ChangeScene("Map", s_Const.fadeMiddle, true);
			return;
		}
		int level = s_Level.instance.level;
		// Last level index of the current location: with 10 levels per location and location 0
		// this is 9, so only levels 0 to 8 can go straight to the next level.
		int locationLastLevel = s_Player.levelsInLocation * (s_Location.instance.location + 1) - 1;
		// Moving to the next level also needs the game's thisIsLastOrPreviousLevel flag and a
		// screen not opened for browsing; every other case returns to the map.
		if (level < locationLastLevel && s_Game.instance.thisIsLastOrPreviousLevel && !buildingMode) {
			CloseForNextLevel();
		} else {
			s_Fade.ChangeScene("Map", s_Const.fadeMiddle, true);
		}
	}


	public void LeftButtonClick()
	{
		int location = s_Location.instance.location;
		if (location > 0) {
			location--;
			s_Game.buildingMode = true;
			// Scene names are built as "Location_" plus the index; building mode is set so the new
			// scene opens straight into this screen.
			s_Fade.ChangeScene("Location_" + location, s_Const.fadeMiddle, true);
		}
	}


	public void RightButtonClick()
	{
		int lastOpenedLocation = s_Player.GetLastOpenedLocation(s_Player.saveData.difficulty);
		int location = s_Location.instance.location;
		// Moving right is limited to the last location opened at the current difficulty.
		if (location < lastOpenedLocation) {
			location++;
			s_Game.buildingMode = true;
			s_Fade.ChangeScene("Location_" + location, s_Const.fadeMiddle, true);
		}
	}


	public void SaveAllBuildings()
	{
		int location = s_Location.instance.location;
		int stagesCount = stages.Length;
		for (int i = 0; i < stagesCount; i++) {
			// Saved layout is buildings[location][stage][group]; when F.LengthCompare returns
			// false, a fresh array sized to the scene replaces the stored one, dropping what it
			// held.
			if (!F.LengthCompare(s_Player.saveData.data[s_Player.saveData.difficulty].buildings[location], stagesCount)) {
				s_Player.saveData.data[s_Player.saveData.difficulty].buildings[location] = new int[stagesCount][];
			}
			int groupsCount = stages[i].groups.Length;
			for (int j = 0; j < groupsCount; j++) {
				if (!F.LengthCompare(s_Player.saveData.data[s_Player.saveData.difficulty].buildings[location][i], groupsCount)) {
					s_Player.saveData.data[s_Player.saveData.difficulty].buildings[location][i] = new int[groupsCount];
				}
				s_Player.saveData.data[s_Player.saveData.difficulty].buildings[location][i][j] = 0;
				int buttonsCount = stages[i].groups[j].buttons.Length;
				for (int k = 0; k < buttonsCount; k++) {
					// The last completed button wins, so a group whose buttons 0 and 1 are
					// completed stores 2, and a group with none stores 0.
					if (stages[i].groups[j].buttons[k] != null && stages[i].groups[j].buttons[k].completed) {
						s_Player.saveData.data[s_Player.saveData.difficulty].buildings[location][i][j] = k + 1;
					}
				}
			}
		}
	}


	public void LoadAllBuildings()
	{
		int location = s_Location.instance.location;
		int stagesCount = stages.Length;
		for (int i = 0; i < stagesCount; i++) {
			if (!F.LengthCompare(s_Player.saveData.data[s_Player.saveData.difficulty].buildings[location], stagesCount)) {
				s_Player.saveData.data[s_Player.saveData.difficulty].buildings[location] = new int[stagesCount][];
			}
			int groupsCount = stages[i].groups.Length;
			for (int j = 0; j < groupsCount; j++) {
				if (!F.LengthCompare(s_Player.saveData.data[s_Player.saveData.difficulty].buildings[location][i], groupsCount)) {
					s_Player.saveData.data[s_Player.saveData.difficulty].buildings[location][i] = new int[groupsCount];
				}
				int buttonsCount = stages[i].groups[j].buttons.Length;
				for (int k = 0; k < buttonsCount; k++) {
					if (stages[i].groups[j].buttons[k] != null) {
						// This reverses SaveAllBuildings: a stored 2 marks buttons 0 and 1 as
						// completed and the rest as not.
						stages[i].groups[j].buttons[k].completed = (s_Player.saveData.data[s_Player.saveData.difficulty].buildings[location][i][j] > k);
					}
				}
			}
			stages[i].UpdateCompleteObjects();
		}
	}


	public int GetLowestBuildingPrice()
	{
		int result = 99999;
		// GetLastUncompletedStage returns the first stage that is not completed, so only that
		// stage's groups are priced; 99999 means every stage is done.
		int lastUncompletedStage = GetLastUncompletedStage();
		if (lastUncompletedStage != -1) {
			int lowestBuildingPrice = stages[lastUncompletedStage].GetLowestBuildingPrice();
			if (lowestBuildingPrice < result) {
				result = lowestBuildingPrice;
			}
		}
		return result;
	}


	public int CheckForBuildingComplete(ref bool isCompleted)
	{
		int result = -1;
		// Counts the unbroken run of completed stages from the start: with stages 0 and 1 complete
		// and 2 not, it returns 1 and sets isCompleted false. With no stages it returns -1 and
		// leaves isCompleted true.
		isCompleted = true;
		int stagesCount = stages.Length;
		for (int i = 0; i < stagesCount; i++) {
			if (!stages[i].IsCompleted()) {
				isCompleted = false;
				break;
			}
			result = i;
		}
		return result;
	}


	public int GetLastCompletedStage()
	{
		int result = -1;
		int stagesCount = stages.Length;
		for (int i = 0; i < stagesCount; i++) {
			if (!stages[i].IsCompleted()) {
				break;
			}
			result = i;
		}
		return result;
	}


	public int GetLastUncompletedStage()
	{
		int stagesCount = stages.Length;
		for (int i = 0; i < stagesCount; i++) {
			if (!stages[i].IsCompleted()) {
				return i;
			}
		}
		return -1;
	}


	public void CheckForCompleteSeMessage()
	{
		int lastOpenedLevel = s_Player.GetLastOpenedLevel(s_Player.saveData.difficulty);
		int location = s_Location.instance.location;
		// Shown at most once per difficulty: the flag is set and the profile saved right away, and
		// it requires the CE flag, a last opened level past maxLevel_se and the location at
		// maxLocation_se.
		if (!s_Player.saveData.data[s_Player.saveData.difficulty].completeSeMessageWasShown && s_Common.CE) {
			if (lastOpenedLevel > s_Common.maxLevel_se) {
				if (location == s_Common.maxLocation_se) {
					s_Player.saveData.data[s_Player.saveData.difficulty].completeSeMessageWasShown = true;
					s_Message.Show(TMessageName.CompleteStandartEdition);
					s_SaveData.SaveCurrentProfile();
				}
			}
		}
	}
}
