/*
 * Turns a location object from its building form into its completed form, optionally through a
 * build effect that calls back when done. On completion it saves all buildings and the profile and
 * checks awards. It then either plays the stage-complete effect, which later calls
 * ContinueAfterBuild itself, or continues at once to the stage dialog, location completion and the
 * building screen.
 */
using UnityEngine;

// постройка (или снос) объекта локации по кнопке строительства
public class s_Building : MonoBehaviour {

	public GameObject buildingObj;
	public GameObject completedObj;
	public GameObject previewObj;
	public bool hideOriginalObjOnPreview;
	public GameObject[] hideObjectsOnPreview;
	public s_BuildEffect buildEffect;
	public s_BuildingFadeObject[] fadeInObjects;
	public s_BuildingFadeObject[] fadeOutObjects;

	private bool completed;

	// конечное состояние без анимации
	public bool Completed {
		get { return completed; }
		// Setting this only swaps which object is active, with no animation.
		set {
			completed = value;
			if (buildingObj != null) {
				buildingObj.SetActive(!value);
			}
			if (completedObj != null) {
				completedObj.SetActive(value);
			}
		}
	}

	public void Build() {
		if (buildEffect != null) {
			buildEffect.DoBuild(OnBuilt, fadeInObjects, fadeOutObjects);
		}
		else {
			OnBuilt();
		}
	}

	private void OnBuilt() {
		Completed = true;
		s_BuildingScreen screen = s_BuildingScreen.instance;
		screen.SaveAllBuildings();
		s_SaveData.SaveCurrentProfile();
		s_Awards.CheckForNewAwards();
		s_BuildStage stage = screen.stages[screen.currentStage];
		if (screen.doStageAnimCheck && stage.CheckForStageCompleteEffect()) {
			return;
		}
		ContinueAfterBuild(stage);
	}

	// диалог этапа, завершение локации, возврат к экрану строительства
	public static void ContinueAfterBuild(s_BuildStage iStage) {
		s_BuildingScreen screen = s_BuildingScreen.instance;
		bool locationCompleted = false;
		screen.CheckForBuildingComplete(ref locationCompleted);
		// If the stage shows a dialog, the method stops here, so in that call location completion
		// is neither marked nor announced.
		if (iStage.CheckForDialog(locationCompleted)) {
			return;
		}
		if (locationCompleted) {
			s_Player.saveData.data[s_Player.saveData.difficulty].locationsCompleted[s_Location.instance.location] = true;
			s_Message.Show(TMessageName.LocationComplete);
		}
		screen.Show();
	}
}
