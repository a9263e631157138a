// Test helpers: a fresh run of the engine stand-in with the game's folders, frames, and the player's mouse and keys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
    /// <summary>
    /// Walks up from the test binaries to the first folder that holds src/Assembly-CSharp.csproj,
    /// and throws when it reaches the root without one.
    /// </summary>
    public static readonly string Repo = FindRepo();

    static string FindRepo()
    {
        for (DirectoryInfo d = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); d != null; d = d.Parent)
            if (File.Exists(Path.Combine(d.FullName, "src", "Assembly-CSharp.csproj"))) return d.FullName;
        throw new InvalidOperationException("repository not found");
    }

    // the game's static fields as a new process starts with them
    static readonly List<KeyValuePair<FieldInfo, object>> statics = Statics();

    /// <summary>
    /// Runs every class constructor first, so the snapshot holds the values that static
    /// initialisers give. Open generic types are skipped, and const and readonly fields are left
    /// out because they are never written back.
    /// </summary>
    static List<KeyValuePair<FieldInfo, object>> Statics()
    {
        List<KeyValuePair<FieldInfo, object>> list = new List<KeyValuePair<FieldInfo, object>>();
        foreach (Type t in typeof(s_Common).Assembly.GetTypes())
        {
            if (t.ContainsGenericParameters) continue;
            RuntimeHelpers.RunClassConstructor(t.TypeHandle);
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                if (!f.IsLiteral && !f.IsInitOnly) list.Add(new KeyValuePair<FieldInfo, object>(f, Copy(f.GetValue(null))));
        }
        return list;
    }

    static object Copy(object value)
    {
        // Lists other than arrays are copied through their collection constructor, so a test that
        // adds to a list does not change the snapshot. Arrays and all other values are shared by
        // reference.
        return value is IList && !(value is Array) ? Activator.CreateInstance(value.GetType(), value) : value;
    }

    /// <summary>Clears the engine and the game's static state, points the game at the repository's data and at a new save folder.</summary>
    public static string NewRun()
    {
        // The engine is reset before the statics are restored. Each run then gets its own save
        // folder under a new GUID, so profiles from an earlier test are never seen.
        Engine.Reset();
        foreach (KeyValuePair<FieldInfo, object> f in statics) f.Key.SetValue(null, Copy(f.Value));
        Application.dataPath = Path.Combine(Repo, "src");
        string saves = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", saves);
        Player.Scenes.Desktop(saves);
        // Texts are loaded only after dataPath points at the repository's src, where the text
        // files are read from.
        s_TextData.LoadTexts();
        return saves;
    }

    public static void Frames(int count, float seconds = 1f / 30)
    {
        for (int i = 0; i < count; i++) Engine.Step(seconds);
    }

    /// <summary>Runs frames until the condition holds (at most a minute of game time).</summary>
    public static void Until(Func<bool> condition)
    {
        // 1800 steps of 1/30 s make 60 s of game time. The final assert reports a condition that
        // still fails.
        for (int i = 0; i < 1800 && !condition(); i++) Engine.Step(1f / 30);
        Assert.True(condition(), "condition not reached");
    }

    public static void Click()
    {
        // The button is down for exactly one frame, which is what a click needs.
        Input.Set("mouse 0", true);
        Engine.Step(1f / 30);
        Input.Set("mouse 0", false);
    }

    /// <summary>Boots as the start does and runs until the main menu is open.</summary>
    public static s_MainMenu Menu()
    {
        Player.Scenes.Boot();
        Until(() => Scene == "MainMenu");
        // The frames after the scene change let the menu's opening finish before its buttons are
        // clicked.
        Frames(100);
        return s_MainMenu.instance;
    }

    /// <summary>A saved profile, as the name entry makes it; remembered when asked.</summary>
    public static s_profileData Profile(string name, bool remember = true)
    {
        s_SaveData.CreateNewProfile(name);
        if (remember)
        {
            // Only a remembered profile is written as lastProfile into the common data.
            s_SaveData.lastProfile = s_Player.saveData.fileName;
            s_SaveData.SaveCommonData();
        }
        return s_Player.saveData;
    }

    /// <summary>From the main menu's Play to the map, and the frames of the map's opening.</summary>
    public static s_Map Map(int frames = 90)
    {
        Click(Menu().buttonPlay);
        Until(() => Scene == "Map");
        Frames(frames);
        return s_Map.instance;
    }

    /// <summary>From the main menu to a level, as a click on its map marker goes there; runs until its scene is built.</summary>
    public static void Level(int level)
    {
        Menu();
        s_Game.loadLevel = level;
        // Integer division: every block of levelsInLocation levels shares one location scene.
        s_Game.loadLocation = level / s_Player.levelsInLocation;
        s_Game.doLoad = true;
        s_Fade.ChangeScene("Location_" + s_Game.loadLocation, s_Const.fadeMiddle, true);
        Until(() => Scene == "Location_" + s_Game.loadLocation);
        Frames(1);
    }

    /// <summary>Runs until the cards are dealt and input is free.</summary>
    public static void Dealt()
    {
        // Dealing is over only when the start animation has no cards left, input is unblocked and
        // the game takes input.
        Until(() => s_Level.instance != null && s_Level.instance.startAnimCardsCount <= 0 && !s_Common.inputIsBlocked && s_Game.instance.updateInput);
    }

    /// <summary>The card on the pile.</summary>
    public static s_LevelCard Top { get { return s_Game.instance.sDeck.GetTopCard(); } }

    /// <summary>Gives a card the rank and suit that a test needs, as a level's fixed card has them.</summary>
    public static s_LevelCard Deal(s_LevelCard card, int number, int suit = 0)
    {
        card.cardInfo.number = number;
        card.cardInfo.suit = suit;
        // UpdateCard applies the new rank and suit to the card as shown.
        card.UpdateCard();
        return card;
    }

    /// <summary>Clicks through a dialog of two bubbles, each once it has opened.</summary>
    public static void ThroughDialog()
    {
        Frames(40);
        Click();
        Frames(40);
        Click();
    }

    /// <summary>Waits for the tutorial to open, then clicks its Skip button.</summary>
    public static void SkipTutorial()
    {
        Until(() => s_Tutorial.instance != null);
        Frames(40);
        Click(s_Tutorial.instance.skipButton);
    }

    /// <summary>Clears a level of plain cards: gives the cards ranks that follow one another up from the pile's card,
    /// then plays them pyramid by pyramid, open row first, as the covers allow, all but the given number of last ones.</summary>
    public static void ClearLevel(int leave = 0)
    {
        int rank = s_Game.instance.sDeck.GetTopCard().cardInfo.number;
        List<s_LevelCard> order = new List<s_LevelCard>();
        foreach (s_Group group in s_Level.instance.GetComponentsInChildren<s_Group>())
            foreach (int j in new[] { 3, 4, 5, 1, 2, 0 }) order.Add(group.cards[j]);
        foreach (s_LevelCard card in order)
        {
            // Ranks wrap from 14 back to 2; a pile card of 13 gives 14, 2, 3 and so on.
            rank = rank == 14 ? 2 : rank + 1;
            card.cardInfo.number = rank;
            card.UpdateCard();
        }
        // Each card is played 12 frames apart, and the last leave cards are given ranks but not
        // played.
        for (int i = 0; i < order.Count - leave; i++) Click(order[i], 12);
    }

    /// <summary>Moves the mouse over the object (the centre of its collider, if it has one).</summary>
    public static void Point(Component target)
    {
        BoxCollider2D box = target.GetComponent<BoxCollider2D>();
        // The collider's offset is in local space and is turned into a world point.
        Point(box != null ? target.transform.TransformPoint(box.offset) : target.transform.position);
    }

    public static void Point(Vector3 world)
    {
        Camera cam = Camera.main;
        // orthographicSize is half the view's height in world units, so unit is world units per
        // pixel. A size of 5 on a 600-pixel screen gives 1/60.
        float unit = 2 * cam.orthographicSize / Screen.height;
        // The camera's position maps to the centre of the screen.
        Input.mousePosition = new Vector3((world.x - cam.transform.position.x) / unit + Screen.width / 2f, (world.y - cam.transform.position.y) / unit + Screen.height / 2f, 0);
    }

    /// <summary>A click on the object, then the frames that its panel or message takes to open or close.</summary>
    public static void Click(Component target, int frames = 40)
    {
        Point(target);
        Click();
        Frames(frames);
    }

    public static void Press(KeyCode key, int frames = 40)
    {
        Input.Set(key, true);
        Engine.Step(1f / 30);
        Input.Set(key, false);
        Frames(frames);
    }

    public static void Type(string text)
    {
        Input.inputString = text;
        Engine.Step(1f / 30);
    }

    /// <summary>The message on screen, if any.</summary>
    public static string Message { get { return s_Message.instance == null ? null : s_Message.instance.txt.text; } }

    public static string Scene { get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name; } }
}
