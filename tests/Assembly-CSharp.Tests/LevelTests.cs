/*
 * Starts levels the way the map asks for them and plays them with clicks on cards, the deck and
 * the tutorial, checking game state, saved profile data and captions after each step. The Player
 * helper gives each test a chosen difficulty with tutorials switched off; tests that want the
 * first-level dialog or tutorial set that level's entry back to 0 and save again before starting.
 * OpenCards collects the table cards a click can take right now. Each test ends by requiring that
 * no exception was recorded.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// J15 dialogs, J16 level tutorial, J18-J22: a level asked for as the map asks for it, then played through clicks
public class LevelTests
{
    /// <summary>A remembered profile that has played the first level (so its dialog is seen), tutorials off.</summary>
    static s_profileData Player(int difficulty = 0)
    {
        // Only the entry for the chosen difficulty is marked, and the profile is saved so that
        // loading the level reads these settings.
        s_profileData player = Play.Profile("Ann");
        player.difficultyWasChosen = true;
        player.difficulty = difficulty;
        player.tutorial = false;
        player.data[difficulty].levels[0] = 2;
        s_SaveData.SaveCurrentProfile();
        return player;
    }

    static List<s_LevelCard> OpenCards()
    {
        // A card counts only if it is both clickable and face up; covered or already played cards
        // are left out.
        return s_Game.instance.sLevel.GetComponentsInChildren<s_LevelCard>().Where(c => c.Clickable && c.status == TCardStatus.Opened).ToList();
    }

    /// <summary>Gives a card on the table the rank and suit that a test needs, as a level's fixed card has them.</summary>

    [Fact]
    public void Dialog_OpensBeforeTheFirstLevel_ClicksLeadIntoIt_ASeenDialogIsSkipped()
    {
        Play.NewRun();
        s_profileData player = Player();
        // Clearing the first level's entry makes its dialog appear again.
        player.data[0].levels[0] = 0;
        s_SaveData.SaveCurrentProfile();
        Play.Level(0);
        Assert.NotNull(s_Dialog.instance);
        // While the dialog runs, the game object stays inactive.
        Assert.False(s_Game.instance.gameObject.activeSelf);
        s_DialogObject[] bubbles = s_Dialog.instance.sDialogObjs;
        Assert.Equal(s_TextData.dialogs[0][0].text, bubbles[0].txt.text);
        // Forty frames let each bubble appear before the click that moves on; the second click
        // ends the dialog and the level is dealt.
        Play.Frames(40);
        Play.Click();
        Play.Frames(40);
        Assert.True(bubbles[1].gameObject.activeSelf);
        Play.Click();
        Play.Dealt();
        Assert.True(s_Dialog.instance == null);
        Assert.Equal(0, s_Level.instance.level);

        // A fresh run with the helper's default profile, whose first level is marked, goes
        // straight into the level with no dialog.
        Play.NewRun();
        Player();
        Play.Level(0);
        Assert.True(s_Dialog.instance == null);
        Play.Dealt();
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void StartLevel_LoadsItsFileDealsGroupsAndDeck_ThenFreesInput()
    {
        Play.NewRun();
        Player();
        Play.Level(1);
        // Input stays blocked until the cards are dealt.
        Assert.True(s_Common.inputIsBlocked);
        Play.Dealt();
        s_Group[] groups = s_Game.instance.sLevel.GetComponentsInChildren<s_Group>();
        Assert.Equal(4, groups.Length);
        Assert.All(groups, g => Assert.Equal(6, g.cards.Count));
        Assert.Equal(12, OpenCards().Count);
        Assert.Equal(TCardStatus.DeckOpened, Play.Top.status);
        // 40 - 24 - 1: four groups take 6 cards each and one more is opened on the pile, leaving
        // 15 in the deck.
        Assert.Equal(40 - 24 - 1, s_Game.instance.sDeck.GetCardsLeft());
        // Level index 1 is shown as 2 in the caption.
        Assert.Equal("2", s_Game.instance.sGui.levelCaption.text);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void Tutorial_Level0_WaitsForWhatItAsks_SkipEndsIt_NoneWhenSwitchedOff()
    {
        Play.NewRun();
        s_profileData player = Player();
        player.data[0].levels[0] = 0;
        player.tutorial = true;
        s_SaveData.SaveCurrentProfile();
        Play.Level(0);
        Play.ThroughDialog();
        Play.Until(() => s_Tutorial.instance != null);
        Play.Frames(40);
        s_Tutorial tutorial = s_Tutorial.instance;
        Assert.Equal(s_TextData.tut_level_0[0].text, tutorial.sTutObjs[0].txt.text);

        // In group 3 the card at index 3 is the 6 the tutorial asks for; clicking the card at
        // index 5 first must neither advance the stage nor remove that card.
        s_LevelCard[] groups3 = s_Game.instance.sLevel.GetComponentsInChildren<s_Group>()[3].cards.ToArray();
        s_LevelCard other = groups3[5], asked = groups3[3];
        Assert.Equal(6, asked.cardInfo.number);
        Play.Click(other);
        Assert.Equal(0, tutorial.stage);
        Assert.True(other.gameObject.activeSelf);
        Play.Click(asked);
        Play.Until(() => tutorial.stage == 2);
        Assert.Same(asked, Play.Top);

        // A click at this point moves stage 2 to 3; the deck click then leads on to stage 5, and
        // one more click there ends the tutorial.
        Play.Point(new Vector3(0, -1.5f, 0));
        Play.Click();
        Assert.Equal(3, tutorial.stage);
        Play.Click(s_Game.instance.sDeck.deckTr);
        Play.Until(() => tutorial.stage == 5);
        Play.Point(new Vector3(0, -1.5f, 0));
        Play.Click();
        Play.Frames(1);
        Assert.True(s_Tutorial.instance == null);
        Assert.False(s_Common.isTutorialNow);

        Play.NewRun();
        player = Player();
        player.data[0].levels[0] = 0;
        player.tutorial = true;
        s_SaveData.SaveCurrentProfile();
        // With dialogs off, the level starts without the dialog, so the tutorial can be skipped
        // right away.
        s_Common.showDialogs = false;
        Play.Level(0);
        Play.SkipTutorial();
        Assert.True(s_Tutorial.instance == null);
        // Skipping also clears the tutorial flag in the current profile's save data.
        Assert.False(s_Player.saveData.tutorial);

        Play.NewRun();
        // With the tutorial left off, no tutorial appears even 30 frames after dealing.
        player = Player();
        player.data[0].levels[0] = 0;
        s_SaveData.SaveCurrentProfile();
        s_Common.showDialogs = false;
        Play.Level(0);
        Play.Dealt();
        Play.Frames(30);
        Assert.True(s_Tutorial.instance == null);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void Match_OneRankAboveOrBelowGoesToThePile_CoversOpen_ResourcesSuitAndComboCount()
    {
        Play.NewRun();
        s_profileData player = Player();
        player.data[0].upgrades[5] = 1;
        s_SaveData.SaveCurrentProfile();
        Play.Level(1);
        Play.Dealt();
        s_Group[] groups = s_Game.instance.sLevel.GetComponentsInChildren<s_Group>();
        s_LevelCard[] g0 = groups[0].cards.ToArray(), g1 = groups[1].cards.ToArray();
        player = s_Player.saveData;
        // The pile top gets rank 13; the run that follows is 14, 2, 3, 4, 5, so 14 is taken on 13
        // and 2 on 14, which means ranks wrap.
        Play.Deal(Play.Top, 13, 2);
        s_LevelCard nine = Play.Deal(g1[4], 9), ace = Play.Deal(g0[3], 14), two = Play.Deal(g0[4], 2), four = Play.Deal(g0[5], 4, 1), five = Play.Deal(g1[3], 5, 1);
        int money = player.data[0].money, mana = player.data[0].mana;

        // 9 is not one rank from 13, so the click leaves the card in place and the combo at 0.
        Play.Click(nine);
        Assert.True(nine.gameObject.activeSelf);
        Assert.Equal(0, s_Game.instance.combo);

        Play.Click(ace);
        Assert.Same(ace, Play.Top);
        Play.Click(two);
        Assert.Same(two, Play.Top);
        // Taking the two cards that covered g0[1] has turned it face up; it is then given rank 3
        // to carry on the run.
        Assert.Equal(TCardStatus.Opened, g0[1].status);
        Play.Deal(g0[1], 3);
        Play.Click(g0[1]);
        Assert.Same(g0[1], Play.Top);
        Play.Click(four);
        Play.Click(five);
        Assert.Same(five, Play.Top);
        // Five cards played in a row (14, 2, 3, 4, 5) give a combo of 5.
        Assert.Equal(5, s_Game.instance.combo);
        Assert.Equal(0.3f, player.data[0].bonuses[0], 3);
        // The 60 frames let the rewards arrive before the test expects money up by twice
        // s_Const.bonusCoins and mana up by one, with the caption matching.
        Play.Frames(60);
        Assert.Equal(money + 2 * s_Const.bonusCoins, player.data[0].money);
        Assert.Equal(mana + 1, player.data[0].mana);
        Assert.Equal((mana + 1).ToString(), s_Game.instance.sGui.manaCaption.text);

        // After a deck draw the multiplier is expected at 1.1, and its caption shows the same
        // value.
        Play.Click(s_Game.instance.sDeck.deckTr, 60);
        Assert.Equal(1.1f, s_Game.instance.multiplier, 3);
        Assert.Equal("1.1", s_Game.instance.sGui.multiplierCaption.text);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void Deck_ClickDrawsTheNextCard_TimedModeDrawsWhenTheMoveTimeRunsOut()
    {
        Play.NewRun();
        // Difficulty 1 is the timed mode, as the timed button on the new-game panel saves it.
        Player(1);
        Play.Level(1);
        Play.Dealt();
        s_Deck deck = s_Game.instance.sDeck;
        int left = deck.GetCardsLeft();
        s_LevelCard next = deck.GetLastDeckCard();
        Play.Click(deck.deckTr, 1);
        Play.Point(new Vector3(0, -1.5f, 0));
        Play.Frames(20);
        // Twenty frames after the draw, the next deck card is on the pile and one unit of move
        // time has gone from the caption.
        Assert.Same(next, Play.Top);
        Assert.Equal(TCardStatus.DeckOpened, next.status);
        Assert.Equal(left - 1, deck.GetCardsLeft());
        Assert.Equal((s_Const.moveTime - 1).ToString(), s_Game.instance.sGui.timeCaption.text);

        // The timer is counted as 30 frames per unit: three units short of the full time no card
        // has been drawn, and four units later one draw has happened by itself.
        Play.Frames(30 * (s_Const.moveTime - 3));
        Assert.Equal(left - 1, deck.GetCardsLeft());
        Play.Frames(30 * 4);
        Assert.Equal(left - 2, deck.GetCardsLeft());
        // The timer starts again after that draw, so it is back near the full move time.
        Assert.InRange(s_Player.time, s_Const.moveTime - 2, s_Const.moveTime);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void Undo_TakesBackTheLastMove_AsOftenAsTheUpgradeAllows()
    {
        Play.NewRun();
        s_profileData player = Player();
        // One level of the undo upgrade gives one undo, shown as "1" on the button.
        player.data[0].upgrades[1] = 1;
        s_SaveData.SaveCurrentProfile();
        Play.Level(1);
        Play.Dealt();
        s_LevelCard[] g0 = s_Game.instance.sLevel.GetComponentsInChildren<s_Group>()[0].cards.ToArray();
        s_LevelCard pile = Play.Deal(Play.Top, 7), eight = Play.Deal(g0[3], 8), six = Play.Deal(g0[4], 6);
        Vector3 at = eight.transform.position;
        s_Button undo = s_Game.instance.sGui.undoButton;
        Assert.Equal("1", undo.Text);

        Play.Click(eight);
        // Undo puts the 8 back on the table face up at its old position and the 7 on the pile
        // again; with no undos left the button is disabled.
        Play.Click(undo, 60);
        Assert.Same(pile, Play.Top);
        Assert.Equal(TCardStatus.Opened, eight.status);
        Assert.Equal(at, eight.transform.position);
        Assert.Equal(0, s_Game.instance.undosLeft);
        Assert.True(undo.Disabled);

        Play.Click(six);
        // A second undo does nothing, so the 6 stays on top.
        Play.Click(undo, 60);
        Assert.Same(six, Play.Top);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void WildCards_FanOutInHand_AClickPlaysOne_AJokerTakesAnyRank()
    {
        Play.NewRun();
        s_profileData player = Player();
        // Wild cards 15 and 12 go into the hand in that order.
        player.data[0].wildCards.AddRange(new[] { 15, 12 });
        s_SaveData.SaveCurrentProfile();
        Play.Level(1);
        Play.Dealt();
        s_LevelCard[] hand = s_Game.instance.sWildCards.GetComponentsInChildren<s_LevelCard>();
        Assert.Equal(new[] { 15, 12 }, hand.Select(c => c.cardInfo.number));
        Assert.All(hand, c => Assert.Equal(TCardStatus.WildInDeck, c.status));

        // The point is left of centre in the first card's own space, so the click lands on that
        // card of the fanned hand.
        Play.Point(hand[0].transform.TransformPoint(new Vector3(-0.4f, 0, 0)));
        Play.Click();
        Play.Frames(60);
        Assert.Same(hand[0], Play.Top);
        Assert.Equal(1, s_Game.instance.sWildCards.GetLastIndex());
        // With card 15 on the pile, any face-up table card, here given rank 9, is accepted.
        s_LevelCard any = Play.Deal(OpenCards()[0], 9);
        Play.Click(any);
        Assert.Same(any, Play.Top);
        // The played wild card is removed from the saved list, leaving only 12.
        Assert.Equal(new[] { 12 }, s_Player.saveData.data[0].wildCards);
        Assert.Empty(Engine.Exceptions);
    }
}
