/*
 * Drives one level marker on the map. Stars and Status switch the star and completed objects on or
 * off. OnOver and FadeOut move a shared animCounter up or down by 2.5 per second and pass it
 * through SmoothStep to UpdateAnimation, so a full highlight takes 0.4 s. OnClick checks access,
 * then hands the target level to s_Game and saves before switching scenes. Initialize must run
 * before any animation, because it records the resting position the lift is measured from.
 */
using UnityEngine;

public class s_mapLevel : MonoBehaviour 
{
	public int location;
	public int level;
	public Transform objTr;
	public SpriteRenderer lightedRend;
	public GameObject[] starsEmpty = new GameObject[3];
	public GameObject[] starsCompleted = new GameObject[3];
	public GameObject completedObj;
	public Transform levPanelTr;
	public s_Caption levCaption;
	public UnityEngine.Rendering.SortingGroup sortGroup;
	
	public GameObject playerObj;
	
	private float animCounter = 0f;
	
	private int stars = 0;
	private Vector3 startPos;
	
	[HideInInspector] public Transform tr;
	
	private TMapLevelStatus status;
	
	public void Initialize()
	{
		startPos = objTr.localPosition;
	}
	
	public int Stars
	{
		set
		{
			stars = value;
			// A value of 2 shows completed stars 0 and 1 and hides star 2, and any value of 3 or
			// more shows all three. Both star arrays need at least three entries.
			for (int i=0; i<3; i++)
			{
				starsCompleted[i].SetActive(i < value);
			}
		}
		get { return stars; }
	}
	
	public TMapLevelStatus Status
	{
		set
		{
			status = value;
			
			// Empty star slots show for every status except NotAvaliable, and the completed mark
			// shows only for Completed.
			StarsVisible(status != TMapLevelStatus.NotAvaliable);
			
			completedObj.SetActive(status == TMapLevelStatus.Completed);
		}
		
		get { return status; }
	}
	
	public void OnOver()
	{
		if (!lightedRend.gameObject.activeSelf)
		{
			sortGroup.enabled = true;
			lightedRend.gameObject.SetActive(true);
			levCaption.gameObject.SetActive(true);
		}
		else
		{
			if (!sortGroup.enabled) sortGroup.enabled = true;
		}
		
		animCounter += Time.deltaTime * 2.5f;
		if (animCounter > 1f) animCounter = 1f;
		
		float t = Mathf.SmoothStep(0f, 1f, animCounter);
		UpdateAnimation(t);
	}
	
	private void StarsVisible(bool val)
	{
		for (int i=0; i<3; i++)
		{
			starsEmpty[i].SetActive(val);
		}
	}
	
	public void FadeOut()
	{
		animCounter -= Time.deltaTime * 2.5f;
		if (animCounter <= 0f)
		{
			if (sortGroup.enabled)
				sortGroup.enabled = false;
			
			// When the counter reaches zero, the glow and caption are hidden and the counter is
			// clamped, so the next OnOver starts again from rest.
			lightedRend.gameObject.SetActive(false);
			animCounter = 0f;
			levCaption.gameObject.SetActive(false);
		}
		
		float t = Mathf.SmoothStep(0f, 1f, animCounter);
		UpdateAnimation(t);
	}
	
	public void OnClick()
	{
		int maxLevel = s_Common.maxLevel_se;
		// The level cap is maxLevel_se, or maxLevel_ce when s_Common.CE is set, and any level
		// above the cap ignores the click.
		if (s_Common.CE) maxLevel = s_Common.maxLevel_ce;
		
		if (level > maxLevel)
		{
			return;
		}
		
		// From location 1 on, the previous location must be completed on the current difficulty
		// unless testDontBlockProgress is set.
		if (location > 0 && !s_Player.saveData.data[s_Player.saveData.difficulty].locationsCompleted[location-1] && !s_Common.testDontBlockProgress)
		{
			s_Message.Show(TMessageName.BuildAllBefore);
			return;
		}
		
		s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_map_levelClick);
		
		// The load target is stored in s_Game statics before the scene change is requested.
		s_Game.loadLevel = level;
		s_Game.loadLocation = location;
		s_Game.doLoad = true;
		s_Map.instance.mapAmbiences.fadeType = TFadeAudioType.FadeOut;
		
		s_Fade.ChangeScene("Location_" + location, s_Const.fadeMiddle, true);
		s_Player.saveData.data[s_Player.saveData.difficulty].scroll = s_Map.instance.Scroll;
		s_Player.saveData.data[s_Player.saveData.difficulty].lastLevel = level;
		s_SaveData.SaveCurrentProfile();
	}
	
	public void UpdateAnimation(float iTime)
	{
		float t = iTime;
		
		Color tempColor = lightedRend.color;
		lightedRend.color = new Color(tempColor.r, tempColor.g, tempColor.b, t);
		
		// At t = 1 the model is lifted 0.1, tilted from 25 to 15 degrees, the panel moves from y
		// -0.1 to -0.35, and the glow is fully opaque.
		objTr.localPosition = startPos + new Vector3(0f, t * 0.1f, 0f);
		objTr.rotation = Quaternion.Euler(25f - t*10f, 0f, 0f);
		levPanelTr.localPosition = new Vector3(levPanelTr.localPosition.x,
		                                       -0.1f - 0.25f * t,
		                                       0f);
		
		// Levels are zero-based, so level 0 shows as 1.
		levCaption.text = (level+1).ToString();
	}
	
	
	
}
