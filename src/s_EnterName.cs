/*
 * Runs the modal panel where a new profile name is typed and confirmed. Start hooks ValidateInput
 * into the input field to filter characters. Open then plays IOpen, which unlocks keyboard and
 * mouse handling in Update only when the animation ends. Each edit is mirrored into the txtEdit
 * caption by ValueChanged, which also keeps the width limit and moves the blinking caret. Apply
 * checks the trimmed name, creates and saves the profile, and then closes this panel and the
 * choose-player panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class s_EnterName : MonoBehaviour
{
    public s_Alpha sAlpha;
    public Transform objTr;
    public SpriteRenderer shadowRend;

    public s_Caption titleCaption;

    public s_Button buttonOk;
    public s_Button buttonCancel;

    public s_Caption txtEdit;

    public UnityEngine.UI.InputField inputFld;

    public Transform blinkTr;
    public Animation blinkAnim;

    /// <summary>
    /// Default caret offset; UpdateBlinkCharPos uses its own local value of the same size.
    /// </summary>
    public float spaceWidth = 0.1f;
    /// <summary>
    /// Widest allowed caption width in world units, compared against txtEdit.bounds in
    /// ValueChanged.
    /// </summary>
    public float maxWidth = 16.2f;
    /// <summary>
    /// Characters allowed when s_Common.allRangeInputSymbols is off: digits, space, and Cyrillic
    /// and Latin letters.
    /// </summary>
    private List<char> ac = new List<char>("1234567890 АӘБВГҐЃҒДЂЕЁЄЖЗЅИІЇЙЈКЌҚЛЉМНЊҢОӨПРСТЋУҰҮЎФХҺЦЧЏШЩЪЫЬЭЮЯаәбвгґѓғдђеёєжзѕиіїйјкќқлљмнњңоөпрстћуұүўфхһцчџшщъыьэюяABCDEFGHIJKLMNOPQRSTUVWXYZÀÁÂÃÄÅÆĀĂĄÇĆĈĊČÐĎĐÈÉÊËĒĖĘĚƏĜĞĠĢĤĦÌÍÎÏĪĮİIĲĴĶĻŁÑŃŅŇÒÓÔÕÖØŐŒƠŔŘŚŜŞȘŠÞŢŤÙÚÛÜŪŬŮŰŲƯŴÝŶŸŹŻŽabcdefghijklmnopqrstuvwxyzàáâãäåæāăąçćĉċčðďđèéêëēėęěəĝğġģĥħìíîïīįiıĳĵķļłñńņňòóôõöøőœơŕřßśŝşșšþţťùúûüūŭůűųưŵýŷÿźżž");

    /// <summary>
    /// Characters allowed when allRangeInputSymbols is on: the same letters plus punctuation and
    /// symbols, with the double quote, ampersand and backslash appended.
    /// </summary>
    private List<char> ac_all = new List<char>("1234567890- +=×÷±/|¦.,;:…¡!¿?!<>[](){}˜ˆ–—_‹›«»'‘’*§#№º%‰°•†‡√¢$£€¥©®¼½¾¹²³ª¨¯´¸ АӘБВГҐЃҒДЂЕЁЄЖЗЅИІЇЙЈКЌҚЛЉМНЊҢОӨПРСТЋУҰҮЎФХҺЦЧЏШЩЪЫЬЭЮЯаәбвгґѓғдђеёєжзѕиіїйјкќқлљмнњңоөпрстћуұүўфхһцчџшщъыьэюяABCDEFGHIJKLMNOPQRSTUVWXYZÀÁÂÃÄÅÆĀĂĄÇĆĈĊČÐĎĐÈÉÊËĒĖĘĚƏĜĞĠĢĤĦÌÍÎÏĪĮİIĲĴĶĻŁÑŃŅŇÒÓÔÕÖØŐŒƠŔŘŚŜŞȘŠÞŢŤÙÚÛÜŪŬŮŰŲƯŴÝŶŸŹŻŽabcdefghijklmnopqrstuvwxyzàáâãäåæāăąçćĉċčðďđèéêëēėęěəĝğġģĥħìíîïīįiıĳĵķļłñńņňòóôõöøőœơŕřßśŝşșšþţťùúûüūŭůűųưŵýŷÿźżž" + '\"' + "&\\");

    /// <summary>
    /// Starts true so Update ignores keys and clicks until IOpen finishes.
    /// </summary>
    private bool isAnimating = true;
    Vector3 mPos = new Vector3();
     
    void Start()
    {
        inputFld.ActivateInputField();
        inputFld.contentType = UnityEngine.UI.InputField.ContentType.Standard;
        // Registered once here, so the filter also applies to text typed after later Open calls.
        inputFld.onValidateInput += ValidateInput;
        Initialize();
    }

    void Initialize()
    {
        titleCaption.AssignText(s_TextData.enterName_title);
        buttonOk.AssignTextData(s_TextData.enterName_buttonOk);
        buttonCancel.AssignTextData(s_TextData.enterName_buttonCancel);
    }

    /// <summary>
    /// Returning '\0' makes the Unity InputField drop the typed character. Only one of the two
    /// lists applies, chosen by allRangeInputSymbols. A space is rejected at index 0 and right
    /// after a space, so "a  " cannot be typed and the name cannot start with a blank.
    /// </summary>
    public char ValidateInput(string text, int charIndex, char iChr)
    {
        int charCount = text.Length;
        char result = iChr;
        if ((!ac.Contains(iChr)) && (!s_Common.allRangeInputSymbols) || ((!ac_all.Contains(iChr)) && (s_Common.allRangeInputSymbols)))
        {
            result = '\0';
        }
        if ((charIndex == 0) && (iChr == ' '))
        {
            result = '\0';
        }
        if ((charCount > 0) && (text[charCount - 1] == ' ') && (iChr == ' '))
        {
            result = '\0';
        }

        return result;
    }
    
    public void Open()
    {
        // Pre-fills the field with a default name each time the panel opens.
        inputFld.text = s_SaveData.GetDefaultPlayerName();
    
        gameObject.SetActive(true);

        isAnimating = true;
        if (s_MainMenu.instance != null)
        {
            // Stops the choose-player panel and the main menu from reacting to input while this
            // panel owns it; IClose gives control back.
            s_MainMenu.instance.sChoosePlayer.updateInput = false;
            s_MainMenu.instance.updateInput = false;
        }

        StartCoroutine(IOpen());
    }

    public void Close()
    {
        StartCoroutine(IClose());
        isAnimating = true;
    }

    private void Update()
    {
        // Focus is taken back every frame it is lost, and the caret is sent to the end one frame
        // later.
        if (!inputFld.isFocused)
        {
            inputFld.ActivateInputField();
            inputFld.Select();
            StartCoroutine(MoveTextEnd_NextFrame());
        }
        if (!s_Common.inputIsBlocked && !isAnimating)
        {
            bool closeIt = false;
            // GetKey is true on every frame the key is held, but a successful Apply calls Close,
            // which sets isAnimating and stops further calls.
            if (Input.GetKey(KeyCode.Return))
            {
                Apply();
            }
            else
            if (Input.GetButtonDown("Cancel"))
            {
                Close();
                return;
            }
            if (Input.anyKey)
            {
                UpdateBlinkCharPos(false);
            }
            mPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // A false result from UpdateCursor, combined with a click, counts as a click outside
            // and closes the panel.
            closeIt = !s_Button.UpdateCursor(mPos, gameObject);
            if (Input.GetButtonDown("Fire1") && (closeIt))
            {
                Close();
                return;
            }
        }
    }

    /// <summary>
    /// Forces a mesh update so the caption bounds and characterInfo match the new text. If the text
    /// is now wider than maxWidth, the field goes back to the caption's previous text, so the typed
    /// character is rejected. prevLength is the length of the new input text, so the index checks
    /// whether its last character is a space.
    /// </summary>
    public void ValueChanged()
    {
        string prevText = txtEdit.text;
        int prevLength = inputFld.text.Length;
        
        txtEdit.text = inputFld.text;
        txtEdit.ForceMeshUpdate();
        if (txtEdit.bounds.size.x > maxWidth)
        {
            inputFld.text = prevText;
        }
        else
        {
            if ((prevLength > 0) && (inputFld.text[prevLength - 1] == ' '))
            {
                UpdateBlinkCharPos(true);
            }
            else
            {
                UpdateBlinkCharPos();
            }
        }
    }
    
    /// <summary>
    /// Moves the caret sprite under the caption. Glyph corners are taken from txt or txt_sm2,
    /// whichever s_Common.lowQuality selects, and the caption's characterInfo must already match
    /// the text. The caret goes after the glyph before caretPos, or before the first glyph when
    /// caretPos is 0. For example, corners at x 1.0 and 1.4 give a midpoint of 1.2, and 1.2 * 0.25
    /// + 0.1 = 0.4.
    /// </summary>
    void UpdateBlinkCharPos(bool lastspace = false)
    {
        float spaceWidth = 0.1f;
        Vector3 vec = blinkTr.localPosition;
        int caretPos = inputFld.caretPosition;
        float x = 0.0f;
        int textLength = txtEdit.text.Length;
        // With empty text the caret sits at x = 0.1.
        if (textLength <= 0)
        {
            blinkTr.localPosition = new Vector3(x * 0.25f + spaceWidth, vec.y, vec.z);
        }
        else
        if (caretPos > 0)
        {
            Vector3 prevLt, prevRt;
            if (!s_Common.lowQuality)
            {
                prevLt = txtEdit.transform.TransformPoint(txtEdit.txt.textInfo.characterInfo[caretPos - 1].bottomLeft);
                prevRt = txtEdit.transform.TransformPoint(txtEdit.txt.textInfo.characterInfo[caretPos - 1].bottomRight);
            }
            else
            {
                prevLt = txtEdit.transform.TransformPoint(txtEdit.txt_sm2.textInfo.characterInfo[caretPos - 1].bottomLeft);
                prevRt = txtEdit.transform.TransformPoint(txtEdit.txt_sm2.textInfo.characterInfo[caretPos - 1].bottomRight);
            }
            x = (prevLt.x + prevRt.x) / 2.0f;
            blinkTr.localPosition = new Vector3(x * 0.25f + spaceWidth, vec.y, vec.z);
        }
        else
        {
            Vector3 rBegLt, rBegRt;
            if (!s_Common.lowQuality)
            {
                rBegLt = txtEdit.transform.TransformPoint(txtEdit.txt.textInfo.characterInfo[0].bottomLeft);
            rBegRt = txtEdit.transform.TransformPoint(txtEdit.txt.textInfo.characterInfo[0].bottomRight);
            }
            else
            {
                rBegLt = txtEdit.transform.TransformPoint(txtEdit.txt_sm2.textInfo.characterInfo[0].bottomLeft);
                rBegRt = txtEdit.transform.TransformPoint(txtEdit.txt_sm2.textInfo.characterInfo[0].bottomRight);
            }
            x = (rBegLt.x + rBegRt.x) / 2.0f;
            // The offset is subtracted here, which places the caret left of the first glyph.
            blinkTr.localPosition = new Vector3(x * 0.25f - spaceWidth, vec.y, vec.z);
        }
    }

    public void Apply()
    {
        // Trim removes leading and trailing spaces that ValidateInput still lets through, such as
        // a single trailing space.
        string value = inputFld.text.Trim();

        if (CheckProfileName(value))
        {
            s_SaveData.CreateNewProfile(value);
            // Reads the profile from s_Player.saveData after the creation call, so it stores the
            // file name of the profile just made.
            s_SaveData.lastProfile = s_Player.saveData.fileName;
            s_SaveData.SaveLastProfileName();
            s_MainMenu.instance.SetWelcomeName(s_Player.saveData.playerName);
            s_SaveData.LoadProfilesList();
            Close();
            // Closes both panels, so the player returns straight to the main menu.
            s_MainMenu.instance.sChoosePlayer.Close();
        }
    }

    private bool CheckProfileName(string iName)
    {
        // Empty names show ProfileEmpty, and names already in the profile list show ProfileName.
        // Either way Apply does nothing more.
        if ((iName == string.Empty) || (iName == " "))
        {
            s_Message.Show(TMessageName.ProfileEmpty);
            return false;
        }
        else
        if (s_SaveData.SearchInProfileList(iName))
        {
            s_Message.Show(TMessageName.ProfileName);
            return false;
        }
      
        return true;
    }

    /// <summary>
    /// Removes at most one trailing space: "abc  " becomes "abc ".
    /// </summary>
    void DeleteLastSpace(ref string text)
    {
        int length = text.Length;
        if ((length > 0) && (text[length - 1] == ' '))
        {
            text = text.Remove(length - 1);
        }
    }

    /// <summary>
    /// Returns the baseline origin of the glyph at iCaretPos from the active text component; the
    /// index must be inside characterInfo.
    /// </summary>
    float GetBlinkPosForCaret(int iCaretPos)
    {
        if (!s_Common.lowQuality)
        {
            return txtEdit.txt.textInfo.characterInfo[iCaretPos].origin;
        }
        else
        {
            return txtEdit.txt_sm2.textInfo.characterInfo[iCaretPos].origin;
        }
    }

    IEnumerator MoveTextEnd_NextFrame()
    {
        // Waits one frame so the caret move takes place after the activation requested in Update.
        yield return 0;
        inputFld.MoveTextEnd(false);
        UpdateBlinkCharPos();
    }

    /// <summary>
    /// t grows by 1.2 per second, so the animation lasts about 0.83 s. The curve value f drives
    /// alpha and scale from 0.8 to 1.0, so f = 0.5 gives a scale of 0.9. The shadow alpha is scaled
    /// from its colour at the start.
    /// </summary>
    IEnumerator IOpen()
    {
        s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_panel_open);
        AnimationCurve curve = s_Common.instance.curves[0];
        float animSpeed = 1.2f;
        float t = 0.0f;
        Color shadowCol = shadowRend.color;
        while (t < 1.0f)
        {
            t += Time.deltaTime * animSpeed;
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
        // Syncs the caption and caret with the pre-filled name only once the panel is fully shown,
        // then releases input.
        ValueChanged();
        inputFld.MoveTextEnd(false);
        UpdateBlinkCharPos();
        blinkTr.gameObject.SetActive(true);
        isAnimating = false;
    }

    IEnumerator IClose()
    {
        blinkTr.gameObject.SetActive(false);
        AnimationCurve curve = s_Common.instance.curves[0];
        float animSpeed = 1.2f;
        float t = 0.0f;
        Color shadowCol = shadowRend.color;

        while (t < 1.0f)
        {
            t += Time.deltaTime * animSpeed;
            if (t > 1.0f)
            {
                t = 1.0f;
            }

            float f = curve.Evaluate(t);
            // The scale shrinks to 0 as f reaches 1.
            float sc = 1.0f - (f * 1.0f);
            sAlpha.Alpha = 1.0f - f;
            objTr.localScale = new Vector3(sc, sc, 1.0f);
            shadowRend.color = new Color(shadowCol.r, shadowCol.g, shadowCol.b, shadowCol.a * (1.0f - f));
            yield return new WaitForEndOfFrame();
        }

        // Restores the full shadow alpha on the hidden object. The next IOpen reads this colour as
        // its base, and would fade to nothing otherwise.
        shadowRend.color = new Color(shadowCol.r, shadowCol.g, shadowCol.b, shadowCol.a);

        if (s_MainMenu.instance != null)
        {
            s_MainMenu.instance.sChoosePlayer.updateInput = true;
            s_MainMenu.instance.updateInput = false;
        }
        isAnimating = false;
        gameObject.SetActive(false);
        // Clears the s_Alpha flag so the next open starts its fade afresh.
        sAlpha.initialized = false;
    }
}
