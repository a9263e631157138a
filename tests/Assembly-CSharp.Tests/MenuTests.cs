/*
 * Drives the main menu from a fresh run through its panels for names, profiles, a new game,
 * options, card backs, awards, credits and exit, using clicks, typed text and keys. Most tests
 * first create a remembered profile with Play.Profile and then open the menu, so the menu starts
 * from saved data. After an action they often reload the common data or the profile file to show
 * the change was written, not just displayed. Message boxes are answered through
 * s_Message.instance: button0 confirms and button1 declines.
 */
using System.IO;
using UnityEngine;
using Xunit;

// J4-J12: the main menu and its panels, reached from the boot through clicks, keys and typed text
public class MenuTests
{
    [Fact]
    public void MainMenu_OpensNameEntryWithoutProfile_GreetsTheRememberedOne_ReportsAMissingFile()
    {
        Play.NewRun();
        s_MainMenu menu = Play.Menu();
        // With no profile saved, both the name entry and the player chooser open, with "Player"
        // filled in.
        Assert.True(menu.sEnterName.gameObject.activeSelf);
        Assert.True(menu.sChoosePlayer.gameObject.activeSelf);
        Assert.Equal("Player", menu.sEnterName.inputFld.text);

        Play.NewRun();
        Play.Profile("Ann");
        menu = Play.Menu();
        Assert.Equal("Welcome, Ann!", menu.welcomeCaption_0.text);
        Assert.False(menu.sEnterName.gameObject.activeSelf);
        Assert.Equal("Ann", s_Player.saveData.playerName);

        string saves = Play.NewRun();
        // The profile is created and its file then deleted, so the remembered name points at
        // nothing; the menu reports it and asks for a name.
        File.Delete(Path.Combine(saves, Play.Profile("Bob").fileName));
        menu = Play.Menu();
        Assert.Equal(s_TextData.msg_profilenotfound.text, Play.Message);
        Assert.True(menu.sEnterName.gameObject.activeSelf);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void EnterName_FiltersTyping_RefusesEmptyAndTakenNames_CreatesAndRemembersANewOne()
    {
        Play.NewRun();
        s_MainMenu menu = Play.Menu();
        s_EnterName enter = menu.sEnterName;
        // Six backspaces clear the six letters of the default "Player".
        Play.Type("\b\b\b\b\b\b");
        // Spaces, "!" and "?" are dropped as they are typed, leaving "Ann" in both the field and
        // its shown text.
        Play.Type(" A!n?n");
        Assert.Equal("Ann", enter.inputFld.text);
        Assert.Equal("Ann", enter.txtEdit.text);

        // Erasing all three letters and pressing OK is refused with the empty-name message, which
        // button0 closes.
        Play.Type("\b\b\b");
        Play.Click(enter.buttonOk);
        Assert.Equal(s_TextData.msg_profileempty.text, Play.Message);
        Play.Click(s_Message.instance.button0);
        Assert.Null(Play.Message);

        Play.Type("Ann");
        // Return acts as OK: the profile is created, both panels close, and its file is remembered
        // as the last profile.
        Play.Press(KeyCode.Return, 60);
        Assert.False(enter.gameObject.activeSelf);
        Assert.False(menu.sChoosePlayer.gameObject.activeSelf);
        Assert.Equal("Welcome, Ann!", menu.welcomeCaption_0.text);
        string file = s_Player.saveData.fileName;
        s_SaveData.LoadCommonData();
        Assert.Equal(file, s_SaveData.lastProfile);

        Play.Click(menu.transform.Find("panel/buttonPlayer").GetComponent<s_Button>());
        Play.Click(menu.sChoosePlayer.sBtn_create);
        // ANN is refused as taken although it differs from Ann only in case, and the list still
        // holds one profile.
        Play.Type("\b\b\b\b\b\bANN");
        Play.Click(enter.buttonOk);
        Assert.Equal(s_TextData.msg_profilename.text, Play.Message);

        s_SaveData.LoadProfilesList();
        Assert.Equal(new[] { "Ann" }, s_SaveData.profiles.ConvertAll(p => p.name));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ChoosePlayer_ChoosesAnother_DeletesAfterConfirmation_AndWillNotCloseEmpty()
    {
        Play.NewRun();
        string bob = Play.Profile("Bob", false).fileName;
        Play.Profile("Ann");
        s_MainMenu menu = Play.Menu();
        s_ChoosePlayer choose = menu.sChoosePlayer;
        Play.Click(menu.transform.Find("panel/buttonPlayer").GetComponent<s_Button>());
        // Bob, created first, is listed at index 0.
        Assert.Equal("Bob", choose.namesText[0].text);

        Play.Click(choose.namesText[0], 2);
        Play.Click(choose.sBtn_choose);
        Assert.False(choose.gameObject.activeSelf);
        Assert.Equal("Welcome, Bob!", menu.welcomeCaption_0.text);
        s_SaveData.LoadCommonData();
        Assert.Equal(bob, s_SaveData.lastProfile);

        Play.Click(menu.transform.Find("panel/buttonPlayer").GetComponent<s_Button>());
        Play.Click(choose.namesText[1], 2);
        // Deleting asks first; button1 keeps the profile, and button0 on a second try removes it,
        // leaving only Bob.
        Play.Click(choose.sBtn_delete);
        Assert.Equal(s_TextData.msg_ays.text, Play.Message);
        Play.Click(s_Message.instance.button1);
        Assert.Null(Play.Message);
        Assert.Equal(2, choose.names.Count);
        Play.Click(choose.sBtn_delete);
        Play.Click(s_Message.instance.button0);
        Assert.Equal(new[] { "Bob" }, choose.names);

        Play.Click(choose.namesText[0], 2);
        // Deleting the last profile also removes its file; Escape then shows the no-profiles
        // message and the chooser stays open.
        Play.Click(choose.sBtn_delete);
        Play.Click(s_Message.instance.button0);
        Assert.Empty(choose.names);
        Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, bob)));
        Play.Press(KeyCode.Escape);
        Assert.Equal(s_TextData.msg_noprofiles.text, Play.Message);
        Assert.True(choose.gameObject.activeSelf);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ChoosePlayer_AtTheProfileLimit_CreateShowsProfilesCount()
    {
        Play.NewRun();
        // At sixteen profiles, Create shows the count message and the name entry stays shut.
        for (int i = 0; i < 16; i++) Play.Profile("P" + i);
        s_MainMenu menu = Play.Menu();
        Play.Click(menu.transform.Find("panel/buttonPlayer").GetComponent<s_Button>());
        Play.Click(menu.sChoosePlayer.sBtn_create);
        Assert.Equal(s_TextData.msg_profilescount.text, Play.Message);
        Assert.False(menu.sEnterName.gameObject.activeSelf);
    }

