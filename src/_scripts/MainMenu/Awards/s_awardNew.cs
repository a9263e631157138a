/*
 * Shows a popup for a newly earned award. Init places it at a fixed position, picks the panel
 * sprite and text colours by medal tier, shows the icon whose index matches the award, fills in
 * the name and description from s_TextData, and bursts up to three particle systems. The object
 * survives scene loads until FinishEvent clears s_Common.isNewAwardNow, hands off to
 * s_Awards.CheckForNewAwards and destroys itself.
 */
using UnityEngine;

public class s_awardNew : MonoBehaviour {

	public static s_awardNew instance = null;
	public SpriteRenderer panelRend;
	public Sprite[] pPanelSprites;
	public GameObject[] iconsObjs;
	public s_Caption nameText;
	public s_Caption descriptionText;
	public s_Caption valueText;

	public Animator anim;
	public ParticleSystem[] fxs;

	private int awardIndex;
	private int medalIndex;
	private string value;
	
	public Color[] titleColors = new Color[] {new Color32 (0,0,0,0), new Color32 (0,0,0,0), new Color32 (0,0,0,0), new Color32 (0,0,0,0)};
	public Color[] textColors = new Color[] {new Color32 (0,0,0,0), new Color32 (0,0,0,0), new Color32 (0,0,0,0), new Color32 (0,0,0,0)};

	/// <summary>
	/// iMedal indexes pPanelSprites, titleColors and textColors, so it must be in range for all
	/// three arrays, which have four colour entries by default.
	/// </summary>
	public void Init(int iAward, int iMedal, string iValue) {
		instance = this;
		transform.position = s_Const.newAwardPosition;

		awardIndex = iAward;
		medalIndex = iMedal;
		value	   = iValue;

		panelRend.sprite = pPanelSprites[medalIndex];

		// Null entries are skipped, and an award index beyond the array leaves every icon hidden.
		for(int i = 0, size = iconsObjs.Length; i < size; i++) {
			if (iconsObjs[i] != null) {
				if (i == iAward) {
					iconsObjs[i].SetActive(true);
				}
				else {
					iconsObjs[i].SetActive(false);
				}
			}
		}

		UpdateTextColor();

		nameText.AssignText(s_TextData.awardsNames[awardIndex]);
		descriptionText.AssignText(s_TextData.awardsDescriptions[awardIndex]);
		valueText.text = value;

		//FXs
		if ((fxs.Length >= 1) && (fxs[0] != null)) {
			fxs[0].Emit(150);
		}
		if ((fxs.Length >= 2) && (fxs[1] != null)) {
			fxs[1].Emit(90);
		}
		if ((fxs.Length >= 3) && (fxs[2] != null)) {
			fxs[2].Emit(50);
		}
	}

	void Start () {
		DontDestroyOnLoad(gameObject);
	}
	
	public void FinishEvent() {
		s_Common.isNewAwardNow = false;
		// The flag is cleared before CheckForNewAwards runs, and that call still receives this
		// live object because Destroy only follows it.
		s_Awards.CheckForNewAwards(gameObject);

		Destroy(gameObject);
	}

	private void UpdateTextColor() {
		nameText.color = titleColors[medalIndex];
		descriptionText.color = textColors[medalIndex];
		valueText.color = textColors[medalIndex];
	}

}
