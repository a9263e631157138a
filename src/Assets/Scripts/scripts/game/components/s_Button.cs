/*
 * Runs a sprite button that responds to 2D raycasts, not to Unity's UI event system. A caller
 * passes a world point to UpdateCursor each frame. It hits colliders tagged Button and passes each
 * one to UpdateButtonTr. UpdateButtonTr fires onOver, checks the owner by name and lights the
 * button up. On a Fire1 press it calls OnClick if the tutorial allows it. Update fades the light
 * out again, and the Template and Disabled setters swap sprites and text colour. Disabled relies
 * on SaveDefaultColor having captured the enabled colour first.
 */
using UnityEngine;
using UnityEngine.Events;
using TMPro;

#pragma warning disable 618

public class s_Button : MonoBehaviour
{
	public UnityEngine.Events.UnityEvent onClick = new UnityEngine.Events.UnityEvent ();
	public UnityEngine.Events.UnityEvent onOver = new UnityEngine.Events.UnityEvent ();
	public bool doAnimate = true;
	public bool doSound = true;
	public bool doResetInput = true;
	public bool doUpdate = true;
	public GameObject owner;
	/// <summary>
	/// Backing field for Disabled, serialized so Awake applies the inspector value through the
	/// Disabled setter.
	/// </summary>
	[SerializeField] private bool disabled = false;
	/// <summary>
	/// When true, UpdateCursor stops after this button accepts the hover, so buttons further down
	/// the hit list are not handled.
	/// </summary>
	public bool doBreak = true;
	public bool doAnimClick = true;
	/// <summary>
	/// While true, OnClick does nothing, but the button still lights up.
	/// </summary>
	public bool onPressedMode = false;
	/// <summary>
	/// Fades the light with unscaled time, so it keeps fading while Time.timeScale is 0.
	/// </summary>
	public bool unscaledMode = false;
	/// <summary>
	/// Setting this field directly applies nothing; only the Template setter copies the template's
	/// looks.
	/// </summary>
	public int template = 5;
	public bool ignoreTutorial = false;
	public bool invisible = false;

	public Sprite pEnabledSprite;
	public Sprite pDisabledSprite;
	public float lightUpMaxLevel = 0.5f;
	public SpriteRenderer sprRend;
	public GameObject lightObj;
	public SpriteRenderer lightSprRend;
	public Animator anim;
	public BoxCollider2D box2d;
	public TextMeshPro txt;
	/// <summary>
	/// Used in place of txt when s_Common.lowQuality is set; Awake shows only one of the two.
	/// </summary>
	public TextMeshPro txt_sm2;
	string text;
	Color defaultTxtColor;
	bool defaultColorWasSaved = false;
	public Color gsTxtColor;
	
	/// <summary>
	/// While set, further clicks go through only if doAnimClick is true.
	/// </summary>
	bool isAnimationNow = false;
	/// <summary>
	/// LightUp plays the hover sound only when this differs from the button's own hash.
	/// </summary>
	public static int lastOverButtonHash = 0;
	/// <summary>
	/// Current alpha of the light sprite. It is set to lightUpMaxLevel on hover and brought down
	/// toward 0 by Update.
	/// </summary>
	float lightLevel = 0;
	
	public string Text
	{
		// Writes to txt without a null check, so txt must be assigned before Text is set.
		set
		{
			text = value;
			txt.text = text;
			if (s_Common.lowQuality && txt_sm2 != null)
			{
				txt_sm2.text = text;
			}
		}
		get
		{
			return text;
		}
	}
	
