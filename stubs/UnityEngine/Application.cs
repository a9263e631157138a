// Stand-in for the Unity engine: not the engine. Time, input, application folders, resources, scenes, log.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale = 1;
        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
            // Advances only by the frame length the host passes; Unity's realtimeSinceStartup
            // follows the system clock, so it also moves within a frame.
            realtimeSinceStartup += dt;
        }
        internal static void Reset() { deltaTime = unscaledDeltaTime = time = realtimeSinceStartup = 0; frameCount = 0; }
    }

    /// <summary>Input is state that the host or a test sets before the next frame; presses last one frame.</summary>
    public static class Input
    {
        static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static Vector3 mousePosition;
        public static string inputString = "";
        public static bool anyKey { get { return held.Count > 0; } }

        /// <summary>Host side: presses (true) or releases (false) a key, mouse button ("mouse 0") or virtual button ("Fire1").</summary>
        public static void Set(string name, bool pressed)
        {
            if (pressed == held.Contains(name)) return;
            if (pressed) { held.Add(name); down.Add(name); } else { held.Remove(name); up.Add(name); }
            string button = name == "mouse 0" ? "Fire1" : name == "mouse 1" ? "Fire2" : name == "escape" ? "Cancel" : null;
            if (button != null) Set(button, pressed);
        }
        public static void Set(KeyCode key, bool pressed) { Set(Name(key), pressed); }
        public static void SetAxis(string name, float value) { axes[name] = value; }

        internal static void EndFrame() { down.Clear(); up.Clear(); inputString = ""; axes.Clear(); }
        internal static void Reset() { EndFrame(); held.Clear(); mousePosition = Vector3.zero; }

        static string Name(KeyCode key)
        {
            if (key >= KeyCode.Alpha0 && key <= KeyCode.Alpha9) return ((int)(key - KeyCode.Alpha0)).ToString();
            return key.ToString().ToLowerInvariant();
        }
        public static bool GetKey(KeyCode key) { return held.Contains(Name(key)); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(Name(key)); }
        /// <summary>
        /// An unknown name gives false in these string overloads; Unity throws an ArgumentException
        /// for a key or button name it doesn't know.
        /// </summary>
        public static bool GetKeyDown(string name) { return down.Contains(name); }
        public static bool GetButtonDown(string name) { return down.Contains(name); }
        public static bool GetButtonUp(string name) { return up.Contains(name); }
        public static bool GetMouseButton(int button) { return held.Contains("mouse " + button); }
        public static bool GetMouseButtonDown(int button) { return down.Contains("mouse " + button); }
        public static bool GetMouseButtonUp(int button) { return up.Contains("mouse " + button); }
        public static float GetAxis(string name) { float v; return axes.TryGetValue(name, out v) ? v : 0; }
        /// <summary>
        /// Held keys stay held here, so GetKey still reports them; Unity returns all buttons and
        /// axes to zero for one frame.
        /// </summary>
        public static void ResetInputAxes() { down.Clear(); up.Clear(); axes.Clear(); }
    }

    public enum KeyCode
    {
        None, Return, Escape, Space, Backspace, Tab, F1, F2, F3,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
    }

    public enum SystemLanguage { English, Russian, German, Unknown }

    public static class Application
    {
        static string data;
        /// <summary>The Assets folder: the environment variable UNITY_DATA_PATH, else the src folder above the working folder.</summary>
        public static string dataPath
        {
            get
            {
                if (data != null) return data;
                string env = Environment.GetEnvironmentVariable("UNITY_DATA_PATH");
                if (!string.IsNullOrEmpty(env)) return data = Path.GetFullPath(env);
                for (DirectoryInfo d = new DirectoryInfo(Directory.GetCurrentDirectory()); d != null; d = d.Parent)
                    if (File.Exists(Path.Combine(d.FullName, "src", "Assembly-CSharp.csproj"))) return data = Path.Combine(d.FullName, "src");
                return data = Directory.GetCurrentDirectory();
            }
            set { data = value; }
        }
        /// <summary>Saves: the environment variable UNITY_PERSISTENT_DATA_PATH, else a folder in the user's local data.</summary>
        public static string persistentDataPath
        {
            get
            {
                string env = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                string path = !string.IsNullOrEmpty(env) ? env : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "CYDATEC", "Game");
                Directory.CreateDirectory(path);
                return path;
            }
        }
        public static string streamingAssetsPath { get { return dataPath + "/StreamingAssets"; } }
        /// <summary>
        /// These are fixed values; in the editor Unity gives isEditor true and isPlaying false
        /// outside play mode.
        /// </summary>
        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return false; } }
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        /// <summary>
        /// Only logs and sets a flag for the host to read; Unity closes the player.
        /// </summary>
        public static void Quit() { Engine.Log("Application.Quit"); Engine.QuitRequested = true; }
    }

    public struct Resolution { public int width, height; }
    public static class Screen
    {
        public static int width = 1024, height = 768;
        public static bool fullScreen;
        public static Resolution currentResolution = new Resolution { width = 1920, height = 1080 };
    }
    public static class Cursor { public static bool visible = true; }
    public static class SystemInfo { public static int graphicsShaderLevel = 50; }

    public static class Debug
    {
        public static void Log(object message) { Engine.Log(message == null ? "Null" : message.ToString()); }
        /// <summary>
        /// Logs the same as Log; Unity marks the entry as an error.
        /// </summary>
        public static void LogError(object message) { Log(message); }
    }

    public class TextAsset : Object
    {
        public byte[] bytes { get; private set; }
        public string text { get { return new System.Text.UTF8Encoding(false).GetString(bytes).TrimStart('\uFEFF'); } }
        internal TextAsset(string name, byte[] bytes) { this.name = name; this.bytes = bytes; }
    }

    /// <summary>Resources.Load finds Assets/**/Resources/&lt;path&gt;.&lt;txt|xml|bytes|json&gt; as a TextAsset.</summary>
    public static class Resources
    {
        static readonly string[] extensions = { ".txt", ".xml", ".bytes", ".json" };
        /// <summary>
        /// Finds only .txt, .xml, .bytes and .json files, as TextAsset; Unity's Load also returns
        /// prefabs, textures, clips and other asset kinds.
        /// </summary>
        public static Object Load(string path)
        {
            foreach (string dir in Directory.GetDirectories(Application.dataPath, "Resources", SearchOption.AllDirectories))
                foreach (string ext in extensions)
                {
                    string file = Path.Combine(dir, path + ext);
                    if (File.Exists(file)) return new TextAsset(Path.GetFileName(path), File.ReadAllBytes(file));
                }
            return null;
        }
    }

    [AttributeUsage(AttributeTargets.Method)] public class RuntimeInitializeOnLoadMethodAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; private set; }
        internal Scene(string name) : this() { this.name = name; }
    }
    public static class SceneManager
    {
        internal static Scene active = new Scene("");
        public static Scene GetActiveScene() { return active; }
        /// <summary>The scene loads at the end of this frame: objects not kept with DontDestroyOnLoad go, then the host's builder for it runs.</summary>
        public static void LoadScene(string sceneName) { Engine.Log("LoadScene " + sceneName); Engine.sceneToLoad = sceneName; }
    }
}
