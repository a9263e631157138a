/*
 * Checks the four suit bonuses, the in-game pause menu, and the cheat panel and keys, all inside
 * level 1. Start resets the run and sets both cheat flags. It then saves a profile whose upgrades
 * 5 to 8 are on and whose four bonus charges are full or empty, and waits for the deal plus 40
 * frames. Tests read the save the game is holding at that point, so changes the game makes show up
 * in their asserts.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// J24 suit bonuses, J25 in-game menu, J17 cheats in a level
public class PlayMenuTests
{
    static s_profileData Start(bool charged = false, bool cheats = false)
    {
        Play.NewRun();
        // Both cheat flags take the one argument and are set before the profile and level load.
        s_Common.cheats = s_Common.cheatKeys = cheats;
        s_profileData player = Play.Profile("Ann");
        player.difficultyWasChosen = true;
        player.tutorial = false;
        player.data[0].levels[0] = 2;
        // Slot i covers bonus i: upgrades[5 + i] and bonuses[i], charged writes 1, otherwise 0.
        for (int i = 0; i < 4; i++)
        {
            player.data[0].upgrades[5 + i] = 1;
            player.data[0].bonuses[i] = charged ? 1 : 0;
        }
        s_SaveData.SaveCurrentProfile();
        Play.Level(1);
        Play.Dealt();
        Play.Frames(40);
        // Read again after the level has loaded, so asserts look at the profile the game is using.
        return s_Player.saveData;
    }

    static s_LevelCard[] Table { get { return s_Game.instance.sLevel.GetComponentsInChildren<s_LevelCard>(); } }
    static s_LevelCard Top { get { return s_Game.instance.sDeck.GetTopCard(); } }
    static s_Button Bonus(int kind) { return s_Game.instance.sGui.bonuses[kind].activateButton; }

    [Fact]
    public void Bonuses_EachChargedOneDoesItsWork_AnEmptyOneNothing()
    {
        Start();
        s_LevelCard top = Play.Top;
        // With no charge, a click on the bonus panel changes nothing and its activate button stays
        // hidden.
        Play.Click(s_Game.instance.sGui.bonuses[0], 60);
        Assert.Same(top, Play.Top);
        Assert.False(Bonus(0).gameObject.activeInHierarchy);

        s_profileData player = Start(true);
        Play.Click(Bonus(0), 90);
        // After bonus 0 some clickable card matches the pile by CompareCardsNum, and its charge
        // drops to 0.
        Assert.Contains(Table, c => c.Clickable && s_Game.instance.CompareCardsNum(c.cardInfo.number, Play.Top.cardInfo.number));
        Assert.Equal(0, player.data[0].bonuses[0]);
        Assert.False(s_Game.instance.sGui.bonuses[0].IsActive);

        int left = s_Level.instance.GetLevelCardsLeft();
        // Zero frames, so the test can catch the two lightning objects and check that input is off
        // while they run.
        Play.Click(Bonus(1), 0);
        Play.Until(() => Object.FindObjectsOfType<s_ChainLightning>().Length == 2);
        Assert.False(s_Game.instance.updateInput);
        Play.Frames(120);
        // The lightning removes three cards: a table of left cards ends at left - 3.
        Assert.Equal(left - 3, s_Level.instance.GetLevelCardsLeft());
        Assert.False(s_Game.instance.sGui.bonuses[1].IsActive);

        // The list is captured once, so before and after read the same card objects.
        System.Collections.Generic.List<s_LevelCard> shuffled = s_Level.instance.GetCardsForShuffle();
        string[] before = shuffled.Select(c => c.cardInfo.number + "/" + c.cardInfo.suit).ToArray();
        Play.Click(Bonus(2), 90);
        string[] after = shuffled.Select(c => c.cardInfo.number + "/" + c.cardInfo.suit).ToArray();
        Assert.NotEqual(before, after);
        // Sorted, the two lists match: the shuffle moves ranks and suits among the same cards
        // without adding or losing any.
        Assert.Equal(before.OrderBy(x => x), after.OrderBy(x => x));
        Assert.False(s_Game.instance.sGui.bonuses[2].IsActive);

        Play.Click(Bonus(3), 2);
        // Bonus 3 puts an asteroid on the cursor; the next click on an available plain card
        // removes it.
        Assert.Equal(TPickedObject.Asteroid, s_Cursor.instance.picked);
        s_LevelCard target = Table.First(c => c.isAvaliable() && c.cardInfo.kind == TCardKind.None);
        Play.Click(target, 90);
        Assert.False(target.gameObject.activeSelf);
        Assert.Equal(0, player.data[0].bonuses[3]);

        // the asteroid on one of the last two cards leaves the end of the table, and its combo, to the last one
        Start(true);
        // ClearLevel plays every card but the last two, so the asteroid lands near the end of the
        // table.
        Play.ClearLevel(2);
        float multiplier = s_Game.instance.multiplier;
        Play.Click(Bonus(3), 2);
        Play.Click(s_Level.instance.GetComponentsInChildren<s_Group>()[3].cards[1], 90);
        Assert.Equal(1, s_Level.instance.GetLevelCardsLeft());
        // The multiplier is unchanged, so the asteroid's removal gave no combo.
        Assert.Equal(multiplier, s_Game.instance.multiplier);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void InGameMenu_PausesAndContinues_ReplayRestarts_OptionsOpen_MapAndMenuAskFirst()
    {
        Start();
        s_IGM igm = s_Pause.instance.sIgm;
        Play.Click(s_Game.instance.sGui.menuButton);
        Assert.True(igm.gameObject.activeSelf);
        // Opening the menu pauses the game through a time scale of 0, and Continue sets it back to
        // 1.
        Assert.Equal(0f, Time.timeScale);
        Play.Click(igm.sButtonContinue);
        Assert.False(igm.gameObject.activeSelf);
        Assert.Equal(1f, Time.timeScale);

        // Escape opens the same menu, as the next click on its Options button shows.
        Play.Press(KeyCode.Escape);
        Play.Click(igm.sButtonOptions);
        Assert.True(s_Pause.instance.sOptions.gameObject.activeSelf);
        Play.Click(s_Pause.instance.sOptions.buttonApply);
        Play.Click(igm.sButtonReplay);
        Assert.Equal(s_TextData.msg_replay.text, Play.Message);
        s_Game game = s_Game.instance;
        // button0 confirms the replay; a new s_Game instance on level 1 and a time scale of 1 show
        // it restarted.
        Play.Click(s_Message.instance.button0, 60);
        Assert.NotSame(game, s_Game.instance);
        Assert.Equal(1, s_Level.instance.level);
        Assert.Equal(1f, Time.timeScale);
        Play.Dealt();

        // igm was taken before the replay and is used again after it, so the test relies on the
        // same menu object surviving the reload.
        Play.Click(s_Game.instance.sGui.menuButton);
        Play.Click(igm.sButtonMap);
        Assert.Equal(s_TextData.msg_exittomap.text, Play.Message);
        // button1 declines the map question: the message closes and the level stays.
        Play.Click(s_Message.instance.button1);
        Assert.Null(Play.Message);
        Play.Click(igm.sButtonExit);
        Assert.Equal(s_TextData.msg_exittomenu.text, Play.Message);
        // button0 confirms leaving, and the game goes to the main menu.
        Play.Click(s_Message.instance.button0);
        Play.Until(() => Play.Scene == "MainMenu");
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void Cheats_WhenOn_PanelAndKeysAddAndFill_WhenOffNothing()
    {
        s_profileData player = Start();
        // With cheats off, F1 held for one frame leaves the panel hidden.
        Input.Set(KeyCode.F1, true);
        Play.Frames(1);
        Input.Set(KeyCode.F1, false);
        Assert.False(s_Game.instance.sGui.sGameCheats.gameObject.activeSelf);

        player = Start(false, true);
        Play.Press(KeyCode.F1, 2);
        s_gameCheats cheats = s_Game.instance.sGui.sGameCheats;
        Assert.True(cheats.Visible);
        // The open panel pauses the game; Bonuses closes it and resumes.
        Assert.Equal(0f, Time.timeScale);
        int money = player.data[0].money, mana = player.data[0].mana;
        Play.Click(cheats.transform.Find("buttonCoins"), 2);
        Play.Click(cheats.transform.Find("buttonMana"), 2);
        // Coins add 1000 money and Mana adds 10 mana to the live profile.
        Assert.Equal(money + 1000, player.data[0].money);
        Assert.Equal(mana + 10, player.data[0].mana);
        Play.Click(cheats.transform.Find("buttonBonuses"), 2);
        Assert.False(cheats.Visible);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(s_Game.instance.sGui.bonuses[2].IsActive);

        int wild = Table.Count(c => c.cardInfo.kind == TCardKind.Wild);
        Input.Set("w", true);
        Play.Frames(1);
        Input.Set("w", false);
        Play.Frames(60);
        // The new wild card counts once, whether it lies on the table or is counted by
        // GetLastIndex.
        Assert.Equal(wild + 1, Table.Count(c => c.cardInfo.kind == TCardKind.Wild) + s_Game.instance.sWildCards.GetLastIndex());
        Assert.Empty(Engine.Exceptions);
    }
}
