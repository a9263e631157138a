/*
 * Checks what s_Fade and s_Loading do on a scene change: input unblocked, time scale back to 1,
 * and music kept per scene. Map and MainMenu are both built by MusicScene, so each load makes its
 * own music object. The map's track position is read before leaving the map. After coming back
 * through s_Loading, that position is compared with where the track resumes.
 */
using UnityEngine;
using Xunit;

// rules behind scene changes: s_Fade / s_Loading and the music kept per scene
public class SceneChangeTests
{
    [Fact]
    public void Fade_LoadsSceneUnlocksInputAndRestoresMusicOfThatScene()
    {
        Play.NewRun();
        // Both scenes get the same builder, so any difference between them comes from the
        // scene-change code.
        Engine.RegisterScene("Map", MusicScene);
        Engine.RegisterScene("MainMenu", MusicScene);
            UnityEngine.SceneManagement.SceneManager.LoadScene("Map");
            Play.Frames(1);
            s_MusicAndAmbience mapMusic = s_MusicAndAmbience.instance;
            Play.Frames(60);
            // Sixty frames at 1/30 s make 2 s of play, so the track has passed 1.5 s.
            float played = mapMusic.music.time;
            Assert.True(played > 1.5f);

            // Input is blocked and time stopped first, so the asserts after the load show that
            // ChangeScene undid both.
            s_Common.inputIsBlocked = true;
            Time.timeScale = 0;
            s_Fade.ChangeScene("MainMenu", s_Const.fadeMiddle, true);
            Play.Until(() => Play.Scene == "MainMenu");
            Play.Frames(1);
            Assert.False(s_Common.inputIsBlocked);
            Assert.Equal(1f, Time.timeScale);
            Assert.NotSame(mapMusic, s_MusicAndAmbience.instance);
            Play.Frames(60);
            // Unity's overloaded == is true for a destroyed object, so this checks that the map's
            // music was destroyed.
            Assert.True(mapMusic == null);

            s_Loading.ChangeScene("Map");
            Play.Until(() => Play.Scene == "Map");
            Play.Frames(1);
            // The map's track resumes between the saved position and 1.5 s after it, not from the
            // start.
            Assert.InRange(s_MusicAndAmbience.instance.music.time, played, played + 1.5f);
    }

    /// <summary>
    /// Components are added while the object is inactive, so music and ambience are assigned before
    /// the component wakes on SetActive(true). The clip is 44100 * 60 samples at 44100 Hz, 60 s
    /// long.
    /// </summary>
    static void MusicScene()
    {
        GameObject go = new GameObject("MusicAndAmbience");
        go.SetActive(false);
        s_MusicAndAmbience music = go.AddComponent<s_MusicAndAmbience>();
        music.music = go.AddComponent<AudioSource>();
        music.music.clip = AudioClip.Create("theme", 44100 * 60, 2, 44100, false);
        music.ambience = new GameObject("ambience").AddComponent<AudioSource>();
        go.SetActive(true);
    }
}