	/// <summary>
	/// A zero-length ray returns every collider overlapping iPos. Returns true if any Button-tagged
	/// hit passed the owner check. Passing iOwner limits input to buttons whose owner has the same
	/// name, as the cheats panel does with its own GameObject.
	/// </summary>
	public static bool UpdateCursor(Vector2 iPos,GameObject iOwner)
	{
		bool found = false;
		var currHits = Physics2D.RaycastAll(iPos, Vector2.zero);
		foreach (var hit in currHits)
		{
			Transform currHit = hit.transform;
			if (currHit != null && currHit.CompareTag("Button"))
			{
				if (s_Button.UpdateButtonTr(currHit,iOwner))
				{
					found = true;
					s_Button sBtn = currHit.GetComponent <s_Button> ();
					// A button with doBreak set to false lets later hits under the same point be
					// handled as well.
					if (sBtn != null && sBtn.doBreak)
					{
						break;
					}
				}
			}
		}
		return found;
	}
	
	public static bool UpdateButtonTr(Transform iTr,GameObject iOwner = null)
	{
		bool found = false;
		s_Button sBtn = iTr.GetComponent <s_Button> ();
		if (sBtn != null)
		{
			// onOver fires before the owner check, so buttons that the owner filter rejects still
			// get it.
			sBtn.OnOver ();
			bool ownerCheck = true;
			// Owners are compared by name, not by reference, and a button with no owner fails
			// whenever an owner is given.
			if (iOwner != null)
			{
				if (sBtn.owner == null)
				{
					ownerCheck = false;
				}
				else if (sBtn.owner.name != iOwner.name)
				{
					ownerCheck = false;
				}
			}
			if (ownerCheck)
			{
				found = true;
				sBtn.LightUp ();
				if (Input.GetButtonDown ("Fire1"))
				{
					if (s_Tutorial.CheckForTutorialAction(TTutorialAction.ButtonClick, sBtn) || sBtn.ignoreTutorial)
					{
						sBtn.OnClick();
					}
				}
				// ResetInputAxes clears all input for the rest of the frame, so other code does
				// not also act on this press. This is skipped during a tutorial unless the button
				// ignores the tutorial.
				if (!sBtn.invisible && sBtn.doResetInput == true)
				{
					if (!s_Common.isTutorialNow || sBtn.ignoreTutorial )
					{
						Input.ResetInputAxes ();
					}
				}
			}
		}
		return found;
	}

	// Template must be called as close to the AddComponent as possible
	public int Template
	{
		set 
		{ 
			template = value;
			AssignTemplate(template);
		}
		get
		{
			return template;
		}
	}
	
	/// <summary>
	/// Does nothing if the index has no template. Afterwards the current disabled state is applied
	/// again, so the sprite matches the new template's enabled or disabled sprite.
	/// </summary>
	void AssignTemplate(int iTemplate)
	{
		s_Button sButton = s_Common.instance.sCommonPrefabs.GetButtonTemplate(iTemplate);
		if (sButton != null)
		{
			pEnabledSprite = sButton.pEnabledSprite;
			pDisabledSprite = sButton.pDisabledSprite;
			sprRend.sprite = sButton.sprRend.sprite;
			lightSprRend.sprite = sButton.lightSprRend.sprite;
			box2d.size = sButton.box2d.size;
			box2d.offset = sButton.box2d.offset;
			if (txt != null)
			{
				RectTransform rTransform =  txt.rectTransform;
				rTransform.sizeDelta = sButton.txt.rectTransform.sizeDelta;
			}
			SaveDefaultColor ();
			Disabled = disabled;
		}
	}
	public void AssignTextData(txt_Button iTxtData)
	{
		if (iTxtData != null)
		{
			AssignTemplate(iTxtData.template);
			gameObject.transform.localScale = iTxtData.buttonScale;
			s_TextData.AssignText(txt.gameObject,iTxtData);
			if (s_Common.lowQuality && txt_sm2 != null)
			{
				s_TextData.AssignText(txt_sm2.gameObject,iTxtData);
			}
			Text = iTxtData.text;
		}
	}
		
	/// <summary>
	/// Enabling restores defaultTxtColor, which is only valid once SaveDefaultColor has run. A
	/// missing sprite for the new state leaves the current sprite in place.
	/// </summary>
	public bool Disabled
	{
		set
		{
			disabled = value;
			if (!disabled)
			{
				if (txt != null)
				{
					txt.color = defaultTxtColor;
				}
				if (pEnabledSprite != null)
				{
					sprRend.sprite = pEnabledSprite;
				}
			}
			else
			{
				if (txt != null)
				{
					txt.color = gsTxtColor;
				}
				if (pDisabledSprite != null)
				{
					sprRend.sprite = pDisabledSprite;
				}
			}
		}
		get
		{
			return disabled;
		}
	}
	
