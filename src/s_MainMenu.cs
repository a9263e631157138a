/*
 * Drives the main menu scene: it sets the welcome text and logo, and it fades the menu in. On the
 * first entry of a run it loads the last profile, or asks for a new player when none loads. The
 * static instance lets child panels reach the menu, and they turn updateInput off while they own
 * input. The menu's own keyboard and cursor handling runs only when updateInput is true, input is
 * not blocked, and no intro animation is playing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class s_MainMenu : MonoBehaviour
{
    public SpriteRenderer fadeRend;
    public AnimationCurve showCurve;

    public Animation bgAnim;

    public s_Alpha panelAlpha;

    public s_Options sOptions;
    public s_BacksPanel sBacksPanel;
    public s_NewGame sNewGame;
    public s_Awards sAwards;
    public s_ChoosePlayer sChoosePlayer;
    public s_EnterName sEnterName;
    public s_Caption welcomeCaption_0;
    public s_Caption welcomeCaption_1;
    public s_Credits sCredits;

    public GameObject enLogo, ruLogo, deLogo;

    public s_Button buttonPlay, buttonAchievements, 
        buttonOptions, buttonCredits, buttonExit, buttonExtras;

    Vector3 panelStartPos;
    private bool isAnimating;
    /// <summary>
    /// Set to false by the new-game and name panels so this menu ignores input under them.
    /// </summary>
    [HideInInspector]
    public bool updateInput = true;

    public static s_MainMenu instance;
    /// <summary>
    /// A static field, so it keeps its value across reloads of the menu scene, and profile loading
    /// runs only on the first Open of a run.
    /// </summary>
    static bool mainMenuFirstEnter = true;

    private void Start()
    {
        instance = this;
        Initialize();
        Open(true);
    }

    private void Initialize()
    {
        SetWelcomeName(s_TextData.player);
        welcomeCaption_1.AssignText(s_TextData.mm_welcomeMessage_1);

        buttonPlay.AssignTextData(s_TextData.mm_buttonPlay);
        buttonAchievements.AssignTextData(s_TextData.mm_buttonAchievements);
        buttonOptions.AssignTextData(s_TextData.mm_buttonOptions);
        buttonCredits.AssignTextData(s_TextData.mm_buttonCredits);
        buttonExit.AssignTextData(s_TextData.mm_buttonExit);
        buttonExtras.AssignTextData(s_TextData.extras_button);
    }

    public void Open(bool iFirst)
    {
        // Shows the game's own cursor when the save setting asks for it, and the system cursor
        // otherwise.
        if (s_SaveData.cursor)
        {
            if (s_Cursor.instance != null)
            {
                s_Cursor.instance.SetVisible(true);
            }
        }
        else
        {
            Cursor.visible = true;
        }
        ChooseLogotipLanguage();
        if (mainMenuFirstEnter == true)
        {
            // An empty last-profile name, or a load that returns null, both lead to creating a
            // first player.
            if (s_SaveData.lastProfile != string.Empty)
            {
                s_Player.saveData = s_SaveData.LoadProfileData(s_SaveData.lastProfile, true);
                if (s_Player.saveData != null)
                {
                    SetWelcomeName(s_Player.saveData.playerName);
                }
                else
                {
                    CreateFirstPlayer();
                }
            }
            else
            {
                CreateFirstPlayer();
            }
            mainMenuFirstEnter = false;
        }
        else
        {
            if (s_Player.saveData != null)
            {
                SetWelcomeName(s_Player.saveData.playerName);
            }
        }
        // Blocks UpdateInput until IShowAnimation releases it.
        isAnimating = true;
        bgAnim.Play("mm_bg_show");

        ShowAnimation();
    }

    void Update()
    {
        UpdateInput();
    }

    void UpdateInput()
    {
        if (updateInput && !s_Common.inputIsBlocked && !isAnimating)
        {
            Vector3 mPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            
            s_Button.UpdateCursor(mPos, gameObject);
            if (Input.GetButtonDown("Cancel"))
            {
                Exit();
            }
        }
    }

    void ShowAnimation()
    {
        Color col = fadeRend.color;
        fadeRend.color = new Color(col.r, col.g, col.b, 0.0f);
        fadeRend.gameObject.SetActive(true);
        StartCoroutine(IShowAnimation());
    }

    /// <summary>
    /// t grows by 0.35 per second, about 2.9 s in all. The fade sprite's alpha follows showCurve(t)
    /// while the panel alpha is 1 - f.
    /// </summary>
    IEnumerator IShowAnimation()
    {
        Transform panelTr = panelAlpha.GetComponent<Transform>();
        panelStartPos = panelTr.position;

        Color col = fadeRend.color;
        float t = 0.0f;
        while (t < 1.0f)
        {
            t += Time.deltaTime * 0.35f;
            if (t > 1.0f)
            {
                t = 1.0f;
            }

            // Input is released early, once t passes 0.7 (about 2 s), and the credits check runs
            // only once.
            if (isAnimating && t > 0.7f)
            {
                isAnimating = false;
                // After leaving the game to the credits, the current difficulty is marked both as
                // exited-to-credits and as completed, and the credits open. Both arrays are
                // indexed by the stored difficulty.
                if (s_Player.exitToCredits)
                {
                    s_Player.exitToCredits = false;
                    s_Player.saveData.data[s_Player.saveData.difficulty].exitToCreditsWasMade = true;
                    s_Player.saveData.completedDifficulties[s_Player.saveData.difficulty] = true;
                    Credits();
                }
            }
  
            float f = showCurve.Evaluate(t);
            fadeRend.color = new Color(col.r, col.g, col.b, f);
            panelAlpha.Alpha = 1.0f - f;
            yield return new WaitForEndOfFrame();
        }

        fadeRend.gameObject.SetActive(false);
        isAnimating = false;
    }

    public void Play()
    {
        // A profile without a chosen difficulty goes through the new-game panel first.
        if (s_Player.saveData.difficultyWasChosen)
        {
            StartGame();
        }
        else
        {
            sNewGame.Open();
        }
    }

    public void StartGame()
    {
        bgAnim.Play("mm_bg_hide");
        // Loads the "Map" scene with the slow fade while the background hide animation plays.
        s_Fade.ChangeScene("Map", s_Const.fadeSlow, true);
    }
    
    public void Options()
    {
        sOptions.Open();
    }
    
    public void Awards()
    {
        sAwards.Open();
    }
    
    public void Credits()
    {
        sCredits.Open();
    }
    
    public void Exit()
    {
        s_Message.Show(TMessageName.ExitGame);
    }

    public void ChoosePlayer()
    {
        sChoosePlayer.Open();
    }

    /// <summary>
    /// The name panel opens second, on top. Its Open turns off the choose-player panel's input, so
    /// the name panel owns input.
    /// </summary>
    private void CreateFirstPlayer()
    {
        sChoosePlayer.Open();
        sEnterName.Open();
    }

    /// <summary>
    /// Exactly one logo is active. A non-empty s_Common.debugLanguage ("ru", "de", else English)
    /// overrides the system language.
    /// </summary>
    private void ChooseLogotipLanguage()
    {
        if (s_Common.debugLanguage == string.Empty)
        {
            if (Application.systemLanguage == SystemLanguage.Russian)
            {
                enLogo.SetActive(false);
                ruLogo.SetActive(true);
                deLogo.SetActive(false);
            }
            else
            if (Application.systemLanguage == SystemLanguage.German)
            {
                enLogo.SetActive(false);
                ruLogo.SetActive(false);
                deLogo.SetActive(true);
            }
            else
            {
                enLogo.SetActive(true);
                ruLogo.SetActive(false);
                deLogo.SetActive(false);
            }
        }
        else
        {
            if (s_Common.debugLanguage == "ru")
            {
                enLogo.SetActive(false);
                ruLogo.SetActive(true);
                deLogo.SetActive(false);
            }
            else
            if (s_Common.debugLanguage == "de")
            {
                enLogo.SetActive(false);
                ruLogo.SetActive(false);
                deLogo.SetActive(true);
            }
            else
            {
                enLogo.SetActive(true);
                ruLogo.SetActive(false);
                deLogo.SetActive(false);
            }
        }
    }

    public void SetWelcomeName(string iName)
    {
        welcomeCaption_0.text = iName;

        // The localized message is a format string whose {0} is the name. For example, "Hi {0}"
        // with "Player" gives "Hi Player".
        string str = string.Format(s_TextData.mm_welcomeMessage_0.text, iName);
        welcomeCaption_0.AssignText(s_TextData.mm_welcomeMessage_0, str);
    }

    /// <summary>
    /// Fades the panel out and slides it down by 0.5 units. At 0.45 per second this takes about 2.2
    /// s.
    /// </summary>
    IEnumerator IHidePanel()
    {
        Transform panelTr = panelAlpha.GetComponent<Transform>();
        Vector3 tPos = panelTr.localPosition;
        float t = 0.0f;
        while (t < 1.0f)
        {
            t += Time.deltaTime * 0.45f;
            if (t > 1.0f)
            {
                t = 1.0f;
            }

            panelAlpha.Alpha = 1.0f - t;
            panelTr.localPosition = tPos + new Vector3(0.0f, -t * 0.5f, 0.0f);
            yield return new WaitForEndOfFrame();
        }
    }
}
