/*
 * Runs one HUD bonus slot; Activate handles kinds 0 to 3. Initialize shows a buy block when the
 * matching upgrade is not owned. Setting Progress animates a cropped fill and an effect line
 * toward the new value, and marks the slot active once it reaches 1. Activate applies the kind's
 * effect, and some kinds reset the saved progress to 0. Blink flashes the suit light using the
 * curve held by s_Gui.
 */
using UnityEngine;
using System.Collections;

public class s_GuiBonus : MonoBehaviour
{
	public int kind = 0;
	public s_CropedTexture sCroped;
	public Transform fxLineTr;
	public GameObject activeObj;
	public SpriteRenderer suitLightRend;
	public GameObject buyBlock;
	public s_Button buyButton;
	public s_Button activateButton;
	private float progress = 0;
	private float realProgress = 0;
	private bool isActive = false;
	Coroutine progressCoroutine;
	Coroutine blinkSuiteCoroutine;

	public void Initialize()
	{
		// Bonus kinds map to upgrade slots starting at index 5; for example, kind 2 reads
		// upgrades[7].
		int upgradeIndex = 5 + kind;
		int lvl = s_Player.saveData.data[s_Player.saveData.difficulty].upgrades[upgradeIndex];

		buyBlock.SetActive(lvl <= 0);

		if (lvl <= 0)
		{
			IsActive = false;
		}
	}
	
	public void Activate()
	{
		switch (kind)
		{
		// Kinds 0 and 2 reset progress here; kinds 1 and 3 leave it unchanged.
		case 0:
			s_Player.time = s_Const.moveTime;
			s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_bonusActivate[0]);
			ResetProgress();
			GameObject go = MonoBehaviour.Instantiate(s_Prefabs.instance.pEffects.pCardChanger,activeObj.transform.position,Quaternion.identity);
			go.name = "cardChanger";
			s_CardChanger sCardChanger = go.GetComponent <s_CardChanger> ();
			sCardChanger.StartMoving(activeObj.transform.position);
			break;
		case 1:
			GameObject go1 = MonoBehaviour.Instantiate(s_Prefabs.instance.pEffects.pChainLightning,activeObj.transform.position,Quaternion.identity);
			s_ChainLightning sLightning = go1.GetComponent <s_ChainLightning> ();
			sLightning.StartLightning(activeObj.transform.position, 0, null);
			break;
		case 2:
			s_Player.time = s_Const.moveTime;
			s_Game.instance.Shuffle();
			s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_bonusActivate[2]);
			ResetProgress ();
			break;
		case 3:
			s_Cursor.instance.PickBonus(3);
			
			break;
		}
	}
	
	public void ResetProgress()
	{
		s_Player.saveData.data[s_Player.saveData.difficulty].bonuses[kind] = 0;
		Progress = s_Player.saveData.data[s_Player.saveData.difficulty].bonuses[kind];
		IsActive = false;
	}

	/// <summary>
	/// Values above 1 are clamped, but values below 0 are not. Each set restarts the fill animation
	/// from the currently shown value.
	/// </summary>
	public float Progress
	{
		set 
		{ 
			progress = value;

			if (progress > 1)
			{
				progress = 1;
			}
			SetProgress(progress);
		}
		get
		{
			return progress;
		}
	}
	
	public bool IsActive
	{
		set
		{
			isActive = value;
			activeObj.SetActive(value);
		}
		get
		{
			return isActive;
		}
	}

	/// <summary>
	/// Blinks only while inactive, and stops any running fill so that two fills never write
	/// realProgress at once.
	/// </summary>
	void SetProgress(float value)
	{
		if (!IsActive)
		{
			Blink();
		}
		if (progressCoroutine != null)
		{
			StopCoroutine(progressCoroutine);
		}
		progressCoroutine = StartCoroutine(IProgress(value));
	}
	
	public void Blink()
	{
		if (blinkSuiteCoroutine != null)
		{
			StopCoroutine(blinkSuiteCoroutine);
		}
		blinkSuiteCoroutine = StartCoroutine(IBlinkSuit());
	}
	
	/// <summary>
	/// Jumps straight to the value with no animation, sound or blink; the cheats panel uses this.
	/// </summary>
	public void SetProgressInstant(float iProgress)
	{
		realProgress = iProgress;
		IsActive = iProgress >= 1;
		sCroped.Crop (new Vector2(1, 1f - realProgress));
		// The line moves from y -0.64 at progress 0 to 0.64 at progress 1; progress 0.5 puts it at
		// 0.
		fxLineTr.localPosition = new Vector3(0,-0.64f + 1.28f * realProgress,0);
		progress = iProgress;
	}
	
	/// <summary>
	/// Lerps from the shown value to newProgress over about one second. Activation happens only on
	/// the final step and only if the target is at least 1. The completion sound plays too, unless
	/// start cards are still animating.
	/// </summary>
	private IEnumerator IProgress(float newProgress)
	{
		float t = 0;
		float startProgress = realProgress;

		while (t < 1)
		{
			if (t > 1)
			{
				t = 1;
			}
			t += Time.deltaTime * 1;
			if (t >=1 && newProgress >= 1  && !IsActive)
			{
				
				if (s_Level.instance.startAnimCardsCount <= 0) 
				{
					s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_bonusComplete);
				}
				IsActive = true;
				
			}
			realProgress = Mathf.Lerp(startProgress,newProgress,t);
			sCroped.Crop (new Vector2(1, 1f - realProgress));
			fxLineTr.localPosition = new Vector3(0,-0.64f + 1.28f * realProgress,0);
				
			
			
			yield return new WaitForEndOfFrame();
		}
	}
	
	
	/// <summary>
	/// Starts transparent, follows blinkSuiteCurve over about one second of scaled time, then hides
	/// the light.
	/// </summary>
	private IEnumerator IBlinkSuit()
	{
		s_Gui sGui = s_Game.instance.sGui;
		suitLightRend.color = new Color(1,1,1,0);
		suitLightRend.gameObject.SetActive(true);
		
		float t1 = 0;
		while (t1 < 1)
		{
			if (t1 > 1)
			{
				t1 = 1;
			}
			t1 += Time.deltaTime * 1;
			float a = sGui.blinkSuiteCurve.Evaluate(t1);
			suitLightRend.color = new Color(1,1,1,a);
			yield return new WaitForEndOfFrame();
		}
		suitLightRend.gameObject.SetActive(false);
	}
	
}
