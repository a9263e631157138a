/*
 * Runs step-by-step tutorials. CheckForTutorial picks a tutorial prefab from the current level or
 * the Map scene and the save data, clones it and opens it. Initialize makes the clone the static
 * instance, collects its child s_TutorialObject stages in hierarchy order and gives each one its
 * text. Gameplay code reports events through the static CheckForTutorialAction overloads. These
 * pass the event to the current stage's CheckAction, which may call Continue to open the next
 * stage or Finish. The static instance, its stage index and s_Common.isTutorialNow are the state
 * shared between these steps.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using UnityEngine.SceneManagement;

/// <summary>
/// Values are matched in Initialize to pick text sets, and only some of them have a case there.
/// Building sits between Level_11 and Level_12, so from Level_12 onward an entry's numeric value is
/// one more than its level number.
/// </summary>
public enum TTutorialName { None, Map, Level_0, Level_1, Level_2, Level_3, Level_4, Level_5, Level_6, Level_7, Level_8, Level_9, Level_10, Level_11, Building, Level_12, Level_13, Level_14, Level_15, Level_16, Level_17, Level_18, Level_19, Level_20, Level_21, Level_22, Level_23, Level_24, Level_25, Level_26, Level_27, Level_28, Level_29, Level_30, Level_31, Level_32, Level_33, Level_34, Level_35, Level_36, Level_37, Level_38, Level_39, Level_40, Level_41, Level_42, Level_43, Level_44, Level_45, Level_46, Level_47, Level_48, Level_49, Level_50, Level_51, Level_52, Level_53, Level_54, Level_55, Level_56, Level_57, Level_58, Level_59, Level_60, Level_61, Level_62, Level_63, Level_64, Level_65, Level_66, Level_67, Level_68, Level_69, Level_70, Level_71, Level_72, Level_73, Level_74, Level_75, Level_76, Level_77, Level_78, Level_79, Level_80, Level_81, Level_82, Level_83, Level_84, Level_85, Level_86, Level_87, Level_88, Level_89, Level_90, Level_91, Level_92, Level_93, Level_94, Level_95, Level_96, Level_97, Level_98, Level_99, Level_100, Level_101, Level_102, Level_103, Level_104, Level_105, Level_106, Level_107, Level_108, Level_109, Level_110, Level_111, Level_112, Level_113, Level_114, Level_115, Level_116, Level_117, Level_118, Level_119, Level_120, Level_121, Level_122, Level_123, Level_124, Level_125 };
/// <summary>
/// CheckAction has explicit handling for only some of these. An action that matches the stage but
/// has no case still returns true, without advancing the stage.
/// </summary>
public enum TTutorialAction { None, Click, ButtonClick, CardClick, WildCardClick, WildCardSwapClick, BuyUpgrade, MapOpen, MapClick, DeckClick, WaitForMatchCard, WaitForTurnDeckCard, WaitForManaCollect, WaitForShopOpen, WaitForShopClose, WaitForChainLightningAttack, WaitForWildCardMatched, WaitForWildCardOpened, WaitForCardUnlock, WaitForSpiderMatched, WaitForSpiderIntro, SpiderClick, RootsClick, MistClick, WaitForRootIntro, WaitForRootAnimFinished, WaitForSplinterAnimFinished, WaitForUnMist, WaitForBuildingIntro, ClickToBuildingPanel, ClickToCity, WaitForBuildingUpgradePressed, ClickBuildingUpgradeButton, WaitForPortalAnimFinished, WaitForPortalIntro };

public class s_Tutorial : MonoBehaviour 
{
    /// <summary>
    /// Set in Initialize to the tutorial being opened. Every static helper below reads the current
    /// stage through it.
    /// </summary>
    public static s_Tutorial instance = null;

    public TTutorialName tutorialName;
    public s_TutorialObject[] sTutObjs;
    public s_Button skipButton;
    
    /// <summary>
    /// True while a stage's IOpen fade-in runs. It is cleared when that coroutine ends or when the
    /// stage's Close is called.
    /// </summary>
    [HideInInspector] public bool isAnimating;

    /// <summary>
    /// Index into sTutObjs of the stage now shown. It is -1 before Open and after Finish.
    /// </summary>
    public int stage = -1;

    private bool initialized = false;
    /// <summary>
    /// Number of stage objects. It is refreshed from sTutObjs.Length by CloseAllTutObjs and
    /// AssignTutObjs, and Continue uses it as the end bound.
    /// </summary>
    private int count = 0;
	
    /// <summary>
    /// Opens nothing unless tutorials are enabled, the save's tutorial flag is set and the common
    /// prefabs exist. In a game scene the choice depends on the level number, and levels without a
    /// case show nothing. Outside a game, only the scene named Map is checked.
    /// </summary>
    public static void CheckForTutorial()
    {
        if (!s_Common.showTutorials) return;

        s_CommonPrefabs cPrefs = s_Common.instance.sCommonPrefabs;
        Scene scn = SceneManager.GetActiveScene();
        string scnName = scn.name;

        if (s_Player.saveData.tutorial && cPrefs != null)
        {
            int level = 0;
            s_Game game = s_Game.instance;
            if (game != null)
            {
                level = game.sLevel.level;

                switch (level)
                {
                case 0:
                    // Level 0 serves two tutorials. While the building screen is inactive the
                    // level tutorial can open. While it is active and buildingMode is off, the
                    // building tutorial opens if building 0 has no upgrades made.
                    if(!s_BuildingScreen.instance.obj.activeSelf)
                    {
                        // Opens only when the save's levels entry for level 0 at the current
                        // difficulty is zero or less, and ThisCardWasMatched returns false for
                        // this level with arguments 3 and 2.
                        if (
                            s_Player.saveData.data[s_Player.saveData.difficulty].levels[0] <= 0
                            &&
                        !s_Player.ThisCardWasMatched(s_Level.instance.level, 3, 2)
                        )
                        {
                            OpenTutorialPrefab(cPrefs.tutorials.level_0);
                        }
                    }
                    else
                    {
                        if (!s_Game.buildingMode)
                        {
                            int buildLevel = s_Player.ThisBuildingUpgradesWereMade(0);
                            if (level == 0 && buildLevel <= 0)
                            {
                                OpenTutorialPrefab(cPrefs.tutorials.building);
                            }
                        }
                    }
                    break;
                case 1:
                    // Upgrade index 6 is the same upgrade whose buy button Initialize wires into
                    // stage 4 of the Level_1 tutorial, so this tutorial is offered only while that
                    // upgrade is still at zero.
                    if (s_Player.saveData.data[s_Player.saveData.difficulty].levels[1] <= 0
                        && s_Player.saveData.data[s_Player.saveData.difficulty].upgrades[6] <= 0
                        )
                    {
                        OpenTutorialPrefab(cPrefs.tutorials.level_1);
                    }
                    break;			
                case 2:
                    // Each remaining case follows one pattern: the tutorial opens only while the
                    // save's levels entry for that level at the current difficulty is zero or
                    // less.
                    if (s_Player.saveData.data[s_Player.saveData.difficulty].levels[2] <= 0)
                    {
                        OpenTutorialPrefab(cPrefs.tutorials.level_2);
                    }
                    break;
                case 3:
                    if (s_Player.saveData.data[s_Player.saveData.difficulty].levels[3] <= 0)
                    {
                        OpenTutorialPrefab(cPrefs.tutorials.level_3);
                    }
                    break;
                case 5:
                    if (s_Player.saveData.data[s_Player.saveData.difficulty].levels[5] <= 0)
                    {
                        OpenTutorialPrefab(cPrefs.tutorials.level_5);
                    }
                    break;
                case 6:
                    if (s_Player.saveData.data[s_Player.saveData.difficulty].levels[6] <= 0)
                    {
                        OpenTutorialPrefab(cPrefs.tutorials.level_6);
                    }
                    break;
                case 8:
                    if (s_Player.saveData.data[s_Player.saveData.difficulty].levels[8] <= 0)
                    {
                        OpenTutorialPrefab(cPrefs.tutorials.level_8);
                    }
                    break;
                case 11:
                    if (s_Player.saveData.data[s_Player.saveData.difficulty].levels[11] <= 0)
                    {
                        OpenTutorialPrefab(cPrefs.tutorials.level_11);
                    }
                    break;
                case 14:
                    if (s_Player.saveData.data[s_Player.saveData.difficulty].levels[14] <= 0)
                    {
                        OpenTutorialPrefab(cPrefs.tutorials.level_14);
                    }
                    break;
                case 23:
                    if (s_Player.saveData.data[s_Player.saveData.difficulty].levels[23] <= 0)
                    {
                        OpenTutorialPrefab(cPrefs.tutorials.level_23);
                    }
                    break;
                case 40:
                    if (s_Player.saveData.data[s_Player.saveData.difficulty].levels[40] <= 0)
                    {
                        OpenTutorialPrefab(cPrefs.tutorials.level_40);
                    }
                    break;
                case 80:
                    if (s_Player.saveData.data[s_Player.saveData.difficulty].levels[80] <= 0)
                    {
                        OpenTutorialPrefab(cPrefs.tutorials.level_80);
                    }
                    break;
                case 81:
                    if (s_Player.saveData.data[s_Player.saveData.difficulty].levels[81] <= 0)
                    {
                        OpenTutorialPrefab(cPrefs.tutorials.level_81);
                    }
                    break;
                case 120:
                    if (s_Player.saveData.data[s_Player.saveData.difficulty].levels[120] <= 0)
                    {
                        OpenTutorialPrefab(cPrefs.tutorials.level_120);
                    }
                    break;
                case 122:
                    if (s_Player.saveData.data[s_Player.saveData.difficulty].levels[122] <= 0)
                    {
                        OpenTutorialPrefab(cPrefs.tutorials.level_122);
                    }
                    break;
                }

            }
            else if (scnName == "Map")
            {
                // On the map, the first tutorial opens while the last opened level at the current
                // difficulty is zero or less.
                int lastOpenedLevel = s_Player.GetLastOpenedLevel(s_Player.saveData.difficulty);
                if (lastOpenedLevel <= 0)
                {
                    OpenTutorialPrefab(cPrefs.tutorials.map_0);
                }
            }
        }
    }

    /// <summary>
    /// Opens a clone of the given prefab at the origin rather than the prefab itself. The clone's
    /// Initialize then becomes the static instance.
    /// </summary>
    public static void OpenTutorialPrefab(s_Tutorial iObject)
    {
        GameObject tutObj = Instantiate(iObject.gameObject, new Vector3(0f, 0f, 0f), Quaternion.identity);
        s_Tutorial tut = tutObj.GetComponent<s_Tutorial>();
        tut.Open();
    }

    /// <summary>
    /// Only queries: it reports whether a tutorial is running and the current stage expects
    /// iAction. It never advances a stage and ignores which button or card is involved.
    /// </summary>
    public static bool CompareTutorialAction(TTutorialAction iAction)
    {
        bool result = false;

        if (s_Common.isTutorialNow && instance != null && instance.stage < instance.sTutObjs.Length)
        {
            s_TutorialObject sTutObj = instance.sTutObjs[instance.stage];
            if (sTutObj != null)
            {
                if (sTutObj.action == iAction) result = true;
            }
        }

        return result;
    }

    /// <summary>
    /// Defaults to true, so when no tutorial runs every caller gets true. During a tutorial it
    /// returns the current stage's CheckAction verdict, which may also advance the tutorial as a
    /// side effect. For example, a ButtonClick with a button not in the stage's sBtn list returns
    /// false.
    /// </summary>
    public static bool CheckForTutorialAction(TTutorialAction iAction, s_LevelCard iLevCard, s_Button iBtn, s_mapLevel iMapLev)
    {
        bool result = true;

        if (s_Common.isTutorialNow && instance != null && instance.stage >= 0)
        {
            s_TutorialObject sTutObj = instance.sTutObjs[instance.stage];
            if (sTutObj != null)
            {
                result = sTutObj.CheckAction(iAction, iLevCard, iBtn, iMapLev);
            }
        }

        return result;
    }

    /// <summary>
    /// These overloads fill the arguments that do not apply with null. In CheckAction a null card,
    /// button or map level leaves the result true without advancing.
    /// </summary>
    public static bool CheckForTutorialAction(TTutorialAction iAction, s_Button iBtn)
    {
        return CheckForTutorialAction(iAction, null, iBtn, null);
    }

    public static bool CheckForTutorialAction(TTutorialAction iAction, s_LevelCard iLevCard)
    {
        return CheckForTutorialAction(iAction, iLevCard, null, null);
    }

    public static bool CheckForTutorialAction(TTutorialAction iAction)
    {
        return CheckForTutorialAction(iAction, null, null, null);
    }

    public static bool CheckForTutorialAction(TTutorialAction iAction, s_mapLevel iMapLev)
    {
        return CheckForTutorialAction(iAction, null, null, iMapLev);
    }

    /// <summary>
    /// Runs once per tutorial object. GetComponentsInChildren with true also returns inactive
    /// stages, and its hierarchy order defines stage order. The fixed indices used below (0, 4, 5,
    /// 7 for Level_1, 11 for Level_2) therefore depend on the children's order in the prefab.
    /// </summary>
    void Initialize()
    {
        if (initialized) return;
        instance = this;

        sTutObjs = transform.GetComponentsInChildren<s_TutorialObject>(true);
        skipButton.AssignTextData(s_TextData.tut_skipTutorial);
        // Hides every stage and sets count before AssignTutObjs runs.
        CloseAllTutObjs();
        switch (tutorialName)
        {
        case TTutorialName.Map:
            AssignTutObjs(s_TextData.tut_map_0);

            s_Map sMap = s_Map.instance;
            if(sMap != null && skipButton != null)
            {
                skipButton.owner = sMap.gameObject;
            }
            break;
        case TTutorialName.Level_0:
            AssignTutObjs(s_TextData.tut_level_0);
            break;
        case TTutorialName.Level_1:
            // Raises the money at the current difficulty to at least 500. For example, 120 becomes
            // 500, while 800 is left unchanged.
            if (s_Player.saveData.data[s_Player.saveData.difficulty].money < 500) s_Player.saveData.data[s_Player.saveData.difficulty].money = 500;
            AssignTutObjs(s_TextData.tut_level_1);
            sTutObjs[0].sBtn = new s_Button[1];
            sTutObjs[0].sBtn[0] = s_Game.instance.sGui.shopButton;
            sTutObjs[4].sBtn = new s_Button[1];
            sTutObjs[4].sBtn[0] = s_Shop.instance.upgrades[6].buyButton;
            sTutObjs[5].sBtn = new s_Button[1];
            sTutObjs[5].sBtn[0] = s_Shop.instance.closeButton_0;
            sTutObjs[7].sBtn = new s_Button[1];
            sTutObjs[7].sBtn[0] = s_Game.instance.sGui.bonuses[1].activateButton;
            skipButton.owner = s_Shop.instance.gameObject;
            break;
        case TTutorialName.Level_2:
            AssignTutObjs(s_TextData.tut_level_2);
            sTutObjs[11].sBtn = new s_Button[1];
            sTutObjs[11].sBtn[0] = s_Game.instance.sGui.wildShopButton;
            break;
        case TTutorialName.Level_3:
            AssignTutObjs(s_TextData.tut_level_3);
            break;
        case TTutorialName.Building:
            AssignTutObjs(s_TextData.tut_building_0);
            break;
        case TTutorialName.Level_5:
            AssignTutObjs(s_TextData.tut_level_5);
            break;
        case TTutorialName.Level_6:
            AssignTutObjs(s_TextData.tut_level_6);
            break;
        case TTutorialName.Level_8:
            AssignTutObjs(s_TextData.tut_level_8);
            break;
        case TTutorialName.Level_11:
            AssignTutObjs(s_TextData.tut_level_11);
            break;
        case TTutorialName.Level_14:
            AssignTutObjs(s_TextData.tut_level_14);
            break;
        case TTutorialName.Level_23:
            AssignTutObjs(s_TextData.tut_level_23);
            break;
        case TTutorialName.Level_40:
            AssignTutObjs(s_TextData.tut_level_40);
            break;
        case TTutorialName.Level_80:
            AssignTutObjs(s_TextData.tut_level_80);
            break;
        case TTutorialName.Level_81:
            AssignTutObjs(s_TextData.tut_level_81);
            break;
        case TTutorialName.Level_120:
            AssignTutObjs(s_TextData.tut_level_120);
            break;
        case TTutorialName.Level_122:
            AssignTutObjs(s_TextData.tut_level_122);
            break;
        }

        initialized = true;
    }

    /// <summary>
    /// Shows nothing unless at least one stage object was found. Otherwise it activates the
    /// tutorial, opens stage 0 and sets stage to 0.
    /// </summary>
    public void Open()
    {
        Initialize();

        if (count >= 1)
        {
            gameObject.SetActive(true);

            sTutObjs[0].Open();
            stage = 0;

            Watches(false);
        }
    }

    public void Watches(bool iEnabled)
    {
    }

    /// <summary>
    /// Texts are applied only when the list has at least as many entries as there are stages. With
    /// 12 stages and 10 texts, none are assigned and every stage keeps its prefab text. Each stage
    /// is also hidden.
    /// </summary>
    void AssignTutObjs(List<txt_Tutorial> txtTuts)
    {
        count = sTutObjs.Length;
        if (count <= txtTuts.Count)
        {
            for (int i = 0; i < count; i++)
            {
                sTutObjs[i].AssignText(txtTuts[i]);
                sTutObjs[i].gameObject.SetActive(false);
            }
        }
    }

	/// <summary>
	/// Unity's Destroy takes effect at the end of the frame, so the lines after it still run.
	/// Clearing isTutorialNow makes later CheckForTutorialAction calls return true.
	/// </summary>
	public void Finish()
	{
        stage = -1;
		Destroy(gameObject);
        s_Common.isTutorialNow = false;

        Watches(true);
	}

    /// <summary>
    /// incStage moves to the next stage, and showNew decides whether that stage is shown or all
    /// stages are simply left hidden. With count 5 at stage 4, Continue(true, true) makes stage 5,
    /// which is past count - 1 = 4, so Finish runs.
    /// </summary>
    public void Continue(bool showNew, bool incStage)
    {
        if(incStage) stage += 1;

        if(stage <= count - 1)
        {
            CloseAllTutObjs();
            if(showNew) sTutObjs[stage].Open();
        }
        else
        {
            Finish();
        }
    }

    void CloseAllTutObjs()
    {
        count = sTutObjs.Length;
        for (int i = 0; i < count; i++)
        {
            sTutObjs[i].gameObject.SetActive(false);
        }
    }

    #region Callback methods
    /// <summary>
    /// Clearing the save's tutorial flag makes CheckForTutorial open no further tutorials.
    /// </summary>
    public void skipButtonClick()
    {
        s_Player.saveData.tutorial = false;
        Finish();
    }
    #endregion
}

[System.Serializable]
public class s_TutorialObject : MonoBehaviour
{
    /// <summary>
    /// The event this stage waits for. CheckAction compares the reported action with it.
    /// </summary>
    public TTutorialAction action;

    public bool dontBlockInput;
    /// <summary>
    /// When a ButtonClick is reported for a stage expecting a different action, this flag still
    /// advances the tutorial. clickUpdateAnyButton then decides whether the caller gets true.
    /// </summary>
    public bool buttonClickAnyPlace;
    public bool clickUpdateAnyButton;
    /// <summary>
    /// Passed as showNew to Continue on click-type actions. When false, the next stage index is
    /// taken but all stages stay hidden.
    /// </summary>
    public bool doContinue;

    /// <summary>
    /// Used only by UpdateIndexesInEditor to fill groupIndex and indexInGroup. CardClick compares
    /// those two with the clicked card.
    /// </summary>
    public s_LevelCard sLevCard;
    public int groupIndex;
    public int indexInGroup;

    public int wildNumber;

    public int mapClickLevel;

    /// <summary>
    /// Buttons accepted for a ButtonClick stage. A click on any other button makes CheckAction
    /// return false.
    /// </summary>
    public s_Button[] sBtn;

    public Transform panelTr;
    public SpriteRenderer panelSprRend;
    public SpriteRenderer shadowRend;
    public Transform shadowTr;

    public s_Alpha sAlpha;
    Color startShadowColor;
    Color newShadowColor;

    int template;
    /// <summary>
    /// The setter picks the panel sprite at this index from the common prefabs. At the same index
    /// it moves the text rect to templatePosY and resizes it to templateHeight. For example,
    /// template 2 gives y 0.037 and height 4.7. An index past the sprite array or a null sprite
    /// only stores the value.
    /// </summary>
    public int Template
    {
        set
        {
            template = value;
            s_CommonPrefabs cPrefs = s_Common.instance.sCommonPrefabs;
            if(template < cPrefs.pTutorialTemplateSprites.Length && cPrefs.pTutorialTemplateSprites[template] != null)
            {
                panelSprRend.sprite = cPrefs.pTutorialTemplateSprites[template];

                RectTransform tempRect = txt.txt.rectTransform;
                // In low quality the txt_sm2 rect is the one moved, if it exists.
                if(s_Common.lowQuality && txt.txt_sm2 != null) tempRect = txt.txt_sm2.rectTransform;

                if (template < templatePosY.Length)
                {
                    tempRect.localPosition = new Vector3(tempRect.localPosition.x, templatePosY[template], tempRect.localPosition.z);
                }
                if (template < templateHeight.Length)
                {
                    tempRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, templateHeight[template]);
                }
            }
        }
        get
        {
            return template;
        }
    }

    public s_Caption txt;
    
    List<SpriteRenderer> arrowSprRends = new List<SpriteRenderer>();

    [HideInInspector]
    public txt_Tutorial txtData;

    public float shadowSpeed = 1.5f;

    /// <summary>
    /// Six entries each, indexed by template. An index of 6 or more still sets the sprite but
    /// leaves the text rect unchanged.
    /// </summary>
    float[] templatePosY = { 0.025f, 0.025f, 0.037f, 0.031f, 0.043f, 0.061f };
    float[] templateHeight = { 2.1f, 3.55f, 4.7f, 6.76f, 8.59f, 10.94f };

    public void Open()
    {
        if(SkipThisStage() && s_Tutorial.instance != null)
        {
            s_Tutorial.instance.Continue(true, true);
        }
        else
        {
            // Activation comes first because Unity cannot start a coroutine on an inactive object.
            // It is also needed because GetComponentsInChildren below, called without true, skips
            // inactive children.
            gameObject.SetActive(true);

            arrowSprRends.Clear();

            SpriteRenderer[] sprRends = transform.GetComponentsInChildren<SpriteRenderer>();
            int count = sprRends.Length;
            for (int i = 0; i < count; i++)
            {
                // Arrow sprites are found by the exact object name arrow and start fully
                // transparent.
                if (sprRends[i].gameObject.name == "arrow")
                {
                    arrowSprRends.Add(sprRends[i]);
                }
            }
            SetArrowsAlpha(0f);

            s_Common.isTutorialNow = true;

            StartCoroutine(IOpen());
        }
    }

    /// <summary>
    /// Deactivating the object stops IOpen, so isAnimating is cleared here so that it does not stay
    /// true.
    /// </summary>
    public void Close()
    {
        gameObject.SetActive(false);
        sAlpha.initialized = false;

        s_Tutorial.instance.isAnimating = false;
    }

    bool SkipThisStage()
    {
        bool result = false;

        return result;
    }

    void SetArrowsAlpha(float a)
    {
        int count = arrowSprRends.Count;
        for (int i = 0; i < count; i++)
        {
            if (arrowSprRends[i] != null)
            {
                Color col = arrowSprRends[i].color;
                arrowSprRends[i].color = new Color(col.r, col.g, col.b, a);
            }
        }
    }

    void ExternalInput(bool value)
    {
        s_MainMenu sMainMenu = s_MainMenu.instance;
        if (sMainMenu != null) sMainMenu.updateInput = value;

        s_Map sMap = s_Map.instance;
        if (sMap != null) sMap.updateInput = value;

        s_Pause sPause = s_Pause.instance;
        if (sPause != null) sPause.sIgm.updateInput = value;
    }

    /// <summary>
    /// Template is set after the text properties, since its setter repositions the text rect. The
    /// offset is added to the panel's current local position rather than replacing it.
    /// </summary>
    public void AssignText(txt_Tutorial iTxtMsg)
    {
        txtData = iTxtMsg;
        txt.text = txtData.text;
        txt.fontSize = txtData.fontSize;
        txt.characterSpacing = txtData.spacing;
        txt.lineSpacing = txtData.leading;
        txt.alignment = s_TextData.Aligment(txtData.alignmentX, txtData.alignmentY);
        txt.enableWordWrapping = txtData.wordWrap;

        Template = txtData.template;

        txt.Scale = iTxtMsg.textScale;

        panelTr.localScale = iTxtMsg.scale;
        panelTr.localPosition = panelTr.localPosition + new Vector3(iTxtMsg.offSet.x, iTxtMsg.offSet.y, 0);
    }

    /// <summary>
    /// Returns true when iAction equals this stage's action, narrowed further for buttons, cards,
    /// wild cards and map levels. Each case checks isTutorialNow before calling Continue. The
    /// Wait-type, BuyUpgrade and MapOpen cases always show the next stage, while click-type cases
    /// follow doContinue.
    /// </summary>
    public bool CheckAction(TTutorialAction iAction, s_LevelCard iLevCard, s_Button iBtn, s_mapLevel iMapLev)
    {
        bool result = false;

        if(iAction == action)
        {
            result = true;

            switch (iAction)
            {
                case TTutorialAction.Click:
                    if(s_Common.isTutorialNow) s_Tutorial.instance.Continue(true, true);
                break;
                case TTutorialAction.ButtonClick:
                    if (s_Common.isTutorialNow)
                    {
                        // When either the button list or the reported button is null, the result
                        // stays true and the stage does not advance.
                        if (sBtn != null && iBtn != null)
                        {
                            bool btnIsIn = false;

                            int len = sBtn.Length;
                            for (int i = 0; i < len; i++)
                            {
                                if (sBtn[i] == iBtn)
                                {
                                    s_Tutorial.instance.Continue(doContinue, true);
                                    btnIsIn = true;
                                    break;
                                }
                            }
                            if (!btnIsIn)
                            {
                                result = false;
                            }
                        }
                    }
                break;
                case TTutorialAction.CardClick:
                    if (s_Common.isTutorialNow)
                    {
                        if (iLevCard != null)
                        {
                            // A CardClick advances only for a card that is not a wild card in the
                            // deck and whose groupIndex and indexInGroup equal this stage's. For
                            // example, with groupIndex 1 and indexInGroup 3, clicking card (1, 2)
                            // returns false.
                            if (iLevCard.status != TCardStatus.WildInDeck && groupIndex == iLevCard.groupIndex && indexInGroup == iLevCard.indexInGroup)
                            {
                                s_Tutorial.instance.Continue(doContinue, true);
                            }
                            else
                            {
                                result = false;
                            }
                        }
                    }
                break;
                case TTutorialAction.WildCardClick:
                    if (s_Common.isTutorialNow)
                    {
                        if (iLevCard != null)
                        {
                            // Only a wild card in the deck whose cardInfo number equals wildNumber
                            // advances the stage.
                            if (iLevCard.status == TCardStatus.WildInDeck && iLevCard.cardInfo.number == wildNumber)
                            {
                                s_Tutorial.instance.Continue(doContinue, true);
                            }
                            else
                            {
                                result = false;
                            }
                        }
                    }
                    break;
                case TTutorialAction.BuyUpgrade:
                    if (s_Common.isTutorialNow)
                    {
                        s_Tutorial.instance.Continue(true, true);
                    }
                break;
                case TTutorialAction.MapOpen:
                    if(s_Common.isTutorialNow)
                    {
                        s_Tutorial.instance.Continue(true, true);
                    }
                break;
                case TTutorialAction.MapClick:
                    if (s_Common.isTutorialNow)
                    {
                        if (iMapLev != null)
                        {
                            // Only the map level whose level number equals mapClickLevel advances
                            // the stage.
                            if (iMapLev.level == mapClickLevel)
                            {
                                s_Tutorial.instance.Continue(doContinue, true);
                            }
                            else
                            {
                                result = false;   
                            }
                        }
                    }
                break;
                case TTutorialAction.DeckClick:
                    if (s_Common.isTutorialNow)
                    {
                        s_Tutorial.instance.Continue(doContinue, true);
                    }
                break;
                case TTutorialAction.WaitForMatchCard:
                    if (s_Common.isTutorialNow)
                    {
                        s_Tutorial.instance.Continue(true, true);
                    }
                break;
                case TTutorialAction.WaitForTurnDeckCard:
                    if (s_Common.isTutorialNow)
                    {
                        s_Tutorial.instance.Continue(true, true);
                    }
                break;
                case TTutorialAction.WaitForManaCollect:
                    if (s_Common.isTutorialNow)
                    {
                        s_Tutorial.instance.Continue(true, true);
                    }
                break;
                case TTutorialAction.WaitForShopOpen:
                    if (s_Common.isTutorialNow)
                    {
                        s_Tutorial.instance.Continue(true, true);
                    }
                break;
                case TTutorialAction.WaitForShopClose:
                    if (s_Common.isTutorialNow)
                    {
                        s_Tutorial.instance.Continue(true, true);
                    }
                break;
                case TTutorialAction.WaitForChainLightningAttack:
                    if (s_Common.isTutorialNow)
                    {
                        s_Tutorial.instance.Continue(true, true);
                    }
                break;
                case TTutorialAction.WaitForWildCardMatched:
                    if (s_Common.isTutorialNow)
                    {
                        s_Tutorial.instance.Continue(true, true);
                    }
                break;
                case TTutorialAction.WaitForWildCardOpened:
                    if (s_Common.isTutorialNow)
                    {
                        s_Tutorial.instance.Continue(true, true);
                    }
                    break;
                case TTutorialAction.WaitForCardUnlock:
                    if (s_Common.isTutorialNow)
                    {
                        s_Tutorial.instance.Continue(true, true);
                    }
                    break;
                case TTutorialAction.WaitForSpiderMatched:
                    if (s_Common.isTutorialNow)
                    {
                        s_Tutorial.instance.Continue(true, true);
                    }
                    break;
                case TTutorialAction.SpiderClick:
                    if (s_Common.isTutorialNow)
                    {
                        s_Tutorial.instance.Continue(doContinue, true);
                    }
                    break;
                case TTutorialAction.RootsClick:
                    if (s_Common.isTutorialNow)
                    {
                        s_Tutorial.instance.Continue(doContinue, true);
                    }
                    break;
                case TTutorialAction.MistClick:
                    if (s_Common.isTutorialNow)
                    {
                        s_Tutorial.instance.Continue(doContinue, true);
                    }
                    break;
                case TTutorialAction.WaitForSplinterAnimFinished:
                    if (s_Common.isTutorialNow)
                    {
                        s_Tutorial.instance.Continue(true, true);
                    }
                    break;
                case TTutorialAction.WaitForUnMist:
                    if (s_Common.isTutorialNow)
                    {
                        s_Tutorial.instance.Continue(true, true);
                    }
                    break;
            }
        }
        else
        {
            // On a mismatch, only a reported ButtonClick can still advance the stage, and only
            // when buttonClickAnyPlace is set.
            if (iAction == TTutorialAction.ButtonClick)
            {
                if (buttonClickAnyPlace)
                {
                    if (s_Common.isTutorialNow)
                    {
                        s_Tutorial.instance.Continue(true, true);

                        if (clickUpdateAnyButton) result = true;
                    }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Uses unscaled time, so it also runs when timeScale is 0. At speed 1.2 the fade lasts about
    /// 0.83 s. The eased value k drives the alpha, the shadow alpha and the scale, which grows from
    /// 80% to 100% of the panel scale captured at start. For example, k = 0.5 gives a scale factor
    /// of 0.9.
    /// </summary>
    IEnumerator IOpen()
    {
        s_Tutorial sTut = s_Tutorial.instance;

        sTut.isAnimating = true;

        AnimationCurve curve = s_Common.instance.curves[0];
        float animSpeed = 1.2f;
        float t = 0f;
        Color shadowCol = shadowRend.color;
        Vector3 panelScale = panelTr.localScale;

        while (t < 1f)
        {
            t += Time.unscaledDeltaTime * animSpeed;
            // Clamping makes the last pass evaluate the curve at exactly 1.
            if (t > 1f) t = 1f;
            float k = curve.Evaluate(t);

            float s = 0.8f + k * 0.2f;

            sAlpha.Alpha = k;
            panelTr.localScale = new Vector3(panelScale.x * s, panelScale.y * s, 1f);

            shadowRend.color = new Color(shadowCol.r, shadowCol.g, shadowCol.b, shadowCol.a * k);
            yield return new WaitForEndOfFrame();
        }
        sTut.isAnimating = false;
    }

    /// <summary>
    /// Reads indexInGroup from the card's sibling index and groupIndex from its parent's sibling
    /// index. CardClick compares these with the clicked card's own fields.
    /// </summary>
    public void UpdateIndexesInEditor()
    {
        if(sLevCard != null)
        {
            Transform tr = sLevCard.transform;
            indexInGroup = tr.GetSiblingIndex();
            Transform gTr = tr.parent;
            groupIndex = gTr.GetSiblingIndex();
        }
    }
}