    [Fact]
    public void NewGame_SavesTheChosenModeAndTutorialBox_ThenGoesToTheMap()
    {
        Play.NewRun();
        string file = Play.Profile("Ann").fileName;
        s_MainMenu menu = Play.Menu();
        Play.Click(menu.buttonPlay);
        Assert.True(menu.sNewGame.gameObject.activeSelf);

        // Unticking the tutorial box and picking timed mode saves difficulty 1, tutorial off and
        // difficultyWasChosen, then the map loads.
        Play.Click(menu.sNewGame.tutorialCheckBox, 2);
        Play.Click(menu.sNewGame.timedButton, 2);
        s_profileData saved = s_SaveData.LoadProfileData(file, false);
        Assert.True(saved.difficultyWasChosen);
        Assert.Equal(1, saved.difficulty);
        Assert.False(saved.tutorial);
        Play.Until(() => Play.Scene == "Map");
    }

    [Fact]
    public void Options_TrackBarsCheckBoxesAndModeChangeSettings_ClosingSavesThem()
    {
        string run = Play.NewRun();
        string file = Play.Profile("Ann").fileName;
        s_MainMenu menu = Play.Menu();
        Play.Click(menu.buttonOptions);
        s_Options options = menu.sOptions;
        Assert.True(options.tutorialCheckBox.IsChecked);

        // The music slider is dragged: press on its handle, move the pointer left by a third of
        // the screen height, release, one frame per step, which takes the setting to 0.
        GameObject music = options.transform.Find("body/trackbar_0/drag").gameObject;
        Play.Point(music.transform);
        Input.Set("mouse 0", true);
        Play.Frames(1);
        Input.mousePosition -= new Vector3(3.3f * Screen.height / 10, 0, 0);
        Play.Frames(1);
        Input.Set("mouse 0", false);
        Play.Frames(1);
        Assert.Equal(0f, s_SaveData.music);
        float db;
        Player.Scenes.mixer.GetFloat("musicVolume", out db);
        // A zero setting reaches the mixer as -80 dB.
        Assert.Equal(-80f, db);

        Play.Click(options.tutorialCheckBox, 2);
        Play.Click(options.cursorCheckBox, 2);
        Play.Click(options.fullscreenCheckBox, 2);
        // Relaxed mode replaces normal and is later saved as difficulty 2.
        Play.Click(options.relaxedCheckBox, 2);
        Assert.False(s_Player.saveData.tutorial);
        Assert.False(s_SaveData.cursor);
        Assert.False(s_Cursor.instance.cursorObj.activeSelf);
        Assert.False(Screen.fullScreen);
        Play.Frames(20);
        // Within 20 frames of leaving full screen, a window call is recorded in the user32 log.
        Assert.Contains("window 448 156 ", File.ReadAllText(Path.Combine(run, "user32.txt")));
        Assert.True(options.relaxedCheckBox.IsChecked);
        Assert.False(options.normalCheckBox.IsChecked);

        // Apply closes the panel and writes the settings, which are read back from the common data
        // and the profile file.
        Play.Click(options.buttonApply);
        Assert.False(options.gameObject.activeSelf);
        s_SaveData.LoadCommonData();
        Assert.Equal(0f, s_SaveData.music);
        Assert.False(s_SaveData.cursor);
        Assert.False(s_SaveData.fullscreen);
        s_profileData saved = s_SaveData.LoadProfileData(file, false);
        Assert.Equal(2, saved.difficulty);
        Assert.False(saved.tutorial);
    }

