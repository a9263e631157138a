/*
 * Runs the difficulty-choice panel opened from the main menu before a profile's first game. Open
 * blocks the main menu's input, fills the texts, and animates the panel in. Update closes it on
 * Cancel or on a click outside. Each difficulty button stores its index in the profile, saves it,
 * and asks the main menu to load the map.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class s_NewGame : MonoBehaviour
{
    public s_Alpha sAlpha;
    public Transform objTr;
    public SpriteRenderer shadowRend;

    public s_CheckBox tutorialCheckBox;
    public s_Caption titleCaption;
    public s_Caption hintCaption;
    public s_Caption tutorialCaption;

    public s_Button normalButton;
    public s_Button timedButton;
    public s_Button relaxedButton;

    public s_Caption normalCaption;
    public s_Caption timedCaption;
    public s_Caption relaxedCaption;


    private bool isAnimating;

    public void Open()
    {
        gameObject.SetActive(true);
        // Suspends main-menu input until IClose restores it.
        ExternalInput(false);
        // Shows the profile's tutorial setting in the checkbox.
        tutorialCheckBox.IsChecked = s_Player.saveData.tutorial;

        titleCaption.AssignText(s_TextData.newGame_title);
        hintCaption.AssignText(s_TextData.newGame_hint);
        tutorialCaption.AssignText(s_TextData.newGame_tutorial);

        normalButton.AssignTextData(s_TextData.newGame_buttonNormal);
        timedButton.AssignTextData(s_TextData.newGame_buttonTimed);
        relaxedButton.AssignTextData(s_TextData.newGame_buttonRelaxed);

        normalCaption.AssignText(s_TextData.newGame_normal);
        timedCaption.AssignText(s_TextData.newGame_timed);
        relaxedCaption.AssignText(s_TextData.newGame_relaxed);

        // Blocks Update until IOpen finishes.
        isAnimating = true;
        StartCoroutine(IOpen());
    }

    public void Close()
    {
        isAnimating = true;
        StartCoroutine(IClose());
    }
    
    private void Update()
    {
        if (!s_Common.inputIsBlocked && !isAnimating)
        {
            if (Input.GetButtonDown("Cancel"))
            {
                Close();
                return;
            }

            bool closeIt = false;

            Vector3 mPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // A false result from UpdateCursor, combined with a click, is treated as a click
            // outside the panel.
            closeIt = !s_Button.UpdateCursor(mPos, gameObject);
            if (Input.GetButtonDown("Fire1") && (closeIt))
            {
                Close();
                return;
            }
        }
    }

    public void Normal()
    {
        StartGame(0);
    }

    public void Hard()
    {
        StartGame(1);
    }

    public void Relaxed()
    {
        StartGame(2);
    }

    /// <summary>
    /// Stores 0, 1 or 2 as the difficulty index, which s_MainMenu later uses to index data and
    /// completedDifficulties. Because difficultyWasChosen is set and saved first, the next Play
    /// skips this panel.
    /// </summary>
    private void StartGame(int iDifficulty)
    {
        s_Player.saveData.difficultyWasChosen = true;
        s_Player.saveData.difficulty = iDifficulty;
        s_SaveData.SaveCurrentProfile();

        s_MainMenu.instance.StartGame();
    }

    /// <summary>
    /// Uses unscaled time, so the animation still runs when Time.timeScale is 0. At 1.5 per second
    /// it takes about 0.67 s, and the scale goes from 0.8 to 1.0 with the curve.
    /// </summary>
    IEnumerator IOpen()
    {
        s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_panel_open);
        AnimationCurve curve = s_Common.instance.curves[0];
        float animSpeed = 1.5f;
        float t = 0.0f;
        Color shadowCol = shadowRend.color;
        while (t < 1.0f)
        {
            t += Time.unscaledDeltaTime * animSpeed;
            if (t > 1.0f)
            {
                t = 1.0f;
            }

            float f = curve.Evaluate(t);
            float sc = 0.8f + (f * 0.2f);
            sAlpha.Alpha = f;
            objTr.localScale = new Vector3(sc, sc, 1.0f);
            shadowRend.color = new Color(shadowCol.r, shadowCol.g, shadowCol.b, shadowCol.a * f);
            yield return new WaitForEndOfFrame();
        }
        isAnimating = false;
    }

    IEnumerator IClose()
    {
        AnimationCurve curve = s_Common.instance.curves[0];
        float animSpeed = 1.5f;
        float t = 0.0f;
        Color shadowCol = shadowRend.color;
        while (t < 1.0f)
        {
            t += Time.unscaledDeltaTime * animSpeed;
            if (t > 1.0f)
            {
                t = 1.0f;
            }

            float f = curve.Evaluate(t);
            float sc = 1.0f - (f * 1.0f);
            sAlpha.Alpha = 1.0f - f;
            objTr.localScale = new Vector3(sc, sc, 1.0f);
            shadowRend.color = new Color(shadowCol.r, shadowCol.g, shadowCol.b, shadowCol.a * (1.0f - f));
            yield return new WaitForEndOfFrame();
        }

        // Restores full shadow alpha, because the next IOpen uses this colour as its base.
        shadowRend.color = new Color(shadowCol.r, shadowCol.g, shadowCol.b, shadowCol.a);
       
        ExternalInput(true);
        isAnimating = false;
        gameObject.SetActive(false);
        sAlpha.initialized = false;
    }

    /// <summary>
    /// Does nothing when no main menu instance exists.
    /// </summary>
    private void ExternalInput(bool value)
    {
        s_MainMenu mmObj = s_MainMenu.instance;
        if (mmObj != null)
        {
            mmObj.updateInput = value;
        }
    }
}
