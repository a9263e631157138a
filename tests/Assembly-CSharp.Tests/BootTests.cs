/*
 * Drives the game from a fresh run through boot, text loading and audio, and checks the state each
 * stage leaves behind. Each test starts with Play.NewRun, then advances frames, clicks or calls
 * methods directly, so every assertion reads state only after the frames that produce it have run.
 * The first test also requires that the engine recorded no exception during the whole run.
 */
using System.IO;
using UnityEngine;
using Xunit;

// J1 boot, J2 texts, J3 music and sound
public class BootTests
{
    [Fact]
    public void Boot_LoadsSoundsShowsLogosAndGoesToMainMenu()
    {
        Play.NewRun();
        Player.Scenes.Boot();
        Play.Until(() => Play.Scene == "Splash");

        AudioClip click = s_Audio.instance.sfx.sfx_button_click.clip;
        // Both sides go through Path.GetFullPath, so a relative repository root or mixed
        // separators still compare equal to the clip's absolute file.
        Assert.Equal(Path.GetFullPath(Path.Combine(Play.Repo, "Sound And Music", "Sfx", "sfx_button_click.ogg")), Path.GetFullPath(click.file));
        // Sound arrays are filled by index, so element 3 of sfx_bonusActivate must hold the clip
        // whose name ends in _3.
        Assert.Equal("sfx_bonusActivate_3", s_Audio.instance.sfx.sfx_bonusActivate[3].clip.name);

        // Two frames give the splash scene time to show its first logo before it is checked.
        Play.Frames(2);
        Assert.Equal("logo_0", s_SplashScreen.instance.logoSprRend.sprite.name);
        Assert.True(s_SplashScreen.instance.logoObj.activeSelf);

        // Each click, a few frames after the last, moves the splash on; after the third the logo
        // is hidden and the next screen is shown.
        Play.Frames(10);
        Play.Click();
        Play.Frames(5);
        Play.Click();
        Play.Frames(5);
        Play.Click();
        Assert.False(s_SplashScreen.instance.logoObj.activeSelf);
        Assert.True(s_SplashScreen.instance.cydatecObj.activeSelf);

        Play.Until(() => Play.Scene == "MainMenu");
        float music;
        // GetFloat returns false when the mixer exposes no parameter of that name, so this also
        // checks that musicVolume exists.
        Assert.True(Player.Scenes.mixer.GetFloat("musicVolume", out music));
        Assert.Equal(s_Common.GetMusicVolume(), music);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void Texts_LoadFromShippedFilesAndShowOnButtonsAndCaptions()
    {
        Play.NewRun();
        Player.Scenes.LoadSoundData();
        // The shipped texts are read right after LoadSoundData, with no separate text loading
        // call.
        Assert.Equal("Play", s_TextData.mm_buttonPlay.text);

        GameObject go = new GameObject("button");
        s_Button button = go.AddComponent<s_Button>();
        // The button's text object is assigned directly and then parented under it, so
        // AssignTextData has a target to write to.
        button.txt = new GameObject("text").AddComponent<TMPro.TextMeshPro>();
        button.txt.transform.SetParent(go.transform);
        button.AssignTextData(s_TextData.mm_buttonOptions);
        Assert.Equal("Options", button.txt.text);

        s_Caption caption = new GameObject("caption").AddComponent<s_Caption>();
        caption.txt = caption.gameObject.AddComponent<TMPro.TextMeshPro>();
        // The welcome text holds a format placeholder; filling it with "Ann" gives "Welcome,
        // Ann!", which the caption must show as given and centred.
        caption.AssignText(s_TextData.mm_welcomeMessage_0, string.Format(s_TextData.mm_welcomeMessage_0.text, "Ann"));
        Assert.Equal("Welcome, Ann!", caption.text);
        Assert.Equal(TMPro.TextAlignmentOptions.Center, caption.txt.alignment);

        // a comment between the sections of a text file is passed over
        s_TextData.LoadTextsFrom("<?xml version=\"1.0\"?>\n<Texts><!-- menu --><MainMenu mm_buttonPlay=\"Start\"/></Texts>", "<?xml version=\"1.0\"?>\n<Params><MainMenu/></Params>");
        // The value differs from the shipped "Play", which proves the new texts replaced the
        // loaded ones.
        Assert.Equal("Start", s_TextData.mm_buttonPlay.text);
    }

    [Fact]
    public void Music_StartsFadesInFollowsVolumeAndPauses_SfxPlay()
    {
        Play.NewRun();
        Player.Scenes.LoadSoundData();
        s_MusicAndAmbience music = s_MusicAndAmbience.instance;
        Assert.True(music.music.isPlaying);
        Play.Frames(30);
        // Thirty frames in, the music is still fading in, so its volume is checked against a range
        // rather than an exact value.
        Assert.InRange(music.music.volume, 0.4f, 0.6f);

        s_SaveData.music = 0.5f;
        s_Audio.instance.UpdateVolume();
        float db;
        Player.Scenes.mixer.GetFloat("musicVolume", out db);
        // -6.02 is 20·log10(0.5), so a music setting of 0.5 must reach the mixer as that many
        // decibels, compared to two decimals.
        Assert.Equal(-6.02f, db, 2);

        AudioSource click = s_Audio.instance.sfx.sfx_button_click;
        s_Audio.instance.PlaySfx(click);
        Assert.True(click.isPlaying);

        // Pausing stops the effect and turns on the music's low-pass filter; unpausing resumes the
        // same source and turns the filter off.
        s_Audio.instance.Pause(true);
        Assert.False(click.isPlaying);
        Assert.True(music.lowPassMusic.enabled);
        s_Audio.instance.Pause(false);
        Assert.True(click.isPlaying);
        Assert.False(music.lowPassMusic.enabled);

        // a playlist goes on to its next track, and a fade-out there keeps that track for the scene's return
        GameObject go = new GameObject("playlist");
        // The object stays inactive while the component and its fields are set up, because Unity
        // runs Awake and OnEnable as soon as a component is added to an active object; activating
        // it afterwards starts the playlist with its clips already in place.
        go.SetActive(false);
        s_MusicAndAmbience list = go.AddComponent<s_MusicAndAmbience>();
        list.music = go.AddComponent<AudioSource>();
        list.ambience = go.AddComponent<AudioSource>();
        // The first clip lasts 2 seconds (88200 samples at 44100 Hz) and the second 60 seconds, so
        // the 240 frames that follow are meant to outlast only the first.
        list.musicClips = new[] { AudioClip.Create("first", 44100 * 2, 2, 44100, false), AudioClip.Create("second", 44100 * 60, 2, 44100, false) };
        list.music.clip = list.musicClips[0];
        go.SetActive(true);
        Play.Frames(30 * 8);
        Assert.Same(list.musicClips[1], list.music.clip);
        // Fading out and starting again must keep the second track rather than go back to the
        // first.
        list.FadeOut();
        list.StartPlaying();
        Assert.Same(list.musicClips[1], list.music.clip);
    }
}
