/*
 * Shows a dialog panel whose layout comes from a text record. AssignText copies the text
 * formatting into the caption, picks a panel template, and applies scale and offset. Open
 * activates the object and runs a coroutine that fades and scales the panel and its shadow in on
 * unscaled time, keeping the shared dialog's isAnimating set until it finishes. While the object
 * is active, each press of Fire1 is forwarded to the shared dialog's Continue.
 */
using UnityEngine;
using System.Collections;
using TMPro;

public class s_DialogObject : MonoBehaviour {
    public Transform panelTr;
    public SpriteRenderer panelSprRend;
	public SpriteRenderer shadowRend;
	public Transform shadowTr;
	public s_Alpha sAlpha;

    /// <summary>
    /// Parallel tables indexed by template, giving the text's Y position and text box height for
    /// each of six templates.
    /// </summary>
    float[] templatePosY = new float[] {0.025f, 0.025f, 0.037f, 0.031f, 0.043f, 0.061f};
    float[] templateHeight = new float[] {2.1f, 3.55f, 4.7f, 6.76f, 8.59f, 10.94f};
    int template = 0;
    public int Template { 
        get {
            return template; 
        }
        set {
            template = value;
            s_CommonPrefabs cPref = s_Common.instance.sCommonPrefabs;
            // A template outside the sprite array, or one with a null sprite, changes nothing but
            // the stored index.
            if (template < cPref.pDialogsTemplateSprites.Length) {
                if (cPref.pDialogsTemplateSprites[template] != null) {
                    panelSprRend.sprite = cPref.pDialogsTemplateSprites[template];
            
                    RectTransform rectTrans = txt.txt.rectTransform;
                    // In low quality, the alternate text object is repositioned instead when it
                    // exists.
                    if (s_Common.lowQuality && txt.txt_sm2 != null) {
                      rectTrans = txt.txt_sm2.rectTransform;
                    }

                    if (template < templatePosY.Length) {
                        rectTrans.localPosition = new Vector3(rectTrans.localPosition.x, templatePosY[template], rectTrans.localPosition.z);
                    }
                    if (template < templateHeight.Length) {
                        rectTrans.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, templateHeight[template]);
                    }
                }
            }
        }
    }
    public s_Caption txt;
    [HideInInspector]
    public txt_Dialog txtData;
    public void AssignText(txt_Dialog iTxtMsg) {
        txtData = iTxtMsg;
        txt.text = txtData.text;
        
        txt.fontSize = txtData.fontSize;

        txt.characterSpacing = txtData.spacing;
        txt.lineSpacing = txtData.leading;
        txt.alignment = s_TextData.Aligment(txtData.alignmentX, txtData.alignmentY);
        txt.enableWordWrapping = txtData.wordWrap;
        // Template is set after the text formatting because its setter moves and resizes the text
        // rectangle.
        Template = txtData.template;
        txt.Scale = iTxtMsg.textScale;
        panelTr.localScale = iTxtMsg.scale;
        // The offset is added to the current position, so assigning text twice shifts the panel
        // twice.
        panelTr.localPosition += new Vector3(iTxtMsg.offSet.x, iTxtMsg.offSet.y, 0);
    }

    public void Open() {
        gameObject.SetActive(true);
        StartCoroutine(IOpen());  
    }
    public void Close() {
        gameObject.SetActive(false);  
        // Deactivating the object stops a running IOpen, which would otherwise leave isAnimating
        // set, so it is cleared here.
        s_Dialog.instance.isAnimating = false;
    }
    public float showSpeed = 1;
    IEnumerator IOpen() {
        s_Dialog sDialog = s_Dialog.instance;
        sDialog.isAnimating = true;
        AnimationCurve curve = s_Common.instance.curves[0];
        float animSpeed = showSpeed;
        float t = 0;
        Color shadowCol = shadowRend.color;
        while (t < 1) {
            // Unscaled time keeps the opening animation running even when timeScale is 0.
            t += Time.unscaledDeltaTime * animSpeed; 
            if (t > 1) { t = 1; }
            float k = curve.Evaluate(t);
            // The panel grows from 80% to full size as the curve goes from 0 to 1; for example, k
            // = 0.5 gives 0.9.
            float s = 0.8f + k * 0.2f;
            sAlpha.Alpha = k;
            panelTr.localScale = new Vector3(s, s, 1);
			shadowRend.color = new Color(shadowCol.r, shadowCol.g, shadowCol.b, shadowCol.a * k);
                
            yield return new WaitForEndOfFrame();
        }
        sDialog.isAnimating = false;
    }
    void Update() {
        if (Input.GetButtonDown("Fire1")) {
            if (s_Dialog.instance != null) {
                s_Dialog.instance.Continue();
            }
        }
    }
}