    [Fact]
    public void BacksPanel_ChosenBackIsMarkedAndSavedWithTheOptions()
    {
        Play.NewRun();
        string file = Play.Profile("Ann").fileName;
        s_MainMenu menu = Play.Menu();
        Play.Click(menu.buttonOptions);
        Play.Click(menu.sOptions.buttonChooseBack);
        s_BacksPanel backs = menu.sBacksPanel;
        Assert.False(menu.sOptions.gameObject.activeSelf);

        // Choosing back 2 moves the check mark off back 0; the backs Apply returns to Options, and
        // the Options Apply saves backKind.
        Play.Click(backs.transform.Find("body/back_2").GetComponent<s_Button>(), 2);
        Assert.True(backs.checkedBacks[2].activeSelf);
        Assert.False(backs.checkedBacks[0].activeSelf);
        Play.Click(backs.buttonApply);
        Assert.True(menu.sOptions.gameObject.activeSelf);
        Play.Click(menu.sOptions.buttonApply);
        Assert.Equal(2, s_SaveData.LoadProfileData(file, false).backKind);
    }

    [Fact]
    public void Awards_SlotsShowProgress_NewAwardsPopOneAfterAnotherAndAreSaved()
    {
        Play.NewRun();
        s_profileData ann = Play.Profile("Ann");
        // With maxCombo 12 and 80000 coins at difficulty index 1, the slots read 12/18 and
        // 80000/150000.
        ann.maxCombo = 12;
        ann.data[1].coinsCollected = 80000;
        s_SaveData.SaveCurrentProfile();
        s_MainMenu menu = Play.Menu();
        Play.Click(menu.buttonAchievements);
        s_awardSlot[] slots = menu.sAwards.GetComponentsInChildren<s_awardSlot>();
        Assert.Equal("12/18", slots[2].valueText.text);
        Assert.Equal("80000/150000", slots[5].valueText.text);
        Assert.Equal("0/70", slots[1].valueText.text);
        Assert.Equal("Combo master", slots[2].nameText.text);
        Play.Click(menu.sAwards.backButton);
        Assert.True(menu.gameObject.activeSelf);

        // Combo 12 passes the step of 10 once, and 80000 coins pass both 25000 and 75000, so three
        // pop-ups follow one another, each replaced after about 130 frames.
        s_Awards.CheckForNewAwards();
        Assert.Equal("Combo master", s_awardNew.instance.nameText.text);
        Assert.Equal("10", s_awardNew.instance.valueText.text);
        Play.Frames(130);
        Assert.Equal("Treasurer", s_awardNew.instance.nameText.text);
        Assert.Equal("25000", s_awardNew.instance.valueText.text);
        Play.Frames(130);
        Assert.Equal("75000", s_awardNew.instance.valueText.text);
        Play.Frames(130);
        Assert.True(s_awardNew.instance == null);
        int[] awards = s_SaveData.LoadProfileData(ann.fileName, false).awards;
        // The saved levels are 1 for combo at index 2 and 2 for coins at index 5.
        Assert.Equal(new[] { 0, 0, 1, 0, 0, 2, 0, 0, 0, 0 }, awards);
    }

    [Fact]
    public void Credits_BuiltFromTheTexts_ScrollAndClose()
    {
        Play.NewRun();
        Play.Profile("Ann");
        s_MainMenu menu = Play.Menu();
        Play.Click(menu.buttonCredits);
        s_Caption[] lines = menu.sCredits.sTr.GetComponentsInChildren<s_Caption>();
        // The credit lines are built from the texts in this order.
        Assert.Equal(new[] { "Developed by", "CYDATEC", "Thank you for playing", "You" }, System.Array.ConvertAll(lines, l => l.text));
        float y = menu.sCredits.sTr.localPosition.y;
        Play.Frames(30);
        // The credits scroll upward while frames run.
        Assert.True(menu.sCredits.sTr.localPosition.y > y);

        Play.Click(menu.sCredits.buttonBack);
        Assert.False(menu.sCredits.gameObject.activeSelf);
        Assert.True(menu.updateInput);
    }

    [Fact]
    public void Exit_AsksFirst_NoCloses_YesQuits()
    {
        Play.NewRun();
        Play.Profile("Ann");
        s_MainMenu menu = Play.Menu();
        Play.Click(menu.buttonExit);
        Assert.Equal(s_TextData.msg_exit.text, Play.Message);
        // button1 declines and the game keeps running; Escape asks again, and button0 quits.
        Play.Click(s_Message.instance.button1);
        Assert.Null(Play.Message);
        Assert.False(Engine.QuitRequested);

        Play.Press(KeyCode.Escape);
        Play.Click(s_Message.instance.button0);
        Assert.True(Engine.QuitRequested);
    }
}
