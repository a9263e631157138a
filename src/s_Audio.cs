/*
 * Singleton that plays and pauses sound effect sources and sets mixer volumes from the saved
 * settings. The first instance survives scene loads; later copies destroy themselves in Awake
 * before touching instance.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Audio;

// звуковые эффекты игры (живёт между сценами); громкость - через микшер
public class s_Audio : MonoBehaviour
{
	public static s_Audio instance;

	public AudioMixer mixer;
	public TSfxNames sfx;

	void Awake()
	{
		if (instance != null && instance != this)
		{
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
		UpdateVolume();
	}

	public void PlaySfx(AudioSource iSource, float iDelay = 0f)
	{
		if (iSource == null) return;
		// A positive delay plays the sound through a coroutine on this object; zero or less plays
		// it at once.
		if (iDelay > 0f)
		{
			StartCoroutine(IPlaySfx(iSource, iDelay));
		}
		else
		{
			iSource.Play();
		}
	}

	IEnumerator IPlaySfx(AudioSource iSource, float iDelay)
	{
		yield return new WaitForSeconds(iDelay);
		iSource.Play();
	}

	public void StopSfx(AudioSource iSource)
	{
		if (iSource != null) iSource.Stop();
	}

	// пауза игры: эффекты на паузе, музыка приглушена
	public void Pause(bool iPaused)
	{
		// Passing true includes sources on inactive children.
		foreach (AudioSource source in GetComponentsInChildren<AudioSource>(true))
		{
			if (iPaused) source.Pause(); else source.UnPause();
		}
		if (s_MusicAndAmbience.instance != null)
		{
			s_MusicAndAmbience.instance.SetMusicLowPass(iPaused);
		}
	}

	public void UpdateVolume()
	{
		mixer.SetFloat("musicVolume", s_Common.GetMusicVolume());
		mixer.SetFloat("sfxVolume", s_Common.GetSfxVolume());
		mixer.SetFloat("ambienceVolume", s_Common.Decibel(s_SaveData.ambience));
	}
}
