/*
 * Shows a combo caption: Show plays a sound, the show animation and particles, adds one to the
 * combo counter for the current difficulty in the save data, and checks for new awards.
 */
using UnityEngine;

public class s_ComboText : MonoBehaviour {
    [SerializeField]
    s_Caption txt;
    [SerializeField]
    ParticleSystem fx;
    [SerializeField]
    Animation anim;

    bool isPlaying = false;
    float killCounter = 2;
    public void Show() {
        s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_comboStart);
        gameObject.SetActive(true);
        // A repeat call while still playing stops the running animation and particles first, so
        // playback restarts from the beginning.
        if (isPlaying || anim.isPlaying) {
            anim.Stop();
            Stop();
        }
        isPlaying = true;
        anim.Play("comboText_show_0");
        fx.Play();

        s_Player.saveData.data[s_Player.saveData.difficulty].combo5count++;
        s_Awards.CheckForNewAwards(null);
    }

    void Stop() {
        fx.Stop();
        isPlaying = false;
        killCounter = 2;
    }

    void Update() {
        // While not playing, killCounter counts down two seconds of frame time, then the object is
        // hidden and the timer reset.
        if (!isPlaying) {
            killCounter -= Time.deltaTime;
            if (killCounter  <= 0) {
                killCounter = 2;
                gameObject.SetActive(false);
                isPlaying = false;
            }

        }
    }
}
