/*
 * Plays a logo animation with a sound effect, while animation events move animStage forward. A
 * Fire1 press skips to a later clip, depending on the stage, and FinishEvent loads the main menu.
 * When sounds come from external files, the first clip waits until the clip has loaded.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Audio;
using System.Collections;
using System.Collections.Generic;

using System.Xml.Serialization;

public class s_CYDATEC_Logo : MonoBehaviour
{
    public AudioMixer mixer;
    public AudioSource sfx;
    public Animation anim;
    int animStage;
    bool doStartAnim = true;

    void Awake()
    {
        mixer.SetFloat("musicVolume", s_Common.GetMusicVolume());
        mixer.SetFloat("sfxVolume", s_Common.GetSfxVolume());

        if (s_Common.loadSoundDataFromExternalFiles)
        {
            StartCoroutine(LoadSoundDataFromFiles());
            // Until loading ends, StartAnim only sets the stage. The coroutine then calls it again
            // to play the clip.
            doStartAnim = false;
        }
        else
        {
            doStartAnim = true;
        }
    }

    public void PlaySoundEvent()
    {
        sfx.Play();
    }

    public void StartAnim()
    {
        animStage = 1;
        if(doStartAnim) anim.Play("cydatec_logo_0");
    }

    public void CanSkipEvent()
    {
        animStage = 2;
    }

    public void MiddleEvent()
    {
        animStage = 3;
    }

    public void PreFinishEvent()
    {
        animStage = 4;
    }

    public void FinishEvent()
    {
        animStage = 0;
        s_Loading.ChangeScene("MainMenu");
    }

    void Update()
    {
        if (Input.GetButtonDown("Fire1"))
        {
            OnClick();
        }
    }

    void OnClick()
    {
        // Stage 2 (after CanSkipEvent) jumps to the middle clip, and stage 3 to the prefinish
        // clip. Presses at other stages are ignored.
        if (animStage == 2)
        {
            anim.Stop();
            sfx.Stop();
            anim.Play("cydatec_logo_middle");
        }
        else if (animStage == 3)
        {
            anim.Stop();
            sfx.Stop();
            anim.Play("cydatec_logo_prefinish");
        }
    }

    
    IEnumerator LoadSoundDataFromFiles()
    {
        // The path points to the folder that sits beside the application's data folder.
        string path = Application.dataPath + "/..//Sound And Music";
        WWW www = new WWW("file:///" + path + "/Sfx/cydatec.ogg");
        yield return www;

        sfx.clip = www.GetAudioClip();

        // The flag must be set before StartAnim, or the clip would not play.
        doStartAnim = true;
        StartAnim();
    }
}
