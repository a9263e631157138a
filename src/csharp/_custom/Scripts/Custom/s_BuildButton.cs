/*
 * A buy option for building or demolishing on the building screen. UpdateButton compares price
 * with the current difficulty's mana, refreshes the price text, colors and icons, then pushes the
 * completed flag to its targets. Hovering shows the target's preview through PreviewUpdate, and
 * LateUpdate undoes it once hovering stops. Build marks the button completed, charges mana, flags
 * a stage change and hands the target's Build to the screen's closing coroutine.
 */
using UnityEngine;
using TMPro;

public class s_BuildButton : s_Button {
	
	public s_Building buildingTarget;
	public s_Building destroyTarget;
	public GameObject iconObj;
	public GameObject iconObj_gs;
	public GameObject priceObj;
	public TextMeshPro priceTxt;
	public TextMeshPro priceTxt_sm2;
	public SpriteRenderer manaSprRend;
	public Animation animationDuringBuilding;
	public bool animateButtonDuringBuilding;
	public bool completed;
	public int price = 5;

	[Header("Test -----------")]
	public bool testCompleted;
	/// <summary>
	/// Set by a hover call so that the next non-hover call is swallowed; a hover and the LateUpdate
	/// reset in the same frame thus leave the preview up.
	/// </summary>
	private bool onOverTrigger;

	public void UpdateButton() {
		Disabled = price > s_Player.saveData.data[s_Player.saveData.difficulty].mana;
		
		if ((s_Common.buildingTestCompleted) && (testCompleted)) {
			completed = true;
			gameObject.SetActive(false);
		}
		
		priceTxt.text = string.Format("x{0}", price);
		
		// The second price text is filled only in low quality, but its color is synced whenever it
		// exists.
		if ((s_Common.lowQuality) && (priceTxt_sm2 != null)) {
			priceTxt_sm2.text = string.Format("x{0}", price);
		}
		
		if (Disabled) {
			priceTxt.color = s_BuildingScreen.instance.naPriceColor;
			manaSprRend.sprite = s_BuildingScreen.instance.spriteMana_gs;
		}
		else {
			priceTxt.color = s_BuildingScreen.instance.defaultPriceColor;
			manaSprRend.sprite = s_BuildingScreen.instance.spriteMana;
		}
		
		if (priceTxt_sm2 != null) {
			priceTxt_sm2.color = priceTxt.color;
		}

		iconObj.SetActive(!Disabled);
		iconObj_gs.SetActive(Disabled);

		UpdateTargets();
	}
	
	public void UpdateTargets() {
		if (buildingTarget != null) {
			buildingTarget.Completed = completed;
		}
		
		if (destroyTarget != null) {
			destroyTarget.Completed = completed;
		}
	}
	
	public void PreviewUpdate(bool iOnOver) {
		s_Building building = null;
		// buildingTarget takes priority; destroyTarget is used only when it is null.
		if (buildingTarget != null) {
			building = buildingTarget;
		}
		else {
			building = destroyTarget;
		}

		if ((building != null) && (!building.Completed) && (building.previewObj != null)) {
			if (iOnOver) {
				onOverTrigger = true;
				building.previewObj.SetActive(true);
				if (building.hideOriginalObjOnPreview) {
					building.buildingObj.SetActive(false);
				}
				if (building.hideObjectsOnPreview != null) {
					for(int i = 0, size = building.hideObjectsOnPreview.Length; i < size; i++) {
						if (building.hideObjectsOnPreview[i] != null) {
							building.hideObjectsOnPreview[i].SetActive(false);
						}
					}
				}
			}
			else {
				// A hover since the last reset only clears the flag; the preview hides on the
				// first non-hover call with no hover before it.
				if (onOverTrigger) {
					onOverTrigger = false;
					return;
				}
				building.previewObj.SetActive(false);
				if (building.hideOriginalObjOnPreview) {
					building.buildingObj.SetActive(true);
				}
				if (building.hideObjectsOnPreview != null) {
					for(int i = 0, size = building.hideObjectsOnPreview.Length; i < size; i++) {
						if (building.hideObjectsOnPreview[i] != null) {
							building.hideObjectsOnPreview[i].SetActive(true);
						}
					}
				}
			}
		}
	}
	
	public void LateUpdate() {		
		PreviewUpdate(false);
	}
	
	public void Build() {
		s_Building building = null;
		if (buildingTarget != null) {
			building = buildingTarget;
		}
		else {
			building = destroyTarget;
		}

		if ((building != null) && (!building.Completed)) {
			s_BuildingScreen.instance.doStageAnimCheck = false;
			// The last completed stage is read before and after marking this button done; if it
			// changes, this build finished a stage and doStageAnimCheck is set.
			int lastCompletedStage = s_BuildingScreen.instance.GetLastCompletedStage();
			completed = true;
			int newLastCompletedStage = s_BuildingScreen.instance.GetLastCompletedStage();
			if (lastCompletedStage != newLastCompletedStage) {
				s_BuildingScreen.instance.doStageAnimCheck = true;
			}
			// Mana is taken from the current difficulty's entry.
			s_Player.saveData.data[s_Player.saveData.difficulty].mana -= price;
			
			if (buildingTarget != null) {
				StartCoroutine(s_BuildingScreen.instance.IClose(buildingTarget.Build));
			}
			else if (destroyTarget != null) {
				StartCoroutine(s_BuildingScreen.instance.IClose(destroyTarget.Build));
			}
			
			if ((animateButtonDuringBuilding) && (animationDuringBuilding != null)) {
				// A copy of the button stays under the building screen to play the build animation
				// with its script disabled, while the original hides its icon and price.
				GameObject cbuild = Instantiate(gameObject, transform.position, Quaternion.identity);
				cbuild.transform.parent = s_BuildingScreen.instance.transform;
				s_BuildButton script = cbuild.GetComponent<s_BuildButton>();
				if (script != null) {
					script.enabled = false;
					script.animationDuringBuilding.Play();
				}
				iconObj.SetActive(false);
				priceObj.SetActive(false);
			}
		}
		
		if (s_Common.testQuickBuilding) {
			PreviewUpdate(false);
		}
	}
	
	public void Kill() {
		Destroy(gameObject);
	}
	
	public void StopAllFxs() {
		ParticleSystem[] pss = transform.GetComponentsInChildren<ParticleSystem>();
		if (pss != null) {
			for(int i = 0, size = pss.Length; i < size; i++) {
				if (pss[i] != null) {
					pss[i].Stop();
				}
			}
		}
	}

}
