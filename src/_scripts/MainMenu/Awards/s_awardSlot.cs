/*
 * Shows one award's progress in a list. On each enable it reads the current value from
 * s_Awards.GetAwardValue and compares it with three thresholds in s_Awards.values[awardIndex,
 * 0..2], which the code treats as ascending. From that it works out bestMedal, the number of
 * thresholds reached from 0 to 3. bestMedal picks the panel sprite, the icon and the text colours,
 * and it controls which medal markers show. OnEnable runs the steps in order because
 * GenerateMedalsPos and UpdateTextColor read the bestMedal that UpdateMedalValueAndSprite sets.
 */
using UnityEngine;

public class s_awardSlot : MonoBehaviour {

	public int awardIndex;
	private int awardValue;
	private int bestMedal;

	public SpriteRenderer panelSprRend;
	public Sprite[] pPanelSprites;
	public SpriteRenderer iconSprRend;
	public Sprite pIconGrayscale;
	public Sprite pIconOpened;
	public Transform progressTr;
	public Transform[] medalsTr;
	public s_Caption nameText;
	public s_Caption descriptionText;
	public s_Caption valueText;

	private Sprite progressSpr;
	private float progress;
	/// <summary>
	/// Setting Progress writes the value straight into the x scale of progressTr, and OnEnable
	/// clamps it to 0..1 first.
	/// </summary>
	public float Progress {
		get { 
			return progress; 
		}
		set { 
			progress = value;
			if (progressSpr != null) {
				Destroy(progressSpr);
			}
			Vector3 scale = progressTr.localScale;
			progressTr.localScale = new Vector3(progress, scale.y, scale.z);
		}
	}
	
	public Color[] titleColors = new Color[] {new Color32 (0,0,0,0), new Color32 (0,0,0,0), new Color32 (0,0,0,0), new Color32 (0,0,0,0)};
	public Color[] textColors = new Color[] {new Color32 (0,0,0,0), new Color32 (0,0,0,0), new Color32 (0,0,0,0), new Color32 (0,0,0,0)};

	/// <summary>
	/// Each lower threshold's share of the top threshold maps onto x from -1.085 to 1.085. For
	/// example, 50 of 200 gives pos 0.25 and x -0.5425. A marker stays visible only while its tier
	/// has not been reached.
	/// </summary>
	private void GenerateMedalsPos() {
		float pos;
		int maxMedals;
		int medalsCount;

		maxMedals = s_Awards.values[awardIndex, 2];
		medalsCount = 3;
		
		for(int i = 0; i < medalsCount-1; i++) {
			pos = (float)s_Awards.values[awardIndex, i] / (float)maxMedals;
			Vector3 medalPos = medalsTr[i].localPosition;
			medalsTr[i].localPosition = new Vector3(-1.085f + pos*2.17f, medalPos.y, medalPos.z);
			medalsTr[i].gameObject.SetActive((i >= bestMedal));
		}

		medalsTr[2].gameObject.SetActive((bestMedal < 3));
	}
	
	/// <summary>
	/// Below the top threshold the text shows the next threshold not yet reached. With value 60 and
	/// thresholds 50/100/200, dif becomes 1 and the text reads "60/100".
	/// </summary>
	private void UpdateValueText() {
		int dif = 0;
		if (awardValue >= s_Awards.values[awardIndex, 2]) {
			valueText.text = awardValue.ToString();
		}
		else {
			for(int i = 0; i < 2; i++) {
				if (awardValue >= s_Awards.values[awardIndex, i]) {
					dif = i+1;
				}
			}
			valueText.text = awardValue.ToString() + "/" + (s_Awards.values[awardIndex, dif]).ToString();
		}
	}

	private void UpdateMedalValueAndSprite() {
		bestMedal = 0;
		
		for(int i = 0; i < 3; i++) {
			if (awardValue >= s_Awards.values[awardIndex, i]) {
				bestMedal = i+1;
			}
		}

		panelSprRend.sprite = pPanelSprites[bestMedal];
		if (bestMedal >= 1) {
			iconSprRend.sprite = pIconOpened;
		}
		else {
			iconSprRend.sprite = pIconGrayscale;
		}
	}

	private void UpdateTextColor() {
		nameText.color = titleColors[bestMedal];
		descriptionText.color = textColors[bestMedal];
		valueText.color = textColors[bestMedal];
	}

	private void UpdateAwardValue() {
		awardValue = s_Awards.GetAwardValue(awardIndex);
	}

	private void OnEnable() {
		UpdateAwardValue();

		float p = (float)awardValue/(float)s_Awards.values[awardIndex, 2];
		if (p > 1f) {
			p = 1f;
		}
		else if (p < 0f) {
			p = 0f;
		}
		Progress = p;

		UpdateMedalValueAndSprite();
		GenerateMedalsPos();
		UpdateValueText();
		UpdateTextColor();
	}

}
