// The host's part of the MainMenu scene: the menu, its panels and the message prefabs, laid out from the
// game's own components with each button's onClick wired to the handler that its script offers.
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>
        /// Builds the menu scene: camera, cursor and music, then the menu root with its panel of
        /// buttons, then every panel the menu opens. Each panel is built once and stored on
        /// s_MainMenu. Unlike the location scene, nothing is added to the camera here.
        /// </summary>
        public static void MainMenu()
        {
            Ui.Camera();
            Ui.Cursor();
            Music("menu_music");

            GameObject root = Ui.Root("MainMenu");
            s_MainMenu menu = root.AddComponent<s_MainMenu>();
            menu.fadeRend = Ui.Image(root.transform, "fade");
            menu.showCurve = Curve(0, 1, 1, 0);
            // The bg child gets an animation with two clips, mm_bg_show and mm_bg_hide.
            menu.bgAnim = Ui.Animation(Ui.Child(root.transform, "bg"), Ui.Clip("mm_bg_show", 1), Ui.Clip("mm_bg_hide", 1));
            Transform panel = Ui.Child(root.transform, "panel").transform;
            menu.panelAlpha = panel.gameObject.AddComponent<s_Alpha>();
            menu.welcomeCaption_0 = Ui.Caption(panel, "welcome_0", 0, 4.2f);
            menu.welcomeCaption_1 = Ui.Caption(panel, "welcome_1", 0, 3.6f);
            // This button is not stored on the menu; only its click, wired to ChoosePlayer,
            // reaches it. It shares y 4.2 with welcome_0.
            Ui.Button(panel, "buttonPlayer", root, 0, 4.2f, menu.ChoosePlayer, 5, 0.5f);
            // The three logos take the same position, and none of them is hidden here.
            menu.enLogo = Ui.Image(panel, "logo_en", 0, 2.6f).gameObject;
            menu.ruLogo = Ui.Image(panel, "logo_ru", 0, 2.6f).gameObject;
            menu.deLogo = Ui.Image(panel, "logo_de", 0, 2.6f).gameObject;
            menu.buttonPlay = Ui.Button(panel, "buttonPlay", root, 0, 1.5f, menu.Play);
            menu.buttonAchievements = Ui.Button(panel, "buttonAwards", root, 0, 0.7f, menu.Awards);
            menu.buttonOptions = Ui.Button(panel, "buttonOptions", root, 0, -0.1f, menu.Options);
            menu.buttonCredits = Ui.Button(panel, "buttonCredits", root, 0, -0.9f, menu.Credits);
            // Extras() runs right here and builds its panel in the middle of this layout. Only the
            // bound Open handler is kept; the panel object itself is not stored on the menu.
            menu.buttonExtras = Ui.Button(panel, "buttonExtras", root, 0, -1.7f, Extras().Open);
            menu.buttonExit = Ui.Button(panel, "buttonExit", root, 0, -2.5f, menu.Exit);

            // Each builder below returns its component already wired, so the menu holds a direct
            // reference to every panel it opens. Options and BacksPanel are the same builders the
            // location and map scenes call, and each call makes a separate copy.
            menu.sNewGame = NewGame();
            menu.sEnterName = EnterName();
            menu.sChoosePlayer = ChoosePlayer();
            menu.sOptions = Options();
            menu.sBacksPanel = BacksPanel();
            menu.sAwards = Awards();
            menu.sCredits = Credits();
            root.SetActive(true);
        }

        static s_NewGame NewGame()
        {
            // The panel script takes the alpha, body and shadow first. Every control after that is
            // laid out on p.body, with p.root passed to the buttons and check boxes.
            Panel p = Ui.Panel("NewGame", 10, 7);
            s_NewGame newGame = p.root.AddComponent<s_NewGame>();
            newGame.sAlpha = p.alpha; newGame.objTr = p.body; newGame.shadowRend = p.shadow;
            newGame.titleCaption = Ui.Caption(p.body, "title", 0, 3);
            newGame.hintCaption = Ui.Caption(p.body, "hint", 0, 2.3f);
            // Three modes sit side by side at x -3, 0 and 3, each with its caption one unit lower
            // at y -0.2. The middle button and caption carry the timed names, and the button calls
            // Hard.
            newGame.normalButton = Ui.Button(p.body, "buttonNormal", p.root, -3, 0.8f, newGame.Normal);
            newGame.timedButton = Ui.Button(p.body, "buttonTimed", p.root, 0, 0.8f, newGame.Hard);
            newGame.relaxedButton = Ui.Button(p.body, "buttonRelaxed", p.root, 3, 0.8f, newGame.Relaxed);
            newGame.normalCaption = Ui.Caption(p.body, "normal", -3, -0.2f);
            newGame.timedCaption = Ui.Caption(p.body, "timed", 0, -0.2f);
            newGame.relaxedCaption = Ui.Caption(p.body, "relaxed", 3, -0.2f);
            // Uses TCheckBoxName.Tutorial, the same name as the tutorial box in Options, with its
            // caption two units to the right.
            newGame.tutorialCheckBox = Ui.CheckBox(p.body, "tutorial", p.root, -1.5f, -2.2f, TCheckBoxName.Tutorial);
            newGame.tutorialCaption = Ui.Caption(p.body, "tutorialCaption", 0.5f, -2.2f);
            return newGame;
        }

        static s_EnterName EnterName()
        {
            Panel p = Ui.Panel("EnterName", 7, 4);
            s_EnterName enterName = p.root.AddComponent<s_EnterName>();
            enterName.sAlpha = p.alpha; enterName.objTr = p.body; enterName.shadowRend = p.shadow;
            enterName.titleCaption = Ui.Caption(p.body, "title", 0, 1.4f);
            // The edit caption and the caret image share y 0.3. The caption's fontSize is set to
            // 12 after creation, and the caret starts hidden.
            enterName.txtEdit = Ui.Caption(p.body, "edit", 0, 0.3f);
            enterName.txtEdit.fontSize = 12;
            enterName.blinkTr = Ui.Image(p.body, "caret", 0, 0.3f).transform;
            enterName.blinkTr.gameObject.SetActive(false);
            enterName.inputFld = Ui.Child(p.body, "input").AddComponent<UnityEngine.UI.InputField>();
            // The listener drops the new text and calls ValueChanged with no arguments, so the
            // text itself never reaches s_EnterName through this call.
            enterName.inputFld.onValueChanged.AddListener(text => enterName.ValueChanged());
            // OK applies and Cancel closes, placed at x -1.2 and 1.2 on the same row.
            enterName.buttonOk = Ui.Button(p.body, "buttonOk", p.root, -1.2f, -1.2f, enterName.Apply);
            enterName.buttonCancel = Ui.Button(p.body, "buttonCancel", p.root, 1.2f, -1.2f, enterName.Close);
            return enterName;
        }

        static s_ChoosePlayer ChoosePlayer()
        {
            Panel p = Ui.Panel("ChoosePlayer", 8.6f, 9);
            // The root is tagged ChoosePlayer; the trackbar below is tagged Trackbar, as are the
            // three bars in Options.
            p.root.tag = "ChoosePlayer";
            s_ChoosePlayer choose = p.root.AddComponent<s_ChoosePlayer>();
            choose.sAlpha = p.alpha; choose.objTr = p.body; choose.shadowRend = p.shadow;
            // the list: rows from y -2 to 3.5 between x -3 and 3 (x-min, y-min, x-max, y-max in world units)
            choose.rect = new Rect(-3, -2, 3, 3.5f);
            // The collider spans x -3 to 3 and y -2 to 3.5 around the root: 6 wide and 5.5 high,
            // raised by 0.75, since 0.75 - 2.75 = -2 and 0.75 + 2.75 = 3.5.
            BoxCollider2D list = p.root.AddComponent<BoxCollider2D>();
            list.size = new Vector2(6, 5.5f);
            list.offset = new Vector2(0, 0.75f);
            choose.titleCaption = Ui.Caption(p.body, "title", 0, 4.1f);
            // choose.count, held by s_ChoosePlayer, sets how many name rows exist. Row i sits at y
            // 3.25 - 0.5i, so rows 0, 1 and 2 are at 3.25, 2.75 and 2.25.
            choose.namesText = new s_Caption[choose.count];
            for (int i = 0; i < choose.count; i++) choose.namesText[i] = Ui.Caption(p.body, "name_" + i, 0, 3.25f - 0.5f * i);
            choose.lightObj = Ui.Image(p.body, "light").gameObject;
            choose.lightTr = choose.lightObj.transform;
            choose.defaultColor = Color.white;
            choose.lightedColor = new Color(1, 0.9f, 0.4f, 1);
            choose.chosenColor = new Color(0.5f, 1, 0.5f, 1);

            GameObject bar = Ui.Child(p.body, "trackbar", 3.6f, 0);
            bar.tag = "Trackbar";
            bar.AddComponent<BoxCollider2D>().size = new Vector2(0.4f, 4);
            // The trackbar holds a back reference to this s_ChoosePlayer in sCP. Its drag range,
            // -1.8 to 1.8, spans 3.6 units inside the bar's collider, which is 4 units high.
            choose.sVertTb = bar.AddComponent<s_VerticalTrackBar>();
            choose.sVertTb.sCP = choose;
            choose.sVertTb.dragRange = new TRange(-1.8f, 1.8f);
            choose.sVertTb.drag = Ui.Image(bar.transform, "drag").gameObject;
            // The scroll button gets no handler here; it shares x 3.6 with the trackbar, above the
            // drag range's top.
            choose.scrollButton = Ui.Button(p.body, "buttonScroll", p.root, 3.6f, 2.6f, null, 0.4f, 0.4f);

            // The bottom row: Choose, Create and Delete at x -2.2, 0 and 2.2, all at y -3.
            choose.sBtn_choose = Ui.Button(p.body, "buttonChoose", p.root, -2.2f, -3, choose.ChooseCurrent);
            choose.sBtn_create = Ui.Button(p.body, "buttonCreate", p.root, 0, -3, choose.CreateNew);
            choose.sBtn_delete = Ui.Button(p.body, "buttonDelete", p.root, 2.2f, -3, choose.DeleteCurrent);
            return choose;
        }

        static s_Options Options()
        {
            Panel p = Ui.Panel("Options", 10, 8);
            s_Options options = p.root.AddComponent<s_Options>();
            options.sAlpha = p.alpha; options.objTr = p.body; options.shadowRend = p.shadow;
            options.titleCaption = Ui.Caption(p.body, "title", 0, 3.5f);
            options.musicCaption = Ui.Caption(p.body, "music", -3.5f, 2.5f);
            options.sfxCaption = Ui.Caption(p.body, "sfx", -3.5f, 1.8f);
            options.ambienceCaption = Ui.Caption(p.body, "ambience", -3.5f, 1.1f);
            // Three trackbars, one per caption row: y 2.5, 1.8 and 1.1 for music, sfx and
            // ambience. dragIndex i (0, 1, 2) is the only thing that tells the bars apart in
            // s_Options, and every bar points back to the same options.
            for (int i = 0; i < 3; i++)
            {
                GameObject bar = Ui.Child(p.body, "trackbar_" + i, 0, 2.5f - 0.7f * i);
                bar.tag = "Trackbar";
                BoxCollider2D box = bar.AddComponent<BoxCollider2D>();
                // Each collider is 3.8 by 0.4, shifted 0.33 to the right of its bar.
                box.size = new Vector2(3.8f, 0.4f);
                box.offset = new Vector2(0.33f, 0);
                s_HorizontalTrackBar trackBar = bar.AddComponent<s_HorizontalTrackBar>();
                trackBar.dragIndex = i;
                trackBar.sOptions = options;
                trackBar.drag = Ui.Image(bar.transform, "drag").gameObject;
            }
            // The left column has three boxes at x -4 with captions at -2.5, in rows 0.7 apart
            // from 0.2 down to -1.2.
            options.tutorialCheckBox = Ui.CheckBox(p.body, "tutorial", p.root, -4, 0.2f, TCheckBoxName.Tutorial);
            options.fullscreenCheckBox = Ui.CheckBox(p.body, "fullscreen", p.root, -4, -0.5f, TCheckBoxName.Fullscreen);
            options.cursorCheckBox = Ui.CheckBox(p.body, "cursor", p.root, -4, -1.2f, TCheckBoxName.Cursor);
            options.tutorialCaption = Ui.Caption(p.body, "tutorialCaption", -2.5f, 0.2f);
            options.fullscreenCaption = Ui.Caption(p.body, "fullscreenCaption", -2.5f, -0.5f);
            options.cursorCaption = Ui.Caption(p.body, "cursorCaption", -2.5f, -1.2f);
            options.difficultyCaption = Ui.Caption(p.body, "difficulty", 2, 0.2f);
            // The right column has the difficulty boxes at x 1 with captions at 2.5, in rows from
            // -0.5 down to -1.9. The middle box is named hard while its caption is named timed.
            options.normalCheckBox = Ui.CheckBox(p.body, "normal", p.root, 1, -0.5f, TCheckBoxName.Normal);
            options.hardCheckBox = Ui.CheckBox(p.body, "hard", p.root, 1, -1.2f, TCheckBoxName.Hard);
            options.relaxedCheckBox = Ui.CheckBox(p.body, "relaxed", p.root, 1, -1.9f, TCheckBoxName.Relaxed);
            options.normalCaption = Ui.Caption(p.body, "normalCaption", 2.5f, -0.5f);
            options.timedCaption = Ui.Caption(p.body, "timedCaption", 2.5f, -1.2f);
            options.relaxedCaption = Ui.Caption(p.body, "relaxedCaption", 2.5f, -1.9f);
            // Apply calls Close; Backs calls GoToChooseBack.
            options.buttonApply = Ui.Button(p.body, "buttonApply", p.root, -1.5f, -3, options.Close);
            options.buttonChooseBack = Ui.Button(p.body, "buttonBacks", p.root, 1.5f, -3, options.GoToChooseBack);
            return options;
        }

        static s_BacksPanel BacksPanel()
        {
            Panel p = Ui.Panel("BacksPanel", 10, 7);
            s_BacksPanel backs = p.root.AddComponent<s_BacksPanel>();
            backs.sAlpha = p.alpha; backs.objTr = p.body; backs.shadowRend = p.shadow;
            backs.titleCaption = Ui.Caption(p.body, "title", 0, 3);
            // Four backs; checkedBacks holds one checked image per back, in the same order as the
            // buttons.
            backs.checkedBacks = new GameObject[4];
            for (int i = 0; i < backs.checkedBacks.Length; i++)
            {
                // The copy gives each lambda its own value. If the lambdas captured the for
                // variable i, all four would share one variable and would see 4 once the loop
                // ends.
                int back = i;
                // The buttons sit at x -3, -1, 1 and 3, and each one's checked image is its child,
                // 1.2 below it.
                s_Button button = Ui.Button(p.body, "back_" + i, p.root, -3 + 2 * i, 0.5f, () => backs.ChooseBack(back), 1.5f, 2);
                backs.checkedBacks[i] = Ui.Image(button.transform, "checked", 0, -1.2f).gameObject;
            }
            backs.buttonApply = Ui.Button(p.body, "buttonApply", p.root, 0, -2.5f, backs.Close);
            return backs;
        }

        static s_Awards Awards()
        {
            Panel p = Ui.Panel("Awards", 12, 10);
            s_Awards awards = p.root.AddComponent<s_Awards>();
            awards.sAlpha = p.alpha; awards.objTr = p.body; awards.shadowRend = p.shadow;
            // The bg image hangs on the panel root, not the body, and is stored twice: as bgRend
            // and, through its GameObject, as mmBgObj.
            awards.bgRend = Ui.Image(p.root.transform, "bg");
            awards.mmBgObj = awards.bgRend.gameObject;
            awards.titleCaption = Ui.Caption(p.body, "title", 0, 4.4f);
            // Ten slots in two columns of five: indices 0 to 4 at x -3 and 5 to 9 at x 3, with y =
            // 3.2 - 1.6·(i % 5). That puts the rows at 3.2, 1.6, 0, -1.6 and -3.2, so slot 7 lands
            // at (3, 0).
            for (int i = 0; i < 10; i++)
            {
                GameObject go = Ui.Child(p.body, "award_" + i, i < 5 ? -3 : 3, 3.2f - 1.6f * (i % 5));
                s_awardSlot slot = go.AddComponent<s_awardSlot>();
                slot.awardIndex = i;
                slot.panelSprRend = go.AddComponent<SpriteRenderer>();
                slot.pPanelSprites = Ui.Blanks("award_panel", 4);
                slot.iconSprRend = Ui.Image(go.transform, "icon", -2, 0);
                // The icon sprites are looked up by index, for example award_3_grayscale and
                // award_3_opened for slot 3.
                slot.pIconGrayscale = Ui.Blank("award_" + i + "_grayscale");
                slot.pIconOpened = Ui.Blank("award_" + i + "_opened");
                slot.progressTr = Ui.Image(go.transform, "progress", 0, -0.5f).transform;
                slot.medalsTr = new Transform[3];
                // The three medals share one position, to the right of the progress image.
                for (int m = 0; m < 3; m++) slot.medalsTr[m] = Ui.Image(go.transform, "medal_" + m, 1.085f, -0.5f).transform;
                // awardsNames and awardsDescriptions are written by index but not allocated here,
                // so s_Awards must provide both with at least ten entries.
                awards.awardsNames[i] = slot.nameText = Ui.Caption(go.transform, "name", 0, 0.4f);
                awards.awardsDescriptions[i] = slot.descriptionText = Ui.Caption(go.transform, "description", 0, 0);
                slot.valueText = Ui.Caption(go.transform, "value", 1.5f, -0.5f);
            }
            awards.backButton = Ui.Button(p.body, "buttonBack", p.root, 0, -4.4f, awards.Close);
            return awards;
        }

        static s_Credits Credits()
        {
            GameObject root = Ui.Root("Credits");
            s_Credits credits = root.AddComponent<s_Credits>();
            credits.creditsObj = Ui.Image(root.transform, "frame").gameObject;
            credits.fadeInObj = Ui.Image(root.transform, "fadeIn").gameObject;
            credits.sTr = Ui.Child(root.transform, "lines").transform;
            // pTitle and pName are separate prefabs, each with a caption, kept on s_Credits for
            // the title and name lines.
            credits.pTitle = Ui.AddCaption(GameObject.Prefab("pTitle")).gameObject;
            credits.pName = Ui.AddCaption(GameObject.Prefab("pName")).gameObject;
            // Fixed values: 0.8 for leadingBlock, a y range from -3.5 to 3.5 (7 units), and a
            // speed of 0.5.
            credits.leadingBlock = 0.8f;
            credits.minY = -3.5f;
            credits.maxY = 3.5f;
            credits.speed = 0.5f;
            // The credits_open clip raises OnShowEvent.
            credits.anim = Ui.Animation(root, Ui.Clip("credits_open", 1, "OnShowEvent", 1));
            credits.buttonBack = Ui.Button(root.transform, "buttonBack", root, 0, -4.4f, credits.Close);
            return credits;
        }

        /// <summary>s_CommonPrefabs' messages: one prefab a TMessageName, its buttons wired to s_Message's handlers.</summary>
        static TMessages Messages()
        {
            // Fifteen prefabs of three kinds. Five have a yes handler and a closing No button.
            // Eight pass null and only close. BadProfile and LocationComplete each have a single
            // button that runs their handler.
            return new TMessages
            {
                exitGame = Message("ExitGame", m => m.ExitGame),
                exitToMap = Message("ExitToMap", m => m.ExitToMap),
                replay = Message("Replay", m => m.Replay),
                exitToMenu = Message("ExitToMenu", m => m.ExitToMenu),
                deleteProfile = Message("DeleteProfile", m => m.DeleteProfile),
                profilesCount = Message("ProfilesCount", null),
                profileName = Message("ProfileName", null),
                profileEmpty = Message("ProfileEmpty", null),
                noProfiles = Message("NoProfiles", null),
                badProfile = Message("BadProfile", m => m.BadProfile, false),
                profileNotFound = Message("ProfileNotFound", null),
                speedBonusNa = Message("SpeedBonusNa", null),
                locationComplete = Message("LocationComplete", m => m.LocationComplete, false),
                buildAllBefore = Message("BuildAllBefore", null),
                completeSE = Message("CompleteSE", null),
            };
        }

        /// <summary>A message prefab: with a Yes handler and a No button that closes; with none, one Continue button that
        /// closes; with a Continue handler (twoButtons false), one button that runs it.</summary>
        static GameObject Message(string name, System.Func<s_Message, UnityEngine.Events.UnityAction> yes, bool twoButtons = true)
        {
            GameObject root = GameObject.Prefab("msg_" + name);
            s_Message message = root.AddComponent<s_Message>();
            message.shadowRend = Ui.Image(root.transform, "shadow");
            message.tr = Ui.Child(root.transform, "scroll").transform;
            message.paperScroll = Ui.Image(message.tr, "paper").gameObject.AddComponent<s_MessageScroll>();
            message.topTr = Ui.Image(message.tr, "top").transform;
            message.bottomTr = Ui.Image(message.tr, "bottom").transform;
            message.txt = Ui.Caption(message.tr, "text");
            // There are two buttons only when a handler is given and twoButtons is true.
            // twoButtons false with a null handler still gives one Close button.
            bool two = yes != null && twoButtons;
            // The Func is called once here with this message's s_Message, so the handler is bound
            // to that instance. button0 moves to x -1.2 when a second button follows; otherwise it
            // stays centred at 0.
            message.button0 = Ui.Button(message.tr, "button0", root, two ? -1.2f : 0, -3.2f, yes == null ? message.Close : yes(message));
            // Without a second button, button1 is left unset.
            if (two) message.button1 = Ui.Button(message.tr, "button1", root, 1.2f, -3.2f, message.Close);
            return root;
        }

        /// <summary>The award that pops up: its animation runs by itself and ends with FinishEvent.</summary>
        static GameObject NewAward()
        {
            GameObject root = GameObject.Prefab("pNewAward");
            s_awardNew award = root.AddComponent<s_awardNew>();
            award.panelRend = root.AddComponent<SpriteRenderer>();
            award.pPanelSprites = Ui.Blanks("award_panel", 4);
            award.iconsObjs = new GameObject[10];
            // Ten icons at one position, one per index, the same count as the award slots in
            // Awards.
            for (int i = 0; i < 10; i++) award.iconsObjs[i] = Ui.Image(root.transform, "icon_" + i, -2, 0).gameObject;
            award.nameText = Ui.Caption(root.transform, "name", 0, 0.4f);
            award.descriptionText = Ui.Caption(root.transform, "description", 0, 0);
            award.valueText = Ui.Caption(root.transform, "value", 0, -0.4f);
            award.anim = root.AddComponent<Animator>();
            // The award_show clip raises FinishEvent and is the animator's default state.
            award.anim.AddClip(Ui.Clip("award_show", 4, "FinishEvent", 4), "award_show");
            award.anim.defaultState = "award_show";
            award.fxs = new ParticleSystem[3];
            // Three particle systems, each on its own child, fx_0 to fx_2.
            for (int i = 0; i < 3; i++) award.fxs[i] = Ui.Child(root.transform, "fx_" + i).AddComponent<ParticleSystem>();
            return root;
        }
    }
}
