/*
 * Plays a logo animation whose events record its progress in animStage. A Fire1 press skips to the
 * middle clip, then to the fade-out, and after that moves the splash screen on, as finishing does.
 */
using UnityEngine;

public class s_Logo : MonoBehaviour 
{
    public Animation anim;
    int animStage;

    public void StartAnim()
    {
        anim.Play("logo");
    }

    public void StartEvent()
    {
        animStage = 1;
    }

    public void MiddleEvent()
    {
        animStage = 2;
    }

    public void StartFadeOutEvent()
    {
        animStage = 3;
    }

    public void FinishEvent()
    {
        animStage = 0;
        anim.Stop();
        s_SplashScreen.instance.Next();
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
        // Stage 0 falls in here too, so a press before StartEvent also jumps to the middle clip.
        if (animStage <= 1)
        {
            anim.Stop();
            anim.Play("logo_middle");
        }
        else if (animStage <= 2)
        {
            anim.Stop();
            anim.Play("logo_fadeout");
        }
        else
        {
            anim.Stop();
            s_SplashScreen.instance.Next();
        }
    }
}
