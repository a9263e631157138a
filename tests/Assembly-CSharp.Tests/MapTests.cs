/*
 * Opens the map for profiles at given points of progress, and checks the level markers, the panels
 * its buttons open, its tutorials and its cheat panel. Passed writes a remembered profile whose
 * first levels carry results and whose last level points just past them, so the map reads that
 * state when it loads. The building tutorial needs a whole level played and cleared before the
 * results screen leads on to it.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// J14 map, J16 map and building tutorials, J17 map cheats
public class MapTests
{
    /// <summary>A remembered profile that has passed the given number of levels and stands at the next.</summary>
    static s_profileData Passed(int levels)
    {
        s_profileData player = Play.Profile("Ann");
        player.difficultyWasChosen = true;
        player.tutorial = false;
        // Results cycle 1, 2, 3, 4, so five passed levels get 1, 2, 3, 4, 1 for levels 0 to 4.
        for (int i = 0; i < levels; i++) player.data[0].levels[i] = 1 + i % 4;
        player.data[0].completed[0] = true;
        player.data[0].lastLevel = levels;
        s_SaveData.SaveCurrentProfile();
        return player;
    }

    [Fact]
    public void Map_MarkersFollowProgress_AnOpenLevelStarts_AClosedOneDoesNothing()
    {
        Play.NewRun();
        Passed(5);
        s_Map map = Play.Map();
        // Markers are shown up to the current level only: level 5 is visible, available and
        // carries the player mark, while level 6 is hidden.
        Assert.True(map.levels[5].gameObject.activeSelf);
        Assert.False(map.levels[6].gameObject.activeSelf);
        Assert.Equal(TMapLevelStatus.Avaliable, map.levels[5].Status);
        Assert.Equal(TMapLevelStatus.Completed, map.levels[0].Status);
        Assert.Equal(TMapLevelStatus.Solved, map.levels[1].Status);
        Assert.Equal(1, map.levels[1].Stars);
        Assert.True(map.levels[5].playerObj.activeSelf);
        Assert.Equal("2%", map.progressCaption.text);

        // Clicking a hidden level leaves the map in place; an open one loads Location_0, sets
        // s_Game.loadLevel and saves it as lastLevel.
        Play.Click(map.levels[6], 10);
        Assert.Equal("Map", Play.Scene);
        Play.Click(map.levels[3]);
        Play.Until(() => Play.Scene == "Location_0");
        Assert.Equal(3, s_Game.loadLevel);
        Assert.Equal(3, s_Player.saveData.data[0].lastLevel);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void Map_ALevelBeyondAnUnbuiltTownAsksToBuild_ButtonsOpenTheirPanels()
    {
        Play.NewRun();
        Passed(41);
        s_Map map = Play.Map();
        // With 41 levels passed, level 41 shows the build-all message instead of starting, and
        // button0 closes it.
        Play.Click(map.levels[41]);
        Assert.Equal(s_TextData.msg_buildAllBefore.text, Play.Message);
        Play.Click(s_Message.instance.button0);

        Play.Click(map.optionsButton);
        Assert.True(map.sOptions.gameObject.activeSelf);
        Play.Click(map.sOptions.buttonApply);
        Play.Click(map.shopButton);
        Assert.True(s_Shop.instance.shopObj.activeSelf);
        Play.Click(s_Shop.instance.closeButton_0);
        Assert.False(s_Shop.instance.shopObj.activeSelf);
        Play.Click(map.backsPanelButton);
        Assert.True(map.sBacksPanel.gameObject.activeSelf);
        Play.Click(map.sBacksPanel.buttonApply);
        // The music button switches music off, then back on at 0.9.
        Play.Click(map.transform.Find("buttonMusic").GetComponent<s_Button>(), 2);
        Assert.Equal(0f, s_SaveData.music);
        Play.Click(map.transform.Find("buttonMusic").GetComponent<s_Button>(), 2);
        Assert.Equal(0.9f, s_SaveData.music);
        Play.Click(map.menuButton);
        Play.Until(() => Play.Scene == "MainMenu");
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void Tutorials_MapAndBuilding_WaitForTheirAction_SkipEndsThem()
    {
        Play.NewRun();
        Passed(0).tutorial = true;
        s_SaveData.SaveCurrentProfile();
        s_Map map = Play.Map(1);
        Play.Until(() => s_Tutorial.instance != null);
        Play.Frames(40);
        Assert.Equal(s_TextData.tut_map_0[0].text, s_Tutorial.instance.sTutObjs[0].txt.text);
        // Two clicks here move the map tutorial to stage 2, and clicking the first level, the
        // action it waits for, ends it and starts the level.
        Play.Point(new Vector3(3, 3, 0));
        Play.Click();
        Play.Click();
        Assert.Equal(2, s_Tutorial.instance.stage);
        Play.Click(map.levels[0]);
        Assert.True(s_Tutorial.instance == null);
        Play.Until(() => Play.Scene == "Location_0");

        Play.NewRun();
        Passed(0).tutorial = true;
        s_SaveData.SaveCurrentProfile();
        Play.Map(1);
        // Skipping ends the map tutorial and clears the flag in the save data.
        Play.SkipTutorial();
        Assert.True(s_Tutorial.instance == null);
        Assert.False(s_Player.saveData.tutorial);

        // the building tutorial: after the first level, when the results lead to the building screen
        Play.NewRun();
        s_profileData player = Passed(0);
        player.tutorial = true;
        s_Player.InitializeMatchedCardGroup(0, 4, 3, 6);
        s_Player.SaveMatchedCardGroupMaxCompleted(0, 3, 2);
        s_SaveData.SaveCurrentProfile();
        Play.Level(0);
        Play.ThroughDialog();
        Play.Dealt();
        // No tutorial runs during the level itself.
        Assert.True(s_Tutorial.instance == null);
        Play.ClearLevel();
        // The wait covers both the continue button appearing and input being unblocked before it
        // is clicked.
        Play.Until(() => s_Game.instance.sResults.buttonContinue.gameObject.activeInHierarchy && !s_Common.inputIsBlocked);
        Play.Click(s_Game.instance.sResults.buttonContinue, 60);
        Play.Until(() => s_Tutorial.instance != null);
        Play.Frames(40);
        Assert.Equal(s_TextData.tut_building_0[0].text, s_Tutorial.instance.sTutObjs[0].txt.text);
        // Three clicks at this point run the building tutorial to its end.
        Play.Point(new Vector3(3, 1, 0));
        Play.Click();
        Play.Click();
        Play.Click();
        Assert.True(s_Tutorial.instance == null);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void MapCheats_WhenOn_AddCoinsAndManaAndOpenLevels_WhenOffNoPanel()
    {
        Play.NewRun();
        Passed(3);
        s_Map map = Play.Map();
        // With cheats off, F1 leaves the cheat panel hidden.
        Play.Press(KeyCode.F1, 2);
        Assert.False(map.sMapCheats.gameObject.activeSelf);

        Play.NewRun();
        // The flag is set after NewRun, so this run starts with cheats on.
        s_Common.cheats = true;
        s_profileData player = Passed(3);
        map = Play.Map();
        Play.Press(KeyCode.F1, 2);
        Assert.True(map.sMapCheats.gameObject.activeSelf);
        player = s_Player.saveData;
        int money = player.data[0].money, mana = player.data[0].mana;
        Play.Click(map.sMapCheats.transform.Find("buttonCoins"), 2);
        Play.Click(map.sMapCheats.transform.Find("buttonMana"), 2);
        // One click each adds 1000 coins and 10 mana, and the money caption follows.
        Assert.Equal(money + 1000, player.data[0].money);
        Assert.Equal(mana + 10, player.data[0].mana);
        Assert.Equal((money + 1000).ToString(), map.moneyCaption.text);
        Play.Click(map.sMapCheats.transform.Find("buttonLevels"), 2);
        // Opening all levels reloads the map as a new instance; the 90 frames let it settle before
        // level 100 is checked as solved, both on screen and in the saved file.
        Play.Until(() => s_Map.instance != null && s_Map.instance != map);
        Play.Frames(90);
        Assert.Equal(TMapLevelStatus.Solved, s_Map.instance.levels[100].Status);
        Assert.Equal(1, s_SaveData.LoadProfileData(player.fileName, false).data[0].levels[100]);
        Assert.Empty(Engine.Exceptions);
    }
}
