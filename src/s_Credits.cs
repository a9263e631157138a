/*
 * Builds a scrolling credits list once from s_TextData.credits, then scrolls its parent transform
 * upward every frame and fades each entry's alpha near the minY and maxY bounds. Open resets the
 * scroll, builds the entries and plays the opening animation. The animation's show event clears
 * isAnimating, which starts Cancel handling and cursor updates. Close gives input back to the main
 * menu and hides the panel.
 */
using System.Collections.Generic;
using UnityEngine;

public class s_Credits : MonoBehaviour
{
    public static s_Credits instance = null;

    public float leadingBlock;
    public float startY;
    public float minY;
    public float maxY;

    public float speed = 1.0f;

    public float leadingName = 0.5f;
    public float leadingTitle = 0.6f;

    private int strCount;
    private bool isAnimating = true;
    private Vector3 mPos = new Vector3();
    /// <summary>
    /// Running downward distance from startY, built up during generation. Update also uses it as
    /// the scroll distance after which the list wraps around.
    /// </summary>
    private float offSet;

    public GameObject creditsObj;

    public Transform sTr;
    public GameObject pTitle, pName;

    /// <summary>
    /// trList and trText are filled together, so index i refers to the same entry in both; strCount
    /// is their shared length.
    /// </summary>
    private List<Transform> trList = new List<Transform>();
    private List<s_Caption> trText = new List<s_Caption>();

    public Animation anim;

    public GameObject fadeInObj;
    public s_Button buttonBack;

    private bool isGenerated;
    private bool finalMessageNow;

    /// <summary>
    /// Turns off main-menu input while the credits are open. Input stays blocked until the opening
    /// animation calls OnShowEvent.
    /// </summary>
    public void Open()
    {
        if (s_MainMenu.instance != null)
        {
            s_MainMenu.instance.updateInput = false;
        }
        instance = this;
        isAnimating = true;

        gameObject.SetActive(true);
        sTr.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        GenerateCredits();
        buttonBack.AssignTextData(s_TextData.credits_buttonClose);
        anim.Play("credits_open");
       
    }   
    /// <summary>
    /// Restores main-menu input. The generated entries stay under sTr, so reopening reuses them.
    /// </summary>
    public void Close()
    {
        isAnimating = false;
        if (s_MainMenu.instance != null)
        {
            s_MainMenu.instance.updateInput = true;
        }
        creditsObj.SetActive(false);
        gameObject.SetActive(false);
    }
    
    private void GenerateCredits()
    {
        // Generation runs once, so reopening does not duplicate entries or keep adding to offSet.
        if (!isGenerated)
        {
            strCount = 0;
            int i = 0;
            for (int cnt = s_TextData.credits.Count; i < cnt; i++)
            {
                GameObject titleObj; 
                titleObj = Instantiate(pTitle);
                titleObj.name = "title";
                Transform titleTr = titleObj.transform;
                titleTr.parent = sTr;
                s_Caption titleCaption = titleObj.GetComponent<s_Caption>();
                titleCaption.text = s_TextData.credits[i].title;
                titleCaption.ForceMeshUpdate();
                // A title gets leadingName plus leadingTitle of space above it. With startY 0,
                // leadingName 0.5 and leadingTitle 0.6, the first title sits at -1.1, its first
                // name at -1.6 and its second name at -2.1.
                offSet += leadingName + leadingTitle;
                titleTr.localPosition = new Vector3(0.0f, startY - offSet, 0.0f);
                trList.Add(titleTr);
                trText.Add(titleCaption);
                strCount++;

                List<string> names = s_TextData.credits[i].names;
                int j = 0;
                for (int namesCount = names.Count; j < namesCount; j++)
                {
                    GameObject nameObj;
                    nameObj = Instantiate(pName);
                    nameObj.name = "name";
                    Transform nameTr = nameObj.transform;
                    nameTr.parent = sTr;
                    s_Caption nameCaption = nameObj.GetComponent<s_Caption>();
                    nameCaption.text = names[j];
                    nameCaption.ForceMeshUpdate();
                    offSet += leadingName;
                    nameTr.localPosition = new Vector3(0.0f, startY - offSet, 0.0f);
                    trList.Add(nameTr);
                    trText.Add(nameCaption);
                    strCount++;
                }
                // Adds an extra gap after each title's block of names.
                offSet += leadingBlock;
            }

            isGenerated = true;
        }
    }

    private void Update()
    {
        if (finalMessageNow)
        {
            return;
        }

        if (enabled)
        {
            sTr.localPosition += new Vector3(0.0f, speed * Time.deltaTime, 0.0f);

            // Once the list has scrolled 10 units past its total height, it jumps back to startY
            // and repeats.
            if (sTr.localPosition.y > (offSet + 10.0f))
            {
                sTr.localPosition = new Vector3(0.0f, startY, 0.0f);
            }

            float value = 0.0f;
            for (int i = 0; i < strCount; i++)
            {
                // Alpha is 1 minus how far the entry is past the bound, clamped to 0..1. An entry
                // 0.3 below minY gets alpha 0.7, and one 1 or more units past gets 0. The check
                // uses world position.
                if (trList[i].position.y < minY)
                {
                    float len = (minY - trList[i].position.y);
                    if (len > 1.0f)
                    {
                        len = 1.0f;
                    }
                    else if (len < 0.0f)
                    {
                        len = 0.0f;
                    }
                    value = 1.0f - len;
                    trText[i].color = new Color(trText[i].color.r, trText[i].color.g, trText[i].color.b, value);
                }
                else if (trList[i].position.y > maxY)
                {
                    float len = (trList[i].position.y - maxY);
                    if (len > 1.0f)
                    {
                        len = 1.0f;
                    }
                    else if (len < 0.0f)
                    {
                        len = 0.0f;
                    }

                    value = 1.0f - len;
                    trText[i].color = new Color(trText[i].color.r, trText[i].color.g, trText[i].color.b, value);
                }
                else
                {
                    // Entries between minY and maxY are fully opaque.
                    trText[i].color = new Color(trText[i].color.r, trText[i].color.g, trText[i].color.b, 1.0f);
                }
            }
        }

        // Cancel and cursor input are ignored until isAnimating is false.
        if (!isAnimating)
        {
            if (Input.GetButtonDown("Cancel"))
            {
                Close();
                return;
            }
            mPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            s_Button.UpdateCursor(mPos, gameObject);
        }
    }

    /// <summary>
    /// Called when the opening animation's show event fires; it enables Cancel and cursor handling
    /// in Update.
    /// </summary>
    public void OnShowEvent()
    {
        isAnimating = false;
    }

    public void OnHideEvent()
    {

    }
}
