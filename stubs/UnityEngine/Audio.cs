// Stand-in for the Unity engine: not the engine. Sound keeps its state and plays nothing; WWW reads file:// URLs.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    /// <summary>A clip remembers its name, length and the file it came from.</summary>
    public class AudioClip : Object
    {
        public float length { get; private set; }
        public string file { get; private set; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = frequency <= 0 ? 0 : (float)lengthSamples / frequency };
        }
        internal static AudioClip FromFile(string path)
        {
            return new AudioClip { name = Path.GetFileNameWithoutExtension(path), file = path, length = OggLength(path) };
        }
        /// <summary>An Ogg Vorbis file's length: the last page's granule position over the sample rate.</summary>
        static float OggLength(string path)
        {
            byte[] d = File.ReadAllBytes(path);
            if (d.Length < 44 || d[0] != 'O' || d[1] != 'g' || d[2] != 'g' || d[3] != 'S') return 0;
            int rate = BitConverter.ToInt32(d, 40);
            for (int i = d.Length - 14; i >= 0; i--)
                if (d[i] == 'O' && d[i + 1] == 'g' && d[i + 2] == 'g' && d[i + 3] == 'S')
                    return rate <= 0 ? 0 : BitConverter.ToInt64(d, i + 6) / (float)rate;
            return 0;
        }
    }

    /// <summary>Play (from the current time), Stop (back to 0) and Pause change the state; time runs on while playing, and a clip that is not looped ends.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1;
        public bool loop;
        public float time;
        [NonSerialized] bool playing, paused;
        public bool isPlaying { get { return playing && !paused; } }

        /// <summary>Each sound started, for a host that prints what happens.</summary>
        public static event Action<AudioSource> Started;

        public void Play()
        {
            playing = true; paused = false;
            Started?.Invoke(this);
        }
        public void Stop() { playing = false; paused = false; time = 0; }
        public void Pause() { paused = true; }
        public void UnPause() { paused = false; }
        internal override void Tick()
        {
            if (!isPlaying || clip == null) return;
            time += Time.unscaledDeltaTime * pitch;
            if (time < clip.length) return;
            if (loop && clip.length > 0) time %= clip.length; else Stop();
        }
    }

    public class AudioLowPassFilter : Behaviour { }

    /// <summary>Loads a file:// URL at once: bytes, text and an AudioClip that remembers its file.</summary>
    public class WWW
    {
        public string error { get; private set; }
        public byte[] bytes { get; private set; }
        public bool isDone { get { return true; } }
        readonly string path;
        public WWW(string url)
        {
            path = new Uri(url.Replace("file:////", "file:///")).LocalPath;
            if (File.Exists(path)) bytes = File.ReadAllBytes(path);
            else { bytes = new byte[0]; error = "Couldn't open file " + path; }
        }
        public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
        public AudioClip GetAudioClip() { return error == null ? AudioClip.FromFile(path) : null; }
        public AudioClip GetAudioClip(bool threeD) { return GetAudioClip(); }
    }
}

namespace UnityEngine.Audio
{
    /// <summary>Keeps the exposed parameters that are set.</summary>
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();
        public bool SetFloat(string name, float value) { values[name] = value; return true; }
        public bool GetFloat(string name, out float value) { return values.TryGetValue(name, out value); }
    }
}
