/*
 * Presents two TextMeshPro labels as one caption, so callers set text, color, size, spacing,
 * alignment, wrapping and scale in one place. Every setter writes the main label, and also writes
 * the second label when s_Common.lowQuality is set and that label is assigned. Getters read from
 * the second label under the same condition, otherwise from the main one. Start activates the main
 * label only when lowQuality is off and the second only when it is on, so reads come from the
 * shown label. AssignText copies a txt_Text's settings through these setters.
 */
using UnityEngine;
using TMPro;

#pragma warning disable 0618
public class s_Caption : MonoBehaviour 
{
	/// <summary>
	/// Must be assigned: every setter and ForceMeshUpdate dereference it without a null check.
	/// </summary>
	public TextMeshPro txt;
	/// <summary>
	/// May be left null, in which case every member works on txt alone even in low quality mode.
	/// </summary>
	public TextMeshPro txt_sm2;
	
	public string text
	{
		set
		{
			txt.text = value;
			if (s_Common.lowQuality && txt_sm2 != null)
			{
				txt_sm2.text = value;
			}
		}
		
		get
		{
			if (s_Common.lowQuality && txt_sm2 != null)
			{
				return txt_sm2.text;
			}
			else
			{
				return txt.text;
			}
			 
		}
	}
	
	/// <summary>
	/// Horizontal size of the active label's bounds, so it reflects the last mesh build; call
	/// ForceMeshUpdate after changing text if the new size is needed at once.
	/// </summary>
	public float width
	{
		get
		{
			if (s_Common.lowQuality && txt_sm2 != null)
			{
				return txt_sm2.bounds.size.x;
			}
			else
			{
				return txt.bounds.size.x;
			}
		}
	}
	
	public Color color
	{
		set
		{
			txt.color = value;
			if (s_Common.lowQuality && txt_sm2 != null)
			{
				txt_sm2.color = value;
			}
		}
		get
		{
			if (s_Common.lowQuality && txt_sm2 != null)
			{
				return txt_sm2.color;
			}
			else
			{
				return txt.color;
			}
		}
	}
	
	public float fontSize
	{
		set
		{
			txt.fontSize = value;
			if (s_Common.lowQuality && txt_sm2 != null)
			{
				txt_sm2.fontSize = value;
			}
		}
		get
		{
			if (s_Common.lowQuality && txt_sm2 != null)
			{
				return txt_sm2.fontSize;
			}
			else
			{
				return txt.fontSize;
			}
		}
	}
	
	public Bounds bounds
	{
		get
		{
			if (s_Common.lowQuality && txt_sm2 != null)
			{
				return (txt_sm2.bounds);
			}
			else
			{
				return (txt.bounds);
			}
		}
	}
	
	public float characterSpacing
	{
		set
		{
			txt.characterSpacing = value;
			if (s_Common.lowQuality && txt_sm2 != null)
			{
				txt_sm2.characterSpacing = value;
			}
		}
		get
		{
			if (s_Common.lowQuality && txt_sm2 != null)
			{
				return txt_sm2.characterSpacing;
			}
			else
			{
				return txt.characterSpacing;
			}
		}
	}
	public float lineSpacing
	{
		set
		{
			txt.lineSpacing = value;
			if (s_Common.lowQuality && txt_sm2 != null)
			{
				txt_sm2.lineSpacing = value;
			}
		}
		get
		{
			if (s_Common.lowQuality && txt_sm2 != null)
			{
				return txt_sm2.lineSpacing;
			}
			else
			{
				return txt.lineSpacing;
			}
		}
	}
	 
	public TextAlignmentOptions alignment
	{
		set 
		{ 
			txt.alignment = value;
			if (s_Common.lowQuality && txt_sm2 != null)
			{
				txt_sm2.alignment = value;
			}
		}
		get 
		{
			if (s_Common.lowQuality && txt_sm2 != null)
			{
				return txt_sm2.alignment;
			}
			else
			{
				return txt.alignment;
			}
		}
	}
	
	public bool enableWordWrapping
	{
		set 
		{
			txt.enableWordWrapping = value;
			if (s_Common.lowQuality && txt_sm2 != null)
			{
				txt_sm2.enableWordWrapping = value;
			}
		}
		get 
		{
			if (s_Common.lowQuality && txt_sm2 != null)
			{
				return txt_sm2.enableWordWrapping;
			}
			else
			{
				return txt.enableWordWrapping;
			}
		}
	}
	
	public Vector3 Scale
	{
		get
		{
			if (s_Common.lowQuality && txt_sm2 != null)
			{
				return txt_sm2.rectTransform.localScale;
			}
			else
			{
				return txt.rectTransform.localScale;
			}
		}
		set
		{
			txt.rectTransform.localScale = value;
			if (s_Common.lowQuality && txt_sm2 != null)
			{
				txt_sm2.rectTransform.localScale = value;
			}
		}
		
		
	}
	
	/// <summary>
	/// Visibility is chosen once here, so a later change to lowQuality does not swap which label is
	/// active.
	/// </summary>
	void Start () 
	{
		if (txt != null)
		{
			txt.gameObject.SetActive(!s_Common.lowQuality);
		}
		if (txt_sm2 != null)
		{
			txt_sm2.gameObject.SetActive(s_Common.lowQuality);
		}
	}
	
	public void ForceMeshUpdate()
	{
		txt.ForceMeshUpdate();
		if (s_Common.lowQuality && txt_sm2 != null)
		{
			txt_sm2.ForceMeshUpdate();
		}
	}
	
	public void AssignText(txt_Text iText)
	{
		text = iText.text;
		fontSize = iText.fontSize;
		characterSpacing = iText.spacing;
		lineSpacing = iText.leading;
		alignment = s_TextData.Aligment(iText.alignmentX,iText.alignmentY);
		enableWordWrapping = iText.wordWrap;
		Transform cTransform = gameObject.transform;
		// The offset is added to the current position rather than replacing it, so calling
		// AssignText twice moves the caption twice: from (1,0,0) with offset (2,3), the first call
		// gives (3,3,0) and the second (5,6,0).
		cTransform.localPosition = cTransform.localPosition + new Vector3(iText.textOffSet.x,iText.textOffSet.y,0);
		Scale = iText.textScale;
	}
	
	public void AssignText(txt_Text iText,string iUpdatedText)
	{
		AssignText(iText);
		// A null update keeps the text copied from iText, while any other value replaces it after
		// all other settings are applied.
		if (iUpdatedText != null) text = iUpdatedText;
	}

}
