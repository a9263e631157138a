/*
 * Models one build stage as a set of build groups: the stage counts as completed when every
 * non-null group reports completion, and that result decides whether the stage-complete effect
 * plays, whether its dialog opens and whether its completion objects are visible. Its cheapest
 * price is taken only over groups that are still unfinished.
 */
using UnityEngine;

public class s_BuildStage : MonoBehaviour
{
	public s_StageComplete_effect completeStageFx;
	public s_Dialog dialog;
	public s_BuildGroup[] groups;

	public int GetLowestBuildingPrice()
	{
		// 99999 comes back unchanged when every group is completed or there are no groups.
		int result = 99999;
		int groupsCount = groups.Length;
		for (int i = 0; i < groupsCount; i++) {
			if (!groups[i].IsCompleted()) {
				int lowestBuildingPrice = groups[i].GetLowestBuildingPrice();
				if (lowestBuildingPrice < result) {
					result = lowestBuildingPrice;
				}
			}
		}
		return result;
	}


	public bool IsCompleted()
	{
		// An empty or all-null groups array leaves this true, so such a stage counts as completed.
		bool result = true;
		int groupsCount = groups.Length;
		for (int i = 0; i < groupsCount; i++) {
			if (groups[i] != null) {
				if (!groups[i].IsCompleted()) {
					result = false;
					break;
				}
			}
		}
		return result;
	}


	public bool CheckForStageCompleteEffect()
	{
		if (IsCompleted() && completeStageFx != null) {
			completeStageFx.StartAnimation();
			return true;
		}
		return false;
	}


	public bool CheckForDialog(bool iCompletedLocationAfterAnim)
	{
		if (s_Common.showDialogs) {
			// testDialogsAlwaysShow lets the dialog open even before the stage is completed.
			if (IsCompleted() || s_Common.testDialogsAlwaysShow) {
				if (dialog != null) {
					s_Dialog.OpenDialogPrefab(dialog, iCompletedLocationAfterAnim);
					return true;
				}
			}
		}
		return false;
	}


	public void UpdateCompleteObjects()
	{
		bool active = IsCompleted();
		if (completeStageFx != null) {
			completeStageFx.SetCompleteObjectVisible(active);
		}
	}
}
