/*
 * Shows the completion object, plays every listed particle system and a sound. After duration
 * seconds it finds each build stage whose completeStageFx is this effect and continues the
 * building flow for that stage.
 */
using System.Collections;
using UnityEngine;

// эффект завершения этапа строительства
public class s_StageComplete_effect : MonoBehaviour
{
	public GameObject completeObj;
	public ParticleSystem[] fxs;
	public float duration = 2f;

	public void StartAnimation()
	{
		SetCompleteObjectVisible(true);
		foreach (ParticleSystem fx in fxs) {
			fx.Play();
		}
		s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_bonusComplete);
		StartCoroutine(IAnimation());
	}

	IEnumerator IAnimation()
	{
		yield return new WaitForSeconds(duration);
		foreach (s_BuildStage stage in s_BuildingScreen.instance.stages) {
			if (stage.completeStageFx == this) {
				s_Building.ContinueAfterBuild(stage);
			}
		}
	}

	public void SetCompleteObjectVisible(bool iVisible)
	{
		if (completeObj != null) {
			completeObj.SetActive(iVisible);
		}
	}
}
