// The host's part of the boot scenes: the objects that Unity's scene files would hold, built from the game's
// own components and wired as the scenes wire them. Art and sound are blank placeholders; the animation
// clips carry the events that the scripts expect.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;

namespace Player
{
    public static partial class Scenes
    {
        public static readonly AudioMixer mixer = new AudioMixer { name = "Master" };

        /// <summary>The Windows desktop that the game runs on, as its stand-ins play it: the game's window is the host's
        /// (user32), Explorer is on the PATH, and the registry has the desktop key that Windows always has. When a
        /// folder is given, what the stand-ins record goes to files there (user32.txt, explorer.txt).</summary>
        public static void Desktop(string records)
        {
            Environment.SetEnvironmentVariable("USER32_WINDOW", s_Const.appWindowName);
            if (records != null)
            {
                Directory.CreateDirectory(records);
                Environment.SetEnvironmentVariable("USER32_STATE", Path.Combine(records, "user32.txt"));
                Environment.SetEnvironmentVariable("EXPLORER_LOG", Path.Combine(records, "explorer.txt"));
            }
            string stubs = Path.GetFullPath(Path.Combine(Application.dataPath, "..", "stubs"));
            if (!Environment.GetEnvironmentVariable("PATH").StartsWith(stubs))
                Environment.SetEnvironmentVariable("PATH", stubs + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
            Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Control Panel\Desktop").Close();
        }

        /// <summary>Registers the boot scenes and loads the first one: the sound loader.</summary>
        public static void Boot()
        {
            Engine.RegisterScene("LoadSoundData", LoadSoundData);
            // the resolution scene's own script is not among the game's files: it goes on to the splash
            Engine.RegisterScene("ChangeResolution", () => UnityEngine.SceneManagement.SceneManager.LoadScene("Splash"));
            Engine.RegisterScene("Splash", Splash);
            Engine.RegisterScene("MainMenu", MainMenu);
            Engine.RegisterScene("Map", Map);
            for (int n = 0; n < s_Player.locationsCount_ce; n++)
            {
                int location = n;
                Engine.RegisterScene("Location_" + n, () => Location(location));
            }
            UnityEngine.SceneManagement.SceneManager.LoadScene("LoadSoundData");
        }

        /// <summary>First scene: the objects that live on (common data with the prefabs, sound effects, music) and the sound loader.</summary>
        public static void LoadSoundData()
        {
            GameObject common = new GameObject("Common");
            common.SetActive(false);
            s_Common sCommon = common.AddComponent<s_Common>();
            sCommon.sCommonPrefabs = common.AddComponent<s_CommonPrefabs>();
            sCommon.sCommonPrefabs.messages = Messages();
            sCommon.sCommonPrefabs.pNewAward = NewAward();
            sCommon.sCommonPrefabs.dialogs = Dialogs();
            sCommon.sCommonPrefabs.pDialogsTemplateSprites = Ui.Blanks("dialog", 6);
            sCommon.sCommonPrefabs.tutorials = Tutorials();
            sCommon.sCommonPrefabs.pTutorialTemplateSprites = Ui.Blanks("tutorial", 6);
            LevelPrefabs(common.AddComponent<s_Prefabs>());
            sCommon.curves = new[]
            {
                Curve(0, 0, 1, 1), Curve(0, 0, 0.5f, 1, 1, 0), Curve(0, 0, 1, 2), Curve(0, 1, 1, 0), Curve(0, 0, 1, 1), Curve(0, 0, 0.5f, 1, 1, 0)
            };
            common.SetActive(true);

            GameObject audio = new GameObject("Audio");
            audio.SetActive(false);
            s_Audio sAudio = audio.AddComponent<s_Audio>();
            sAudio.mixer = mixer;
            object sfx = new TSfxNames();
            foreach (FieldInfo f in typeof(TSfxNames).GetFields())
            {
                if (f.FieldType == typeof(AudioSource)) f.SetValue(sfx, Source(audio.transform, f.Name));
                else f.SetValue(sfx, new[] { Source(audio.transform, f.Name + "_0"), Source(audio.transform, f.Name + "_1"), Source(audio.transform, f.Name + "_2"), Source(audio.transform, f.Name + "_3") });
            }
            sAudio.sfx = (TSfxNames)sfx;
            audio.SetActive(true);

            Music("logo_music");

            new GameObject("LoadSoundData").AddComponent<s_LoadSoundData>();
        }

        /// <summary>A scene's music and ambience: one track of a minute.</summary>
        static void Music(string track)
        {
            GameObject music = Ui.Root("MusicAndAmbience");
            s_MusicAndAmbience sMusic = music.AddComponent<s_MusicAndAmbience>();
            sMusic.music = Source(music.transform, "music");
            sMusic.music.clip = AudioClip.Create(track, 44100 * 60, 2, 44100, false);
            sMusic.ambience = Source(music.transform, "ambience");
            sMusic.lowPassMusic = sMusic.music.gameObject.AddComponent<AudioLowPassFilter>();
            sMusic.lowPassAmbience = sMusic.ambience.gameObject.AddComponent<AudioLowPassFilter>();
            sMusic.lowPassMusic.enabled = sMusic.lowPassAmbience.enabled = false;
            music.SetActive(true);
        }

        /// <summary>The splash: publisher logos found in Logos/, then the developer's logo.</summary>
        public static void Splash()
        {
            Ui.Camera();

            GameObject splash = new GameObject("SplashScreen");
            splash.SetActive(false);
            s_SplashScreen sSplash = splash.AddComponent<s_SplashScreen>();

            GameObject logo = Ui.Child(splash.transform, "logo");
            sSplash.logoObj = logo;
            sSplash.logoSprRend = logo.AddComponent<SpriteRenderer>();
            sSplash.sLogo = logo.AddComponent<s_Logo>();
            sSplash.sLogo.anim = logo.AddComponent<Animation>();
            sSplash.sLogo.anim.AddClip(Ui.Clip("logo", 3, "StartEvent", 0, "MiddleEvent", 1, "StartFadeOutEvent", 2, "FinishEvent", 3), "logo");
            sSplash.sLogo.anim.AddClip(Ui.Clip("logo_middle", 2, "MiddleEvent", 0, "StartFadeOutEvent", 1, "FinishEvent", 2), "logo_middle");
            sSplash.sLogo.anim.AddClip(Ui.Clip("logo_fadeout", 1, "StartFadeOutEvent", 0, "FinishEvent", 1), "logo_fadeout");
            logo.SetActive(false);

            GameObject cydatec = Ui.Child(splash.transform, "cydatec");
            s_CYDATEC_Logo sCydatec = cydatec.AddComponent<s_CYDATEC_Logo>();
            sSplash.cydatecObj = cydatec;
            sSplash.sCydatec = sCydatec;
            sCydatec.mixer = mixer;
            sCydatec.sfx = Source(cydatec.transform, "sfx");
            sCydatec.anim = cydatec.AddComponent<Animation>();
            sCydatec.anim.AddClip(Ui.Clip("cydatec_logo_0", 4.5f, "PlaySoundEvent", 0.2f, "CanSkipEvent", 0.5f, "MiddleEvent", 2, "PreFinishEvent", 3.5f, "FinishEvent", 4.5f), "cydatec_logo_0");
            sCydatec.anim.AddClip(Ui.Clip("cydatec_logo_middle", 2.5f, "MiddleEvent", 0, "PreFinishEvent", 1.5f, "FinishEvent", 2.5f), "cydatec_logo_middle");
            sCydatec.anim.AddClip(Ui.Clip("cydatec_logo_prefinish", 1, "PreFinishEvent", 0, "FinishEvent", 1), "cydatec_logo_prefinish");
            GameObject grain = Ui.Child(cydatec.transform, "grain");
            grain.AddComponent<s_CYDATEC_Grain>().material = new Material();
            cydatec.SetActive(false);

            splash.SetActive(true);
        }

        static AudioSource Source(Transform parent, string name)
        {
            return Ui.Child(parent, name).AddComponent<AudioSource>();
        }

        static AnimationCurve Curve(params float[] timeValue)
        {
            Keyframe[] keys = new Keyframe[timeValue.Length / 2];
            for (int i = 0; i < keys.Length; i++) keys[i] = new Keyframe(timeValue[2 * i], timeValue[2 * i + 1]);
            return new AnimationCurve(keys);
        }
    }
}
