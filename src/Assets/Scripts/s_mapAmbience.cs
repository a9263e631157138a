/*
 * Crossfades looped ambience sources by map position. Each source's volume ramps up inside its
 * poses range, multiplied by commonVolume, which Update fades in from 0 to 1 and can later fade
 * down to 0.
 */
using UnityEngine;

public class s_mapAmbience : MonoBehaviour
{

	private float commonVolume;

	private float pos;

	public AudioSource[] ambiences = new AudioSource[4];

	public TLineF[] poses = new TLineF[4];

	[HideInInspector]
	public TFadeAudioType fadeType = TFadeAudioType.FadeIn;

	// Use this for initialization
	void Start ()
	{
		Initialize ();
	}

	void Initialize()
	{
		StartPlaying();
		UpdateAtPos (0);
	}

	public void UpdateAtPos(float iPos)
	{
		pos = iPos;
		int count = ambiences.Length;
		for (int i = 0; i < count; i++) {
			float v = 0;
			if (pos <= poses[i].A && pos >= poses[i].B) {
				float m = (poses [i].A + poses [i].B) / 2;
				if (pos >= m) {
					v = Mathf.Abs(pos - poses [i].A);
				} else {
					v = Mathf.Abs(pos - poses [i].B);
				}
				v *= 0.3f;
				if (v > 1f) {
					v = 1f;
				}
			}
			ambiences [i].volume = v * commonVolume;
		}
	}

	public void StartPlaying()
	{
		int count = ambiences.Length;
		for (int i = 0; i < count; i++) {
			ambiences [i].Play ();
		}
	}

	// Update is called once per frame
	void Update ()
	{
		// FadeIn switches to Idle at full volume; FadeOut stops at 0 but stays in FadeOut. In
		// Idle, volumes change only through UpdateAtPos calls.
		switch (fadeType) {
		case TFadeAudioType.FadeIn:
			commonVolume += Time.deltaTime * s_Const.audioFadeInSpeed;
			if (commonVolume >= 1) {
				commonVolume = 1;
				fadeType = TFadeAudioType.Idle;
			}
			UpdateAtPos (pos);
			break;
		case TFadeAudioType.FadeOut:
			commonVolume -= Time.deltaTime * s_Const.audioFadeOutSpeed;
			if (commonVolume < 0) {
				commonVolume = 0;
			}
			UpdateAtPos (pos);
			break;
		}
	}
}
