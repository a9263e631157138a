/*
 * Checks that each obstacle refuses a click until its own tool or rule clears it, using real
 * levels driven through the Play helpers. Start begins every case from a fresh run and a saved,
 * unlocked profile, then loads the level and waits for the deal. The cases set ranks on the
 * obstacle card and the pile so the card becomes a legal play once it is freed. That way a refusal
 * can only come from the obstacle. Each test ends by checking that the engine recorded no
 * exceptions.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// J23: each obstacle lies open on the level that introduces it and gives way only to its tool or rule
public class ObstacleTests
{
    /// <summary>
    /// Writes the profile before loading the level: difficulty chosen and tutorial off, so the
    /// level opens straight to play. The undos argument goes into upgrades slot 1; the mist case
    /// passes 1 before it uses the undo button.
    /// </summary>
    static void Start(int level, int undos = 0)
    {
        Play.NewRun();
        s_profileData player = Play.Profile("Ann");
        player.difficultyWasChosen = true;
        player.tutorial = false;
        // The bound is inclusive, so Start(3) sets levels[0] through levels[3], four entries.
        for (int i = 0; i <= level; i++) player.data[0].levels[i] = 1;
        player.data[0].upgrades[1] = undos;
        // Saved before Play.Level boots the game through the main menu.
        s_SaveData.SaveCurrentProfile();
        Play.Level(level);
        Play.Dealt();
    }

    static s_LevelCard Find(Func<s_LevelCard, bool> which)
    {
        // First throws when no clickable card matches, so a level without the expected obstacle
        // fails here rather than later.
        return s_Game.instance.sLevel.GetComponentsInChildren<s_LevelCard>().First(c => c.Clickable && which(c));
    }

    static s_LevelCard Kind(TCardKind kind) { return Find(c => c.cardInfo.kind == kind); }

    /// <summary>A plain open card with the rank and suit that a test needs.</summary>
    static s_LevelCard Plain(int number, int suit = 0, s_LevelCard except = null)
    {
        // A card passes only if its info equals, under TCardInfo.Equals, one built from just its
        // own suit and number. The card under test is excluded through except so it is never
        // relabelled.
        s_LevelCard card = Find(c => c != except && c.cardInfo.kind == TCardKind.None && c.cardInfo.Equals(new TCardInfo(c.cardInfo.suit, c.cardInfo.number)));
        return Play.Deal(card, number, suit);
    }

    /// <summary>Clicks a card that its obstacle still holds: it stays on the table.</summary>
    static void Refused(s_LevelCard card)
    {
        Play.Click(card);
        // The card neither reached the pile nor left the table.
        Assert.NotSame(card, Play.Top);
        Assert.True(card.gameObject.activeSelf);
    }

    [Fact]
    public void PickedTools_KeyOpensTheLock_WaterPutsOutTheFire()
    {
        Start(3);
        // The lock gets rank 8 and the pile 7, so the card is one above the pile and only the lock
        // can refuse it.
        s_LevelCard locked = Play.Deal(Find(c => c.cardInfo.locked > 0), 8);
        Play.Deal(Play.Top, 7);
        Refused(locked);
        // Clicking the key card puts the key on the cursor instead of playing it.
        Play.Click(Kind(TCardKind.Key));
        Assert.Equal(TPickedObject.Key, s_Cursor.instance.picked);
        Play.Click(locked);
        Assert.Equal(0, locked.cardInfo.locked);
        Assert.Equal(TPickedObject.None, s_Cursor.instance.picked);
        // Opening the lock does not play the card; a second click does.
        Play.Click(locked);
        Assert.Same(locked, Play.Top);

        // A fresh run again; level 14 repeats the pattern with a burned card and water.
        Start(14);
        s_LevelCard burned = Play.Deal(Find(c => c.cardInfo.burned), 8);
        Play.Deal(Play.Top, 7);
        Refused(burned);
        Play.Click(Kind(TCardKind.Water));
        Assert.Equal(TPickedObject.Water, s_Cursor.instance.picked);
        Play.Click(burned);
        Assert.False(burned.cardInfo.burned);
        Play.Click(burned);
        Assert.Same(burned, Play.Top);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void PlayedTools_AxeBreaksPlanks_ScissorsCutRopes_HammerBreaksTheWall()
    {
        // One of these levels holds a planked card and an axe, the other a tied card and scissors,
        // so the predicate accepts either field.
        foreach (int level in new[] { 5, 6 })
        {
            Start(level);
            // Ranks form a chain: pile 7, tool 6, held card 5, so each click in turn is one rank
            // below the top.
            s_LevelCard held = Play.Deal(Find(c => c.cardInfo.blocked > 0 || c.cardInfo.tied > 0), 5);
            s_LevelCard tool = Play.Deal(Kind(level == 5 ? TCardKind.Axe : TCardKind.Scissors), 6);
            Play.Deal(Play.Top, 7);
            Refused(held);
            Play.Click(tool);
            Assert.Same(tool, Play.Top);
            // Summing both fields checks the obstacle of whichever level is running.
            Assert.Equal(0, held.cardInfo.blocked + held.cardInfo.tied);
            Play.Click(held);
            Assert.Same(held, Play.Top);
        }

        Start(11);
        s_LevelCard walled = Find(c => c.cardInfo.wall > 0);
        Refused(walled);
        // The hammer is played without a rank set, and the wall's removal takes the card off the
        // table.
        Play.Click(Kind(TCardKind.Hummer), 60);
        Assert.Equal(0, walled.cardInfo.wall);
        Assert.False(walled.gameObject.activeSelf);
        // The profile is new in Start, so one destroyed wall gives exactly 1.
        Assert.Equal(1, s_Player.saveData.data[0].wallsDestroyed);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void Rules_FrozenCardTakesTwoPlays_ArmourFallsToTheSuitsOfItsShields()
    {
        Start(8);
        s_LevelCard frozen = Play.Deal(Find(c => c.cardInfo.freezed), 8);
        Play.Deal(Play.Top, 7);
        // The first click clears freezed but leaves the card on the table; the pile's top
        // afterwards has rank 8.
        Play.Click(frozen);
        Assert.NotSame(frozen, Play.Top);
        Assert.Equal(8, Play.Top.cardInfo.number);
        Assert.False(frozen.cardInfo.freezed);
        // A plain 9 goes onto the 8, then the thawed 8 onto the 9.
        Play.Click(Plain(9, 0, frozen));
        Play.Click(frozen);
        Assert.Same(frozen, Play.Top);

        Start(23);
        s_LevelCard armored = Play.Deal(Find(c => c.isArmored()), 8);
        Play.Deal(Play.Top, 7);
        Refused(armored);
        // A plain 6 of suit 0 played onto the pile's 7 strips the spades shield, but the card
        // stays armoured.
        Play.Click(Plain(6, 0, armored));
        Assert.False(armored.cardInfo.armor.spades);
        Assert.True(armored.isArmored());
        // A 7 of suit 3 onto the 6 strips the last shield, and the armoured 8 then fits onto the
        // 7.
        Play.Click(Plain(7, 3, armored));
        Assert.False(armored.isArmored());
        Play.Click(armored);
        Assert.Same(armored, Play.Top);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void OverTheTable_BurningTorchKillsTheSpider_ScytheCutsRoots_LampClearsMist()
    {
        Start(40);
        s_LevelCard wrapped = Play.Deal(Find(c => c.cardInfo.wrapped), 8);
        Play.Deal(Play.Top, 7);
        Refused(wrapped);
        Play.Click(Kind(TCardKind.Torch));
        // The torch must be held before the fire card is clicked for the cursor to hold a burning
        // torch.
        Play.Click(Kind(TCardKind.Fire));
        Assert.Equal(TPickedObject.BurningTorch, s_Cursor.instance.picked);
        // Clicking the spider with the burning torch frees the wrapped card and hides the spider.
        Play.Click(s_Spider.instance.spiderTr, 90);
        Assert.False(wrapped.cardInfo.wrapped);
        Assert.False(s_Spider.instance.gameObject.activeSelf);
        Play.Click(wrapped);
        Assert.Same(wrapped, Play.Top);

        Start(80);
        s_LevelCard rooted = Play.Deal(Find(c => c.cardInfo.rooted > 0), 8);
        Play.Deal(Play.Top, 7);
        Refused(rooted);
        Play.Click(Kind(TCardKind.Scythe));
        // With the scythe held, the click goes to the roots object, not to the card.
        Play.Click(s_Roots.instance, 60);
        Assert.Equal(0, rooted.cardInfo.rooted);
        Play.Click(rooted);
        Assert.Same(rooted, Play.Top);

        // a strong root takes a scythe a hit: the card stays rooted until the last one
        Start(81);
        // Found without Find's Clickable check; this part only counts hits and never plays the
        // card.
        rooted = s_Level.instance.GetComponentsInChildren<s_LevelCard>().First(c => c.cardInfo.rooted > 0);
        Play.Click(Kind(TCardKind.Scythe));
        Play.Click(s_Roots.instance, 60);
        Assert.Equal(1, rooted.cardInfo.rooted);
        Play.Click(Kind(TCardKind.Scythe));
        Play.Click(s_Roots.instance, 60);
        Assert.Equal(0, rooted.cardInfo.rooted);
        // After the second hit no root objects remain under the roots.
        Assert.Empty(s_Roots.instance.GetComponentsInChildren<s_Roots_root>());

        Start(120, 1);
        s_LevelCard misted = Play.Deal(Find(c => c.cardInfo.misted > 0), 8);
        Play.Deal(Play.Top, 7);
        Refused(misted);
        Play.Click(Kind(TCardKind.Lamp));
        // Only 2 frames pass before undo, so undo is pressed while the lamp's work is still
        // running.
        Play.Click(s_Mists.instance.mists[0], 2);
        Play.Click(s_Game.instance.sGui.undoButton, 60);
        // Undo restores the mist count, the mist's full opacity and the unmisted counter to 0.
        Assert.Equal(1, misted.cardInfo.misted);
        Assert.Equal(1f, misted.mistRend_front.color.a);
        Assert.Equal(0, s_Player.saveData.data[0].cardsUnmisted);
        Play.Click(Kind(TCardKind.Lamp));
        // A second lamp, given 60 frames, clears the mist for good.
        Play.Click(s_Mists.instance.mists[0], 60);
        Assert.Equal(0, misted.cardInfo.misted);
        Play.Click(misted);
        Assert.Same(misted, Play.Top);
        Assert.Empty(Engine.Exceptions);
    }
}
