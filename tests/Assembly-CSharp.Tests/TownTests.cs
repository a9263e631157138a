/*
 * Drives the game through its town features (the level results screen, the map shop and the
 * per-town building screen) and checks both the visible UI and the saved profile. Player and Build
 * seed a profile before a test starts. Screen and ClearedLevel wait until a screen is shown and
 * input is unblocked before returning it. Each test starts with Play.NewRun, acts only through
 * clicks and pointer moves, and ends by checking that the engine logged no exceptions.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// J26 results, J27 shop, J28 building screen
public class TownTests
{
    /// <summary>A remembered profile that has passed the given levels; towns before the last one built when asked.</summary>
    static s_profileData Player(int passed, int builtTowns = 0, int mana = 0, int money = 0)
    {
        // Marks each passed level with 2 and sets lastLevel to the count, so Player(3) leaves
        // levels 0–2 passed and lastLevel 3. The profile is saved at the end, so later loads and
        // scenes see these values.
        s_profileData player = Play.Profile("Ann");
        player.difficultyWasChosen = true;
        player.tutorial = false;
        for (int i = 0; i < passed; i++) player.data[0].levels[i] = 2;
        player.data[0].lastLevel = passed;
        player.data[0].mana = mana;
        player.data[0].money = money;
        // int.MaxValue makes Build leave no step unmade, so each of the first builtTowns towns is
        // fully built and marked completed.
        for (int t = 0; t < builtTowns; t++) Build(player, t, int.MaxValue);
        s_SaveData.SaveCurrentProfile();
        return player;
    }

    /// <summary>Marks a town's build steps as made, all but the given number of last ones.</summary>
    static void Build(s_profileData player, int town, int allBut)
    {
        // Holds the step count of each town, one entry per town index. Each step gets an int[2]
        // pair whose full value is { 2, 2 }.
        int[] stages = { 5, 4, 5, 6, 8, 2, 2 };
        int left = allBut == int.MaxValue ? 0 : allBut;
        player.data[0].buildings[town] = new int[stages[town]][];
        for (int s = 0; s < stages[town]; s++) player.data[0].buildings[town][s] = new[] { 2, 2 };
        int[] last = player.data[0].buildings[town][stages[town] - 1];
        // Takes units away from the last step's pair, second slot first. With allBut 1 the pair
        // becomes { 2, 1 }. With 2 it becomes { 2, 0 }. With 3 it becomes { 1, 0 }.
        for (int i = 0; i < left; i++) last[1 - i / 2] -= 1;
        // A town counts as completed only when nothing was left unmade.
        player.data[0].locationsCompleted[town] = left == 0;
    }

    /// <summary>Runs until the scene's building screen is up and free for clicks.</summary>
    static s_BuildingScreen Screen(string scene)
    {
        Play.Until(() => Play.Scene == scene);
        // Waits one frame after the scene switch so the screen's instance belongs to the new scene
        // before its state is polled.
        Play.Frames(1);
        Play.Until(() => s_BuildingScreen.instance.obj.activeSelf && !s_Common.inputIsBlocked);
        return s_BuildingScreen.instance;
    }

    static s_Results ClearedLevel()
    {
        Play.ClearLevel();
        s_Results results = s_Game.instance.sResults;
        // Waits until the continue button is active and input is unblocked, since clicks on the
        // results screen before that would be lost.
        Play.Until(() => results.buttonContinue.gameObject.activeInHierarchy && !s_Common.inputIsBlocked);
        return results;
    }

    [Fact]
    public void Results_ClearedLevelGivesMedalStarsAndCounts_SavesProgress_ReplayContinueMap()
    {
        Play.NewRun();
        // One level is passed and town 0 is built, so level index 1 is the next one to play.
        s_profileData player = Player(1, 1);
        Play.Level(1);
        Play.Dealt();
        int money = s_Player.saveData.data[0].money;
        s_Results results = ClearedLevel();
        Assert.All(results.stars, s => Assert.True(s.gameObject.activeSelf));
        Assert.Equal("Gold", results.captionMedal.text);
        Assert.Equal("Coins", results.captionCoins_title.text);
        Assert.Equal("Level 2", results.captionLevel.text);
        s_profileData saved = s_SaveData.LoadProfileData(player.fileName, false);
        // The cleared level is stored in the saved file as 4, where Player stored passed levels as
        // 2. The last level moves on to 2.
        Assert.Equal(4, saved.data[0].levels[1]);
        Assert.Equal(2, saved.data[0].lastLevel);
        Assert.True(saved.data[0].money > money);

        s_Game game = s_Game.instance;
        Play.Click(results.buttonReplay, 60);
        // Replay rebuilds the game object instead of resetting the old one, so a new s_Game
        // instance is expected for the same level.
        Assert.NotSame(game, s_Game.instance);
        Assert.Equal(1, s_Level.instance.level);
        Play.Dealt();
        results = ClearedLevel();
        Play.Click(results.buttonContinue, 60);
        Play.Until(() => s_Level.instance != null && s_Level.instance.level == 2);

        // Starts a fresh run so the map button is tested from a newly cleared level and not after
        // the continue path.
        Play.NewRun();
        Player(1, 1);
        Play.Level(1);
        Play.Dealt();
        Play.Click(ClearedLevel().buttonMap);
        Play.Until(() => Play.Scene == "Map");
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void Shop_SellsWhatTheCoinsPayFor_RefusesTheRest()
    {
        Play.NewRun();
        s_profileData player = Player(3, 0, 0, 500);
        Play.Click(Play.Map().shopButton);
        s_Shop shop = s_Shop.instance;
        // The shop stops game time while it is open. Closing it must set the time scale back to 1.
        Assert.Equal(0f, Time.timeScale);
        Play.Click(shop.upgrades[1].buyButton, 2);
        player = s_Player.saveData;
        Assert.Equal(300, player.data[0].money);
        Assert.Equal(1, player.data[0].upgrades[1]);
        Assert.True(shop.upgrades[1].levelMarks[0].activeSelf);
        Assert.Equal("300", shop.coinsCaption_0.text);
        // The coins left after the first purchase do not pay for the next upgrade level, so the
        // level stays at 1.
        Play.Click(shop.upgrades[1].buyButton, 2);
        Assert.Equal(1, player.data[0].upgrades[1]);

        Play.Click(shop.buttonWildShop, 60);
        Play.Click(shop.buttonBuyWild, 2);
        Play.Click(shop.buttonBuyJoker, 2);
        // After the wild card and joker purchases, 150 coins are left out of 300, and one wild
        // card is owned.
        Assert.Equal(150, player.data[0].money);
        Assert.Single(player.data[0].wildCards);
        Assert.True(shop.wildCards[0].gameObject.activeSelf);
        s_profileData saved = s_SaveData.LoadProfileData(player.fileName, false);
        Assert.Equal(150, saved.data[0].money);
        Assert.Equal(1, saved.data[0].upgrades[1]);
        Play.Click(shop.closeButton_1);
        Assert.False(shop.shopObj.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void BuildingScreen_PreviewsBuildsForManaAndCompletesAStageWithItsDialog()
    {
        Play.NewRun();
        Player(3, 0, 100);
        Play.Click(Play.Map().locationButton);
        s_BuildingScreen screen = Screen("Location_0");
        Assert.Equal(0, screen.currentStage);
        s_BuildButton first = screen.stages[0].groups[0].buttons[0];
        s_Building building = first.buildingTarget;
        Play.Point(first);
        Play.Frames(2);
        Assert.True(building.previewObj.activeSelf);
        Play.Point(new Vector3(0, 1, 0));
        Play.Frames(2);
        Assert.False(building.previewObj.activeSelf);

        Play.Click(first, 100);
        // The first building costs 3 of the 100 mana.
        Assert.Equal(97, s_Player.saveData.data[0].mana);
        Assert.True(building.completedObj.activeSelf);
        // The first slot of town 0, stage 0, step 0 is saved as 1 once it is built.
        Assert.Equal(1, s_SaveData.LoadProfileData(s_Player.saveData.fileName, false).data[0].buildings[0][0][0]);
        Play.Until(() => !s_Common.inputIsBlocked);
        s_BuildGroup group = screen.stages[0].groups[1];
        // Adds a trailing null button so that the lowest-price search must skip empty entries. It
        // still finds 4 among the unbuilt buttons.
        group.buttons = new[] { group.buttons[0], group.buttons[1], null };
        Assert.Equal(4, screen.GetLowestBuildingPrice());

        // a mask build whose fade objects hold empty slots still builds
        s_Building faded = screen.stages[0].groups[0].buttons[1].buildingTarget;
        s_BuildEffect fx = faded.buildEffect;
        // Sets up the fade-type build effect by hand, with a 4x4 texture as its mask and a
        // cropped-texture display. The null first entries in the fade arrays test that the build
        // skips empty slots.
        fx.buildType = TBuildType.Fade;
        fx.fxs = new ParticleSystem[0];
        fx.sArrayFromImg = fx.gameObject.AddComponent<s_ArrayFromImage>();
        fx.sArrayFromImg.texture = new Texture2D(4, 4);
        fx.maskImage = Sprite.Create(fx.sArrayFromImg.texture, new Rect(0, 0, 4, 4), Vector2.zero, 100);
        fx.sCropedTex = global::Player.Ui.Image(fx.transform, "mask").gameObject.AddComponent<s_CropedTexture>();
        fx.dispTr = fx.sCropedTex.transform;
        faded.fadeInObjects = new[] { null, faded.completedObj.AddComponent<s_BuildingFadeObject>() };
        faded.fadeOutObjects = new[] { null, faded.buildingObj.AddComponent<s_BuildingFadeObject>() };
        foreach (s_BuildButton button in new[] { screen.stages[0].groups[0].buttons[1], screen.stages[0].groups[1].buttons[0], screen.stages[0].groups[1].buttons[1] })
        {
            Play.Click(button, 2);
            // Each click may either open the stage dialog or return to the screen. The loop waits
            // for whichever comes first before the next click.
            Play.Until(() => !s_Common.inputIsBlocked && (s_Dialog.instance != null || screen.obj.activeSelf));
        }
        Play.Until(() => s_Dialog.instance != null);
        Assert.Equal(1, s_Dialog.instance.index);
        Play.ThroughDialog();
        Play.Until(() => screen.obj.activeSelf && !s_Common.inputIsBlocked);
        // Finishing every step of stage 0 and going through its dialog moves the screen to stage
        // 1.
        Assert.Equal(1, screen.currentStage);
        Assert.True(faded.completedObj.activeSelf);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void BuildingScreen_TheLastStepCompletesTheTown_ArrowsMoveBetweenOpenTowns()
    {
        Play.NewRun();
        s_profileData player = Player(45, 1, 100);
        // Town 1 is built except for one unit of its last step, which leaves that pair at { 2, 1
        // }.
        Build(player, 1, 1);
        s_SaveData.SaveCurrentProfile();
        Play.Menu();
        // Opens the location straight from the menu by setting the static flag and changing scene,
        // not through the map button used by the other building test.
        s_Game.buildingMode = true;
        s_Fade.ChangeScene("Location_1", s_Const.fadeMiddle, true);
        s_BuildingScreen screen = Screen("Location_1");
        // Town 1 has four steps, so the screen opens on the last one, index 3.
        Assert.Equal(3, screen.currentStage);
        Play.Click(screen.stages[3].groups[1].buttons[1], 2);
        Play.Until(() => s_Dialog.instance != null);
        Play.ThroughDialog();
        Play.Until(() => Play.Message != null);
        Assert.Equal(s_TextData.msg_locationComplete.text, Play.Message);
        Assert.True(s_Player.saveData.data[0].locationsCompleted[1]);
        Play.Click(s_Message.instance.button0);
        Play.Until(() => screen.obj.activeSelf && !s_Common.inputIsBlocked);

        // Left moves to town 0 and right moves back to town 1. This works because both towns are
        // open.
        Play.Click(screen.leftButton);
        Play.Click(Screen("Location_0").rightButton);
        Play.Click(Screen("Location_1").buttonContinue);
        Play.Until(() => Play.Scene == "Map");
        Assert.Empty(Engine.Exceptions);
    }
}
