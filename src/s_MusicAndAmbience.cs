/*
 * Plays background music and ambience that survive scene loads, with fades driven frame by frame
 * in Update. StartPlaying restores any saved track and position for the active scene and starts
 * playback. When there are several clips, it also starts a coroutine that moves through them with
 * a short gap between tracks. FadeOut and FadeOutForOST_panel first save the current track and
 * time into a static list with one entry per scene, then switch Update to a fade. The first
 * destroys the object at silence; the second only holds it at zero. Saving and restoring do
 * nothing until the static instance is set in Awake.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

//saved music
public struct TSavedMusic
{
	public string scene;
	public int index;
	public float time;

	public TSavedMusic(string iScene, int iIndex, float iTime)
	{
		scene = iScene;
		index = iIndex;
		time = iTime;
	}
}

public class s_MusicAndAmbience : MonoBehaviour 
{
	//=======================================================
	//variables
	//=======================================================
	public static s_MusicAndAmbience instance;
	
	public AudioSource music;
	public AudioClip[] musicClips;
	public AudioSource ambience;

	public AudioLowPassFilter lowPassMusic;
	public AudioLowPassFilter lowPassAmbience;

	[HideInInspector]
	public TFadeAudioType fadeType = TFadeAudioType.FadeIn;

	/// <summary>
	/// Shared fade level, kept between 0 and 1 and applied to both sources.
	/// </summary>
	private float volumeCounter;

	public int musicIndex;
	private bool canUpdate;
	private bool isWaitingForTrackEnd;
	private bool onlyAmbience;

	/// <summary>
	/// Static, so saved positions outlive this object and any later instance.
	/// </summary>
	static List<TSavedMusic> savedMusic = new List<TSavedMusic>();

	/// <summary>
	/// Number of music clips, or 1 when the array is null; it sets where musicIndex wraps.
	/// </summary>
	private int count = 1;

	public bool saveAndRestoreMusic = true;
	public bool autoStart = true;
	/// <summary>
	/// One-shot flag: the next StartPlaying clears it and returns without starting anything.
	/// </summary>
	public static bool dontRestoreMusic = false;
	
	//=======================================================
	//GetSavedIndex
	//=======================================================
	static int GetSavedIndex()
	{
		if(instance!=null && instance.saveAndRestoreMusic)
		{
			string scene = SceneManager.GetActiveScene().name;
			int count = savedMusic.Count;
			for(int i=0; i<count; i++)
			{
				// Linear search on the active scene name; the result is also -1 when there is no
				// instance or saving is off.
				if(savedMusic[i].scene == scene)
				   return i;
			}
		}
		return -1;
	}

	//=======================================================
	//SaveMusic
	//=======================================================
	static void SaveMusic()
	{
		if(instance!=null && instance.saveAndRestoreMusic)
		{
			string scene = SceneManager.GetActiveScene().name;
			int index = GetSavedIndex();
			// The first save for a scene appends a placeholder so the entry can be overwritten by
			// index below.
			if(index==-1)
			{
				int count = savedMusic.Count;
				TSavedMusic t = new TSavedMusic(scene, 0, 0f);
				savedMusic.Add(t);
				index = count;
			}
			
			TSavedMusic t1 = new TSavedMusic();
			t1.scene = scene;
			t1.index = instance.musicIndex;
			
			// During the gap between tracks the next track is stored, wrapping to 0; for example,
			// with 3 clips an index of 2 is saved as 0.
			if(instance.isWaitingForTrackEnd)
			{
				t1.index ++;
				if(t1.index >= instance.count)
				   t1.index = 0;
			}
			
			t1.time = instance.music.time;
			
			savedMusic[index] = t1;
		}
	}

	//=======================================================
	//RestoreMusic
	//=======================================================
	static void RestoreMusic()
	{
		if(instance!=null && instance.saveAndRestoreMusic)
		{
			int index = GetSavedIndex();
			if(index!=-1)
			{
				instance.musicIndex = savedMusic[index].index;
				// With a single clip the source keeps its assigned clip, and only the time is
				// restored.
				if(instance.count>1)
				   instance.music.clip = instance.musicClips[instance.musicIndex];
				
				instance.music.time = savedMusic[index].time;
			}
		}
	}

	//=======================================================
	void Awake()
	{
		instance = this;
		DontDestroyOnLoad (gameObject);
		volumeCounter = 0f;
		ambience.volume = 0f;
		if(autoStart) StartPlaying();
	} 
	
	//=======================================================
	public void StartPlaying() 
	{
		// In building mode only ambience plays; music is neither restored nor started.
		onlyAmbience = s_Game.buildingMode;
		
		if(!onlyAmbience)
		{
			// Returning here also skips the ambience and leaves canUpdate unchanged, so on a first
			// start Update does nothing.
			if(dontRestoreMusic)
			{
				dontRestoreMusic = false;
				return;
			}
			
			if(musicClips != null) count = musicClips.Length;
			else count = 1;
			// Restore runs before Play so the saved clip and time are in place when playback
			// begins.
			RestoreMusic();
			music.volume = 0f;
			fadeType = TFadeAudioType.FadeIn;
			music.Play();
			// canUpdate is false only before the first successful start, which keeps a second
			// rotation coroutine from starting.
			if(count>1 && !canUpdate) StartCoroutine(WaitForEndOfTrack(music));
		}
		
		ambience.Play();
		canUpdate = true;
	}

	//=======================================================
	public void FadeOut()
	{
		SaveMusic();
		fadeType = TFadeAudioType.FadeOut;
	}

	//=======================================================
	public void FadeOutForOST_panel()
	{
		SaveMusic();
		fadeType = TFadeAudioType.FadeOutForOSTPanel;
	}

	//=======================================================
	public void SetMusicLowPass(bool value)
	{
		lowPassMusic.enabled = value;
		lowPassAmbience.enabled = value;
	}

	//=======================================================
	void Update () 
	{
		if(!canUpdate) return;
		
		switch(fadeType)
		{
			case TFadeAudioType.FadeIn:
				// Rises by deltaTime times audioFadeInSpeed each frame; with a speed of 0.5, full
				// volume is reached after 2 seconds and fading stops.
				volumeCounter += Time.deltaTime * s_Const.audioFadeInSpeed;
				if(volumeCounter>=1f){
					volumeCounter = 1f;
					fadeType = TFadeAudioType.Idle;
				}
				if(!onlyAmbience)
				{
					music.volume = volumeCounter;
				}
				ambience.volume = volumeCounter; 
				break;
				
			case TFadeAudioType.FadeOut:
				volumeCounter -= Time.deltaTime * s_Const.audioFadeOutSpeed;
				// Once the level drops below zero, the whole object is destroyed, ending both
				// music and ambience.
				if(volumeCounter<0f){
					volumeCounter = 0f;
					Kill();
				}else{
					if(!onlyAmbience)
					{
						music.volume = volumeCounter;
					}
					ambience.volume = volumeCounter;
				}
				break;

			case TFadeAudioType.FadeOutForOSTPanel:
				// Unlike FadeOut, this fade stops at zero and keeps the object alive.
				if(volumeCounter>0f)
				{
					volumeCounter -= Time.deltaTime * s_Const.audioFadeOutForOstSpeed;
					if(volumeCounter<0f){
						volumeCounter = 0f;
					}
					if(!onlyAmbience)
					{
						music.volume = volumeCounter;
					}
					ambience.volume = volumeCounter; 
				}
				
				break;
			
			case TFadeAudioType.Idle:
				break;
		}
	}

	//=======================================================
	//WaitForEndOfTrack
	//=======================================================
	IEnumerator WaitForEndOfTrack(AudioSource iAudio)
	{
		// Checks every frame until the clip is within one second of its end.
		while(iAudio.time < iAudio.clip.length-1f)
			yield return null;
		
		isWaitingForTrackEnd = true;
		
		//pause
		yield return new WaitForSeconds(1f);
		// After one more second the source is rewound and stopped, then three seconds of silence
		// follow.
		iAudio.time = 0f;
		iAudio.Stop();
		yield return new WaitForSeconds(3f);
		
		//restart
		musicIndex ++;
		// Wraps to the first clip after the last one.
		if(musicIndex >= count)
		   musicIndex = 0;
		if(count>1)
		   iAudio.clip = musicClips[musicIndex];
		iAudio.Play();
		isWaitingForTrackEnd = false;

		// Each pass starts a new coroutine for the next track instead of looping in place.
		StartCoroutine(WaitForEndOfTrack(iAudio));
	}

	//=======================================================
	void Kill()
	{
		Destroy(gameObject);
	}
}
