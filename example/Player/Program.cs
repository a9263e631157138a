// The start of the game on the engine stand-in: sets the folders, runs the load-time methods, loads the boot
// scenes and runs frames, printing what happens, until the main menu is open; then prints what it shows.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Player
{
    static class Program
    {
        /// <summary>
        /// Returns 1 if the main menu never appeared or the engine recorded any exception,
        /// otherwise 0.
        /// </summary>
        static int Main()
        {
            // Checks the executable's folder and every parent. Each folder that holds
            // src/Assembly-CSharp.csproj sets the data path, and the loop never breaks, so the
            // match nearest the root wins.
            for (DirectoryInfo d = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); d != null; d = d.Parent)
                if (File.Exists(Path.Combine(d.FullName, "src", "Assembly-CSharp.csproj"))) Application.dataPath = Path.Combine(d.FullName, "src");

            // Runs after the data path is set, because Desktop derives the stubs folder it puts on
            // the PATH from that path. Passing null records nothing to files.
            Scenes.Desktop(null);
            // Both handlers are attached before any game code runs, so logs and sounds from the
            // load-time methods and the boot scenes are printed.
            Engine.Logged += line => Console.WriteLine("log:   " + line);
            AudioSource.Started += s => Console.WriteLine("sound: " + s.name + (s.clip == null ? "" : " (" + s.clip.name + ")"));
            Engine.RunRuntimeInitializeMethods(typeof(s_TextData).Assembly);
            Console.WriteLine("texts: language " + (s_Common.debugLanguage == "" ? Application.systemLanguage.ToString() : s_Common.debugLanguage)
                + ", loaded " + s_TextData.textWereLoaded + ", play button \"" + s_TextData.mm_buttonPlay.text + "\", "
                + s_TextData.dialogs.Count + " dialogs, " + s_TextData.credits.Count + " credit blocks");

            Scenes.Boot();
            string scene = "";
            Sprite logo = null;
            int frames = 0, menuFrames = 0;
            // Each step is 1/30 s. The loop ends after 90 frames in MainMenu (3 s), on a quit
            // request, or after 3000 frames (100 s) in all.
            while (menuFrames < 90 && !Engine.QuitRequested && frames++ < 3000)
            {
                Engine.Step(1f / 30);
                string now = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
                // Only the scene active at the end of each step is compared, so a scene entered
                // and left within one step is never printed.
                if (now != scene)
                {
                    // Clips are counted as LoadSoundData is left, after its loader has had its
                    // frames.
                    if (scene == "LoadSoundData") Console.WriteLine("sound files loaded: " + LoadedClips() + " sound effects");
                    Console.WriteLine("scene: " + (scene = now));
                }
                if (scene == "MainMenu") menuFrames++;
                // The sprite is compared by reference, so each new sprite the splash shows is
                // printed once.
                if (s_SplashScreen.instance != null && s_SplashScreen.instance.logoSprRend.sprite != logo)
                    Console.WriteLine("logo:  " + (logo = s_SplashScreen.instance.logoSprRend.sprite).name);
            }
            float music, sfx;
            Scenes.mixer.GetFloat("musicVolume", out music);
            Scenes.mixer.GetFloat("sfxVolume", out sfx);
            Console.WriteLine(string.Format("volumes: music {0:F1} dB, sfx {1:F1} dB", music, sfx));
            s_MainMenu menu = s_MainMenu.instance;
            if (menu == null)
            {
                Console.WriteLine("stopped before the main menu");
                return 1;
            }
            Console.WriteLine("main menu: \"" + menu.welcomeCaption_0.text + "\" \"" + menu.welcomeCaption_1.text + "\", buttons "
                + string.Join(", ", new[] { menu.buttonPlay, menu.buttonAchievements, menu.buttonOptions, menu.buttonCredits, menu.buttonExtras, menu.buttonExit }.Select(b => b.Text)));
            // If the name entry is inactive and no save data is loaded, nothing about profiles is
            // printed.
            if (menu.sEnterName.gameObject.activeSelf)
                Console.WriteLine("no profile remembered: the name entry is open with \"" + menu.sEnterName.inputFld.text + "\" over the list of " + s_SaveData.profiles.Count + " profiles");
            else if (s_Player.saveData != null)
                Console.WriteLine("profile \"" + s_Player.saveData.playerName + "\" loaded from " + s_SaveData.lastProfile);
            return Engine.Exceptions.Count == 0 ? 0 : 1;
        }

        /// <summary>
        /// Counts the audio sources under s_Audio.instance, including inactive ones, that have a
        /// clip. The instance must already be set.
        /// </summary>
        static int LoadedClips()
        {
            int count = 0;
            foreach (AudioSource source in s_Audio.instance.GetComponentsInChildren<AudioSource>(true))
                if (source.clip != null) count++;
            return count;
        }
    }
}
