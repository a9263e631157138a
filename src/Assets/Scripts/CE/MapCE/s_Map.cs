/*
 * Drives the level-selection map. On Start it reads the current difficulty's save data to fill the
 * captions, the progress percentage and each level marker's visibility, status and stars, then
 * runs one of two intro coroutines. Each frame, UpdateInput raycasts the pointer for buttons and
 * picks the nearest unlocked level within nearestMinValue. UpdateDragScroll_Input turns horizontal
 * drags into a target offset, which UpdateDragScroll_Idle eases scroll toward and clamps.
 * SetScroll then moves the parallax layers and the ambience and toggles landscape parts and their
 * levels. The isAnimation and firstTimeScrollAnim flags, set by the intro coroutines, hold off
 * input until they finish.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class s_Map : MonoBehaviour
{

	/// <summary>
	/// Assigned in Start, so it refers to the most recently started map.
	/// </summary>
	public static s_Map instance;

	/// <summary>
	/// World-space radius around a level marker inside which the pointer counts as over it;
	/// GetNearestLevelByMousePos returns null beyond it.
	/// </summary>
	public float nearestMinValue = 0.5f;

	public Vector2 mPos = new Vector2(0,0);

	/// <summary>
	/// Scroll is kept between the right limit and leftLimit, for example between -71 and 1 in CE,
	/// by UpdateDragScroll_Idle.
	/// </summary>
	private float leftLimit = 1f;
	private float rightLimit_ce = -71f;
	private float rightLimit_se = -45f;
	/// <summary>
	/// IFirstScrollAnim passes -start * v to UpdateBackground, so the background goes from 0 at
	/// curve value 0 to -71 (CE) or -47 (SE) at curve value 1.
	/// </summary>
	private float mapAnimStartPos_ce = 71f;
	private float mapAnimStartPos_se = 47f;

	/// <summary>
	/// Recomputed from the screen aspect ratio in Initialize.
	/// </summary>
	private float sidePos = 8;
	private float sideOffset = 2.4f;

	public Transform levelsTr;

	public s_Caption progressCaption;
	public s_Caption moneyCaption;
	public s_Caption manaCaption;

	public SpriteRenderer fadeRend;
	public Transform landscapeTr;
	public Transform skyTr;
	public Transform[] mistTrs;

	public Transform[] landscapeParts;
	/// <summary>
	/// Range i gives the scroll interval [B, A] in which landscapeParts[i] and its block of levels
	/// are active.
	/// </summary>
	public TLineF[] landscapeRanges;

	public s_ScrolledTexture[] mistScrolledTexs;
	public s_ScrolledTexture smokeScrolledTex;

	/// <summary>
	/// Filled by whichever intro coroutine runs, before its first yield; UpdateBackground offsets
	/// each mist layer from these.
	/// </summary>
	private Vector3[] mistStartPoses;

	public AnimationCurve showCurve;
	public AnimationCurve firstShowCurve;

	public s_Button optionsButton;
	public s_Button shopButton;
	public s_Button backsPanelButton;
	public s_Button playButton;
	public s_Button locationButton;
	public s_Button menuButton;
	public s_Button achievementsButton;

	public s_Button buttonLeft;
	public s_Button buttonRight;

	public s_mapAmbience mapAmbiences;

	public s_Options sOptions;
	public s_BacksPanel sBacksPanel;
	public s_mapCheats sMapCheats;

	public s_pathLineAnimation pathLineAnim;

	[HideInInspector]
	public s_mapLevel[] levels;

	private bool mousePressed;

	/// <summary>
	/// World pointer position the current drag is measured from. It is reset when scroll hits a
	/// limit, so further dragging counts from there.
	/// </summary>
	private Vector3 dragSavedCoords;

	/// <summary>
	/// Current horizontal map offset. It is restored from, and written back to, the current
	/// difficulty's save data.
	/// </summary>
	[SerializeField]
	private float scroll;
	/// <summary>
	/// The drag target is previousScroll + scrollDelta: scroll at drag start plus the pointer's
	/// world-x travel since then.
	/// </summary>
	private float previousScroll;
	private float scrollSpeed;
	private float scrollDelta;

	private Vector3 lsStartPos;
	private Vector3 skyStartPos;

	/// <summary>
	/// True while IFirstScrollAnim runs; both input handling and drag scrolling are skipped until
	/// it ends.
	/// </summary>
	private bool firstTimeScrollAnim;

	public float Scroll {
		get { return this.scroll; }
	}

	[HideInInspector]
	public bool updateInput = true;

	private bool isAnimation;

	/// <summary>
	/// Hash of the s_Button hit by the latest Fire1 press, or 0 if that press missed every button.
	/// A nonzero value stops drag scrolling and lets an arrow button act only if it was the one
	/// pressed.
	/// </summary>
	private int mapLastButtonHash;

	/// <summary>
	/// A release counts as a level click only if it lands on this same level and scroll has not
	/// moved more than 0.1 from clickScrollSave since the press.
	/// </summary>
	private s_mapLevel prevClicked;

	private float clickScrollSave;

	/// <summary>
	/// Set by any Fire1 press; it stops IShowAnimation from driving scroll, so the user takes over
	/// at once.
	/// </summary>
	private bool blockStartScrollAnim;

	void Initialize()
	{
		// The aspect ratio a = height / width picks sidePos. At 1920x1080 (a = 0.5625), dl =
		// 0.0125 and sideOffset = 0.03. At 4:3 (a = 0.75), sideOffset = 2.28 and sidePos = 5.72.
		// Above 0.76 the reduction is a flat 2.4, and below 0.56 it is none.
		int scW = Screen.width;
		int scH = Screen.height;
		float a = (float)scH / (float)scW;
		float dl = (0.56f - a) * (-5f);
		sideOffset = dl * 2.4f;
		float cs = sidePos;
		if (a >= 0.56f && a <= 0.76f) {
			sidePos = cs - sideOffset;
		} else if (a > 0.76f) {
			sidePos = cs - 2.4f;
		} else {
			sidePos = cs;
			sideOffset = 0f;
		}
		// assigning button data
		optionsButton.AssignTextData (s_TextData.map_buttonOptions);
		shopButton.AssignTextData (s_TextData.map_buttonShop);
		backsPanelButton.AssignTextData (s_TextData.map_buttonBacksPanel);
		playButton.AssignTextData (s_TextData.map_buttonPlay);
		locationButton.AssignTextData (s_TextData.map_buttonLocation);
		menuButton.AssignTextData (s_TextData.map_buttonMenu);
		achievementsButton.AssignTextData (s_TextData.map_buttonAchievements);
		// money
		moneyCaption.text = s_Player.saveData.data[s_Player.saveData.difficulty].money.ToString();
		manaCaption.text = s_Player.saveData.data[s_Player.saveData.difficulty].mana.ToString();
		// progress
		int lastOpenedLevel = s_Player.GetLastOpenedLevel(s_Player.saveData.difficulty);
		// levels
		levels = levelsTr.gameObject.GetComponentsInChildren<s_mapLevel>();
		int count = levels.Length;
		if (count > 0) {
			int i_count = s_Player.levelsCount_se;
			if (s_Common.CE) {
				i_count = s_Player.levelsCount_ce;
			}
			// The final level with a stored value of 0 or less shows 99%. Otherwise progress is
			// lastOpenedLevel out of the marker count; for example, 12 of 48 markers gives 25%.
			if (lastOpenedLevel == i_count - 1 && 
				s_Player.saveData.data[s_Player.saveData.difficulty].levels[lastOpenedLevel] <= 0) {
				SetProgress (99);
			} else {
				SetProgress (100f*(((float)lastOpenedLevel) / ((float)count)));
			}
		}
		for (int i = 0; i < count; i++) {
			// The player figure sits only on the last opened level, and only while this difficulty
			// is not completed.
			levels [i].playerObj.SetActive((i == lastOpenedLevel) && (!s_Player.saveData.completedDifficulties[s_Player.saveData.difficulty]));
			levels[i].level = i;
			levels [i].tr = levels [i].transform;
			// Levels past the last opened one are hidden and marked NotAvaliable.
			levels[i].gameObject.SetActive(i <= lastOpenedLevel);
			// set level status
			if (i > lastOpenedLevel) {
				levels [i].Status = TMapLevelStatus.NotAvaliable;
			} else {
				// Stars are the stored value minus one, floored at 0: a stored 3 gives 2 stars,
				// and a stored 0 gives 0.
				int numStars = s_Player.saveData.data[s_Player.saveData.difficulty].levels[i]-1;
				bool levelCompleted = s_Player.saveData.data[s_Player.saveData.difficulty].completed[i];
				if (numStars < 0) {
					numStars = 0;
				}
				levels[i].Stars = numStars;
				// The last opened level is playable unless the difficulty is completed. Earlier
				// levels, or all of them once it is completed, become Completed or Solved by their
				// completed flag.
				if ((i == lastOpenedLevel) && (!s_Player.saveData.completedDifficulties[s_Player.saveData.difficulty])) {
					levels[i].Status = TMapLevelStatus.Avaliable;
				} else {
					if ((i < lastOpenedLevel) || (s_Player.saveData.completedDifficulties[s_Player.saveData.difficulty])) {
						if (levelCompleted) {
							levels[i].Status = TMapLevelStatus.Completed;
						} else {
							levels[i].Status = TMapLevelStatus.Solved;
						}
					}
				}
			}
			// level and tr are assigned before Initialize; GetNearestLevelByMousePos reads tr.
			levels[i].Initialize();
		}
		int lastOpenedLevelForShop = s_Player.GetLastOpenedLevel(s_Player.saveData.difficulty);
		// The shop stays disabled until a level past index 0 is unlocked.
		shopButton.Disabled = lastOpenedLevelForShop <= 0;
		// pathline animation
		pathLineAnim.Initialize();
	}

	void SetProgress(float iProgress)
	{
		// Rounds to the nearest integer, so 33.3 shows as "33%".
		int prg = Mathf.RoundToInt (iProgress);
		progressCaption.text = string.Format("{0}%", prg);
	}

	// Use this for initialization
	void Start ()
	{
		// Initialize must run before ShowAnimation, since IShowAnimation reads the levels array it
		// builds.
		instance = this;
		Initialize();
		ShowAnimation();
	}
	
	// Update is called once per frame
	void Update ()
	{
		UpdateInput ();
		// Drag scrolling pauses during blocked input, the first-visit intro and tutorials;
		// UpdateInput does its own checks.
		if (!s_Common.inputIsBlocked && !firstTimeScrollAnim && !s_Common.isTutorialNow) {
			UpdateDragScroll_Input();
		}
		ScaleBackArrowButtons ();
	}

	public void PlayButtonClick()
	{
		// Does nothing past the max level. A level whose location is above 0 needs the previous
		// location completed, otherwise a message is shown. On success it sets the load request,
		// fades out ambience, saves scroll and level, and loads the "Location_" scene.
		int lvl = s_Player.GetLastOpenedLevel(s_Player.saveData.difficulty);
		int mxLevel = s_Common.maxLevel_se;
		if (s_Common.CE) {
			mxLevel = s_Common.maxLevel_ce;
		}
		if (lvl > mxLevel) {
			return;
		}
		int location = levels [lvl].location;
		if (location > 0) {
			if (!s_Player.saveData.data [s_Player.saveData.difficulty].locationsCompleted [location - 1]) {
				s_Message.Show (TMessageName.BuildAllBefore);
				return;
			}
		}
		s_Game.loadLevel = lvl;
		s_Game.loadLocation = location;
		s_Game.doLoad = true;
		mapAmbiences.fadeType = TFadeAudioType.FadeOut;
		s_Player.saveData.data [s_Player.saveData.difficulty].scroll = scroll;
		s_Player.saveData.data [s_Player.saveData.difficulty].lastLevel = lvl;
		s_SaveData.SaveCurrentProfile ();
		s_Fade.ChangeScene ("Location_" + location, s_Const.fadeMiddle, true);
	}

	public void BuildingScreenButtonClick()
	{
		// Opens building mode for the current level's location, or for the previous one while that
		// is not completed; location 0 stays 0. Scroll is saved so the map reopens in the same
		// place.
		int lvl = s_Player.GetLastOpenedLevel(s_Player.saveData.difficulty);
		int location = levels[lvl].location;
		if (location > 0) {
			if (!s_Player.saveData.data [s_Player.saveData.difficulty].locationsCompleted [location - 1]) {
				location--;
			}
		}
		if (location >= 0) {
			s_Game.buildingMode = true;
			s_Fade.ChangeScene ("Location_" + location, s_Const.fadeMiddle, true);
			s_Player.saveData.data[s_Player.saveData.difficulty].scroll = scroll;
			s_SaveData.SaveCurrentProfile ();
		}
	}

	/// <summary>
	/// Also reached through the Cancel button in UpdateInput. Scroll is saved before leaving.
	/// </summary>
	public void MenuButtonClick()
	{
		s_Fade.ChangeScene ("MainMenu", s_Const.fadeSlow, true);
		s_Player.saveData.data[s_Player.saveData.difficulty].scroll = scroll;
		s_SaveData.SaveCurrentProfile ();
	}

	public void OptionsButtonClick()
	{
		sOptions.Open();
	}

	public void ShopButtonClick()
	{
		s_Shop.instance.Open (0);
	}

	public void BacksPanelButtonClick()
	{
	}

	public void RecreateProfileButtonClick()
	{
		// Reloading the Map scene makes Initialize read the fresh profile.
		s_SaveData.CreateNewProfile("Player");
		s_Fade.ChangeScene ("Map", s_Const.fadeMiddle, true);
	}

	public void MusicButtonClick(s_Button sBtn)
	{
		// Toggles music between 0 and 0.9; any value at or below 0 counts as muted.
		if (s_SaveData.music <= 0.0f) {
			s_SaveData.music = 0.9f;
			s_Audio.instance.UpdateVolume ();
		} else {
			s_SaveData.music = 0.0f;
			s_Audio.instance.UpdateVolume ();
		}
	}

	void UpdateInput()
	{
		// Set before the early returns, so a press during the intro still stops its auto-scroll.
		if (Input.GetButtonDown("Fire1")) {
			blockStartScrollAnim = true;
		}
		if (!updateInput) {
			return;
		}
		if (s_Common.inputIsBlocked) {
			return;
		}
		if (firstTimeScrollAnim) {
			return;
		}
		if (isAnimation) {
			return;
		}
		// cheats
		if (s_Common.cheats) {
			if (Input.GetKeyDown(KeyCode.F1)) {
				sMapCheats.Visible = true;
			}
		}
		// Each hit tagged Button gets hover and light-up, and a press records its hash. For a
		// button not in pressed mode, a true result from UpdateButtonTr ends this frame's input,
		// which skips the level hover and the Cancel check.
		bool buttonPressed = false;
		mPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		RaycastHit2D[] hits = Physics2D.RaycastAll(mPos, Vector2.zero);
		foreach(RaycastHit2D hit in hits){
			Transform t = hit.transform;
			if(t != null){
				if(t.CompareTag("Button")){
					s_Button sBtn = t.GetComponent<s_Button>();
					if(sBtn!=null){
						sBtn.OnOver ();
						sBtn.LightUp ();
						if (Input.GetButtonDown ("Fire1")) {
							buttonPressed = true;
							mapLastButtonHash = sBtn.GetHashCode ();
						}
						if(!sBtn.onPressedMode){
							if (s_Button.UpdateButtonTr (t, gameObject) == true) {
								return;
							}
						}
					}
				}
			}
		}
		// Every other unlocked level is faded while one is hovered.
		s_mapLevel sNearestObj = GetNearestLevelByMousePos(Camera.main.ScreenToWorldPoint(Input.mousePosition));
		if (sNearestObj != null) {
			FadeOutLevels (sNearestObj.level);
			sNearestObj.OnOver ();
			// level click timing
			if (Input.GetButtonDown ("Fire1")) {
				prevClicked = sNearestObj;
				clickScrollSave = scroll;
			}
			if (Input.GetButtonUp ("Fire1")) {
				if (prevClicked != null) {
					if (sNearestObj.level == prevClicked.level) {
						// tutorial check
						if (s_Tutorial.CheckForTutorialAction (TTutorialAction.MapClick, sNearestObj)) {
							sNearestObj.OnClick ();
							return;
						}
					}
				}
			}
		} else {
			// With no level near, every unlocked level fades (-1 excludes none) and any pending
			// click is dropped.
			FadeOutLevels (-1);
			prevClicked = null;
		}
		// A press that missed all buttons clears the hash, which lets UpdateDragScroll_Input start
		// a drag.
		if (Input.GetButtonDown("Fire1")) {
			if (!buttonPressed) {
				mapLastButtonHash = 0;
			}
		}
		if (Input.GetButtonDown ("Fire1")) {
			s_Tutorial.CheckForTutorialAction(TTutorialAction.Click);
		}
		if (Input.GetButtonDown("Cancel")) {
			MenuButtonClick ();
		}
	}

	/// <summary>
	/// Acts only while the left mouse button is held, for the button pressed first, and when the
	/// tutorial allows it or the button ignores the tutorial. Each call adds 0.1 to scroll and
	/// re-applies easing and clamping. The button shrinks to 0.93, and ScaleBackArrowButtons
	/// regrows it.
	/// </summary>
	public void LeftButtonOver(s_Button iBtn)
	{
		if (Input.GetMouseButton (0)) {
			if (mapLastButtonHash == iBtn.GetHashCode()) {
				if (s_Tutorial.CheckForTutorialAction (TTutorialAction.ButtonClick, iBtn) || iBtn.ignoreTutorial) {
					scroll += 0.1f;
					UpdateDragScroll_Idle ();
					float scl = 0.93f;
					iBtn.transform.localScale = new Vector3 (scl, scl, 1f);
				}
			}
		}
	}

	/// <summary>
	/// Mirror of LeftButtonOver, lowering scroll by 0.1 per call.
	/// </summary>
	public void RightButtonOver(s_Button iBtn)
	{
		if (Input.GetMouseButton (0)) {
			if (mapLastButtonHash == iBtn.GetHashCode()) {
				if (s_Tutorial.CheckForTutorialAction (TTutorialAction.ButtonClick, iBtn) || iBtn.ignoreTutorial) {
					scroll -= 0.1f;
					UpdateDragScroll_Idle ();
					float scl = 0.93f;
					iBtn.transform.localScale = new Vector3 (scl, scl, 1f);
				}
			}
		}
	}

	/// <summary>
	/// Grows each arrow button linearly by one unit per second up to 1, so a press at 0.93 recovers
	/// in about 0.07 s.
	/// </summary>
	void ScaleBackArrowButtons()
	{
		// left
		float oldScale = buttonLeft.transform.localScale.x;
		if (oldScale < 1) {
			oldScale += Time.deltaTime;
			if (oldScale > 1) {
				oldScale = 1;
			}
			buttonLeft.transform.localScale = new Vector3 (oldScale, oldScale, 1f);
		}
		// right
		oldScale = buttonRight.transform.localScale.x;
		if (oldScale < 1) {
			oldScale += Time.deltaTime;
			if (oldScale > 1) {
				oldScale = 1;
			}
			buttonRight.transform.localScale = new Vector3 (oldScale, oldScale, 1f);
		}
	}

	void UpdateDragScroll_Input()
	{
		// A drag starts only when the press missed every button. Otherwise the baseline follows
		// scroll with zero delta, so the easing target is scroll itself.
		if (mapLastButtonHash == 0) {
			// start
			if (Input.GetButtonDown("Fire1")) {
				scrollSpeed = 0.2f;
				previousScroll = scroll;
				dragSavedCoords = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				mousePressed = true;
			}
			if (Input.GetButtonUp("Fire1")) {
				mousePressed = false;
			}
			// update scroll position
			if (Input.GetMouseButton(0)) {
				Vector3 v = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				// Once scroll drifts more than 0.1 from its value at the press, the pending level
				// click is cancelled.
				if (Mathf.Abs (clickScrollSave - scroll) > 0.1f) {
					prevClicked = null;
				}
				// Pointer travel in world x since the press; dragging 2 units right raises the
				// target by 2.
				scrollDelta = v.x-dragSavedCoords.x;
			}
		} else {
			previousScroll = scroll;
			scrollDelta = 0;
		}
		UpdateDragScroll_Idle ();
	}

	void UpdateDragScroll_Idle()
	{
		// update scroll position
		if (!mousePressed) {
			// Each call moves scroll 10% of the remaining distance toward the target. From 0
			// toward -5, it steps by 0.5, then 0.45, and so on.
			scrollSpeed = Mathf.Abs(scroll - (previousScroll + scrollDelta)) * 0.1f;
			if (scrollSpeed < 0) {
				scrollSpeed = 0;
			}
			scroll = Mathf.MoveTowards (scroll, previousScroll + scrollDelta, scrollSpeed);
		} else {
			scrollSpeed = Mathf.Abs(scroll - (previousScroll + scrollDelta)) * 0.1f;
			if (scrollSpeed < 0) {
				scrollSpeed = 0;
			}
			scroll = Mathf.MoveTowards (scroll, previousScroll + scrollDelta, scrollSpeed);
		}
		float tRightLimit = rightLimit_se;
		if (s_Common.CE) {
			tRightLimit = rightLimit_ce;
		}
		// On passing a limit, scroll is pinned and previousScroll keeps the overshoot.
		// Re-anchoring dragSavedCoords means further dragging is measured from the pointer's
		// current spot.
		if (scroll > leftLimit) {
			previousScroll = scroll;
			scroll = leftLimit;
			dragSavedCoords = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		} else {
			if (scroll < tRightLimit) {
				previousScroll = scroll;
				scroll = tRightLimit;
				dragSavedCoords = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			}
		}
		SetScroll (scroll);
	}

	void SetScroll(float iScroll)
	{
		UpdateBackground (iScroll);
		UpdateVisibleParts (iScroll);
	}

	/// <summary>
	/// Parallax: the landscape moves 1:1 and the sky at 0.05. Mist layer i moves at 0.05 + 0.05i
	/// (0.05, 0.10, 0.15...). Mist textures shift by -0.125 per unit and smoke by -0.05, and the
	/// ambience receives the same offset.
	/// </summary>
	void UpdateBackground(float iScroll)
	{
		// update layers pos
		landscapeTr.localPosition = new Vector3 (lsStartPos.x + iScroll, landscapeTr.localPosition.y, landscapeTr.localPosition.z);
		skyTr.localPosition = new Vector3 (skyStartPos.x + iScroll * 0.05f, skyTr.localPosition.y, skyTr.localPosition.z);
		int count = mistTrs.Length;
		for (int i = 0; i < count; i++) {
			if (mistTrs [i] != null) {
				mistTrs [i].localPosition = new Vector3 (mistStartPoses[i].x + iScroll * (0.05f + 0.05f * i), mistTrs [i].localPosition.y, mistTrs [i].localPosition.z);
			}
		}
		count = mistScrolledTexs.Length;
		// update texture pos
		for (int i = 0; i < count; i++) {
			mistScrolledTexs[i].offSetX = -iScroll * 0.125f;
		}
		smokeScrolledTex.offSetX = -iScroll * 0.05f;
		mapAmbiences.UpdateAtPos (iScroll);
	}

	void UpdateVisibleParts(float iScroll)
	{
		// Only pairs present in both arrays are checked.
		int count = landscapeRanges.Length;
		if (landscapeParts.Length < count) {
			count = landscapeParts.Length;
		}
		for (int i = 0; i < count; i++) {
			bool ineed = (iScroll <= landscapeRanges [i].A) && (iScroll >= landscapeRanges [i].B);
			// Work happens only when a part's visibility changes.
			if (ineed != landscapeParts [i].gameObject.activeSelf) {
				int lastLevel = s_Player.GetLastOpenedLevel(s_Player.saveData.difficulty);
				landscapeParts [i].gameObject.SetActive (ineed);
				// Part i owns levels i*levelsInLocation up to, but not including,
				// (i+1)*levelsInLocation; with 12 per location, part 2 covers 24–35. The block is
				// skipped if levels is shorter than its end.
				int i1 = i * s_Player.levelsInLocation;
				int i2 = (i+1) * s_Player.levelsInLocation;
				if (levels.Length >= i2) {
					for (int kk = i1; kk < i2; kk++) {
						if (levels [kk].gameObject.activeSelf != ineed) {
							// Levels past the last opened one stay hidden even when their part is
							// shown.
							levels [kk].gameObject.SetActive (ineed && (!(kk > lastLevel)));
						}
					}
				}
			}
		}
	}

	private void FadeOutLevels(int excluded)
	{
		int lastLevel = s_Player.GetLastOpenedLevel(s_Player.saveData.difficulty);
		for (int i = 0; i <= lastLevel; i++) {
			if (i != excluded) {
				levels [i].FadeOut ();
			}
		}
	}

	private s_mapLevel GetNearestLevelByMousePos(Vector2 v)
	{
		s_mapLevel res = null;
		int lastLevel = s_Player.GetLastOpenedLevel (s_Player.saveData.difficulty);
		// Start value, so a level farther than 777 units is never chosen. On ties, the earlier
		// index wins.
		float minValue = 777f;
		for (int i = 0; i <= lastLevel; i++) {
			float m = Vector2.Distance(v, levels[i].tr.position);
			if (m < minValue) {
				minValue = m;
				// The closest unlocked level is returned only if it is nearer than
				// nearestMinValue.
				if (minValue < nearestMinValue) {
					res = levels [i];
				}
			}
		}
		return res;
	}

	void ShowAnimation()
	{
		Color col = fadeRend.color;
		// The fade sprite starts fully transparent and active; each coroutine animates its alpha
		// and hides it at the end.
		fadeRend.color = new Color (col.r, col.g, col.b, 0f);
		fadeRend.gameObject.SetActive (true);
		int lastLevel = s_Player.GetLastOpenedLevel (s_Player.saveData.difficulty);
		if (s_Common.startMapAnimation) {
			// The first-visit intro runs only when startMapAnimation is set and no level past
			// index 0 is unlocked.
			if (lastLevel <= 0) {
				// first time scroll anim
				StartCoroutine (IFirstScrollAnim ());
				firstTimeScrollAnim = true;
				return;
			}
		}
		StartCoroutine (IShowAnimation ());

	}

	/// <summary>
	/// Plays the opening animation, lasting 2 seconds because t grows at 0.5 per second. Each step,
	/// showCurve's value v sets the fade alpha and drops the landscape and mist layers while
	/// raising the sky. Scroll is Lerp(saved, target, 1 - v), so it is the saved scroll where the
	/// curve is 1 and the target where it is 0. A Fire1 press stops this scroll drive.
	/// </summary>
	IEnumerator IShowAnimation()
	{
		isAnimation = true;
		// scroll to last opened location
		bool doScroll = false;
		float newScroll = 0f;
		int lastLevel = s_Player.saveData.data[s_Player.saveData.difficulty].lastLevel;
		float prevScroll = s_Player.saveData.data[s_Player.saveData.difficulty].scroll;
		float tRightLimit = rightLimit_se;
		if (s_Common.CE) {
			tRightLimit = rightLimit_ce;
		}
		int count = levels.Length;
		if (lastLevel > count) {
			lastLevel = count - 1;
		}
		if (levels[lastLevel] != null) {
			// The target centres the saved last level: a marker at x 30 gives -30. It is clamped
			// to [right limit, 0], so a marker at x -2 gives 0.
			newScroll = -levels[lastLevel].tr.localPosition.x;
			if (newScroll > 0) {
				newScroll = 0;
			} else {
				if (newScroll < tRightLimit) {
					newScroll = tRightLimit;
				}
			}
			doScroll = true;
		}
		float speed = 500f / 1000f;
		s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_map_open);
		Color col = fadeRend.color;
		// Start positions are taken before anything moves, so every layer is offset from where it
		// was placed.
		lsStartPos = landscapeTr.localPosition;
		skyStartPos = skyTr.localPosition;
		int mistCount = mistTrs.Length;
		mistStartPoses = new Vector3[mistCount];
		for (int i = 0; i < mistCount; i++) {
			mistStartPoses [i] = mistTrs [i].localPosition;
		}
		float s = s_Player.saveData.data[s_Player.saveData.difficulty].scroll;
		// Restoring the saved scroll before the loop makes the map appear where it was left.
		scroll = s;
		previousScroll = s;
		SetScroll (scroll);
		float t = 0;
		while (t < 1f) {
			t += Time.deltaTime * speed;
			if (t > 1f) {
				t = 1f;
			}
			float v = showCurve.Evaluate(t);
			fadeRend.color = new Color (col.r, col.g, col.b, v);
			landscapeTr.localPosition = lsStartPos + new Vector3(0,-v,0);
			skyTr.localPosition = skyStartPos + new Vector3(0,(1f-v)*0.6f,0);
			for (int i = 0; i < mistCount; i++) {
				mistTrs [i].localPosition = mistStartPoses [i] + new Vector3(0,-v*1.35f,0);
			}
			if (doScroll) {
				if (!blockStartScrollAnim) {
					float m = Mathf.Lerp (prevScroll, newScroll, 1f - v);
					scroll = m;
					previousScroll = m;
					SetScroll (m);
				}
			}
			yield return new WaitForEndOfFrame ();
		}
		fadeRend.gameObject.SetActive (false);
		isAnimation = false;
	}

	/// <summary>
	/// The long first-visit pan, about 13.3 s since t grows at 0.075 per second. The fade alpha is
	/// 1 - 5t, reaching 0 at t = 0.2, about 2.7 s in. Only the background layers and ambience move,
	/// through UpdateBackground. At the end, input is released and the tutorial is checked.
	/// </summary>
	IEnumerator IFirstScrollAnim()
	{
		s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_map_open);
		float speed = 75f / 1000f;
		Color col = fadeRend.color;
		lsStartPos = landscapeTr.localPosition;
		skyStartPos = skyTr.localPosition;
		int mistCount = mistTrs.Length;
		mistStartPoses = new Vector3[mistCount];
		for (int i = 0; i < mistCount; i++) {
			mistStartPoses [i] = mistTrs [i].localPosition;
		}
		float t = 0;
		while (t < 1f) {
			t += Time.deltaTime * speed;
			if (t > 1f) {
				t = 1f;
			}
			float v = firstShowCurve.Evaluate(t);
			fadeRend.color = new Color (col.r, col.g, col.b, 1f-t*5f);
			landscapeTr.localPosition = lsStartPos + new Vector3(0,-v,0);
			skyTr.localPosition = skyStartPos + new Vector3(0,(1f-v)*0.6f,0);
			for (int i = 0; i < mistCount; i++) {
				mistTrs [i].localPosition = mistStartPoses [i] + new Vector3(0,-v*1.35f,0);
			}
			if (s_Common.CE) {
				UpdateBackground (-mapAnimStartPos_ce + mapAnimStartPos_ce * (1f-v));
			} else {
				UpdateBackground (-mapAnimStartPos_se + mapAnimStartPos_se * (1f-v));
			}
			yield return new WaitForEndOfFrame ();
		}
		fadeRend.gameObject.SetActive (false);
		firstTimeScrollAnim = false;
		s_Tutorial.CheckForTutorial ();
	}

}