	public void OnClick()
	{
		// doUpdate is cleared during ButtonFade, which blocks clicks mid-fade.
		if (doUpdate && !disabled && !onPressedMode)
		{
			if (!isAnimationNow || doAnimClick)
			{
				onClick.Invoke();
				if (doAnimate && anim != null)
				{
					anim.Play("button_click_0");
					isAnimationNow = true;
				}
				if (doSound)
				{
					s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_button_click);
				}	
			}
		}
	}
	
	public void OnOver()
	{
		onOver.Invoke ();
	}
	
	/// <summary>
	/// Runs on every hovered frame and keeps lightLevel at its maximum, so fading starts only once
	/// the cursor leaves. The hover sound and activation happen only when the light object is
	/// inactive, that is, on the first hover after a fade has finished.
	/// </summary>
	public void LightUp()
	{
		if (doUpdate && !disabled)
		{
			lightLevel = lightUpMaxLevel;
			if (lightObj != null && !lightObj.activeSelf)
			{
				int iHash = GetHashCode();
				if (lastOverButtonHash != iHash && doSound)
				{
					s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_button_over);
				}
				if (lightObj != null)
				{
					lightObj.SetActive(true);
					if (unscaledMode)
					{
						lightObj.transform.position = gameObject.transform.position;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Example: with lightUpMaxLevel 0.5 and a fade speed of 2, the light reaches alpha 0 and hides
	/// 0.25 seconds after the hover ends.
	/// </summary>
	public void Update()
	{
		if (lightObj != null && lightObj.activeSelf)
		{
			if (!unscaledMode)
			{
				if (lightLevel > 0)
				{
					lightLevel -= Time.deltaTime*s_Const.buttonsFadeOutSpeed;
				}
				
				if (lightLevel <= 0)
				{
					lightLevel = 0;
					lightObj.SetActive(false);
				}
				Color currColor = lightSprRend.color;
				lightSprRend.color = new Color(currColor.r,currColor.g,currColor.b,lightLevel);
			}
			else
			{
				if (lightLevel > 0)
				{
					lightLevel -= Time.unscaledDeltaTime*s_Const.buttonsFadeOutSpeed;
				}
				
				if (lightLevel <= 0)
				{
					lightLevel = 0;
					lightObj.SetActive(false);
				}
				Color currColor = lightSprRend.color;
				lightSprRend.color = new Color(currColor.r,currColor.g,currColor.b,lightLevel);
			}
		}
	}
	
	void Awake()
	{
		if (txt != null)
		{
			txt.gameObject.SetActive(!s_Common.lowQuality);
		}
		if (txt_sm2 != null)
		{
			txt_sm2.gameObject.SetActive(s_Common.lowQuality);
		}
	
		 // Captures the text colour before the Disabled setter can replace it with gsTxtColor.
		 SaveDefaultColor ();
		Disabled = disabled;
	}
	
	/// <summary>
	/// Captures the colour once, and only if txt exists. Later calls keep the first colour, so a
	/// first call made while the text is greyed would store the grey.
	/// </summary>
	public void SaveDefaultColor()
	{
		if (!defaultColorWasSaved)
		{
			if (txt != null) 
			{
				
				defaultColorWasSaved = true;
				defaultTxtColor = txt.color;
			}
		}
	}

	/// <summary>
	/// Must be called when the click animation ends. Until then isAnimationNow stays set, and
	/// buttons with doAnimClick false ignore clicks.
	/// </summary>
	public void OnAnimationFinished()
	{
		isAnimationNow = false;
	}

	public void EnableCollision(bool value)
	{
		box2d.enabled = value;
	}
}
#pragma warning restore 618
