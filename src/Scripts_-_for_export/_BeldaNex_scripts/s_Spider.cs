/*
 * Loads a spider and its webs from level data, drops the spider in from above, and later pulls it
 * back up when it is killed. LoadFromData replaces any existing spider and places the spider and
 * its webs. On Start the object becomes the static instance, stores the loaded spider position as
 * the resting point B, moves the spider 10 units up to A and hides the webs. IStartAnim lowers the
 * spider from A to B, partway through fading the webs in and wrapping all cards, and IShowWebs
 * turns game input back on when it finishes. Kill reverses this, unwraps the cards, deactivates
 * the object and notifies the tutorial.
 */
using UnityEngine;
using System.Collections;

#region typedef

#endregion

/// <summary>
/// Runs in the editor too, so Start checks Application.isPlaying before moving anything.
/// </summary>
[ExecuteInEditMode]
public class s_Spider : MonoBehaviour
{
	public static s_Spider instance;

	/// <summary>
	/// B is the resting position and A the raised start point; both are set in Initialize.
	/// </summary>
	Vector3 B = new Vector3(0.0f, 0.0f, 0.0f);
	Vector3 A;

	public float dropSpeed = 0.5f;
	public float killSpeed = 0.5f;
	public float startDelay = 1.0f;
	/// <summary>
	/// A fraction of the normalized drop time at which the webs start, not a number of seconds.
	/// </summary>
	public float webStartTime = 0.5f;

	public AnimationCurve dropCurve;
	public AnimationCurve killCurve;
	public AnimationCurve showWebCurve;
	public Transform spiderTr;
	public Transform webTr;
	public Animation strandAnim;
	public Animation spiderAnim;
	SpriteRenderer[] webRends;
	Transform[] webTrs;
	Vector3[] webScales;
	Color[] webColors;


	public bool isAnimating = false;

	#region public functions

	static public bool isSpiderAnimNow()
	{
		if (instance != null) {
			return instance.isAnimating;
		}
		return false;
	}

	static public void DestroyAllSpiders()
	{
		s_Spider[] AllObjects = GameObject.FindObjectsOfType<s_Spider>();
		int Cnt = AllObjects.Length;
		for (int i = 0; i < Cnt; i++) {
			if (Application.isPlaying) {
				GameObject.Destroy(AllObjects[i].gameObject);
			} else {
				GameObject.DestroyImmediate(AllObjects[i].gameObject);
			}
		}
	}
	static public void LoadFromData( s_levelData iData )
	{
		DestroyAllSpiders ();

		if (iData.spider.enabled) {
			TSavedSpider spider = iData.spider;

			s_Prefabs prefabs = GameObject.FindObjectOfType<s_Prefabs>();
			if (prefabs != null) {
				GameObject spiderGO = GameObject.Instantiate( prefabs.pSpider.spider, new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity );
				spiderGO.name = "Spider";

				s_Spider spiderScript = spiderGO.GetComponent<s_Spider>();
				// Set before Start runs, so Initialize takes this saved position as B.
				spiderScript.spiderTr.position = spider.position.vector;
				if (s_Game.instance != null) {
					spiderScript.transform.parent = s_Game.instance.transform;
				}
					
				int webCnt = spider.webs.Length;
				for (int i = 0; i < webCnt; i++)
				{
					int templateIndex = spider.webs[i].template;

					// spiderWebs is indexed directly by each saved template value.
					GameObject webGO = GameObject.Instantiate( prefabs.pSpider.spiderWebs[templateIndex], new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity );
					Transform webTr = webGO.transform;
					webGO.name = string.Format("spiderWeb_{0}",templateIndex);
					webTr.position = spider.webs[i].position.vector;
					webTr.eulerAngles = spider.webs[i].rotation.vector;
					webTr.localScale = spider.webs[i].scale.vector;
					webTr.parent = spiderScript.webTr;
				}
			}
		}
	}

	static public void ShowSpider()
	{
		if (Application.isPlaying) {
			if (instance != null) {
				if (instance.gameObject.activeSelf) {
					// Input stays off until IShowWebs finishes.
					s_Game.instance.updateInput = false;
					instance.StartAnimation ();
				}
			}
		}
	}

	#endregion


	#region system functions

	void Start ()
	{
		if (Application.isPlaying) {
			Initialize();
		}
	}
	#endregion


	#region internal functions
	public void StartAnimation() {
		// An inactive spider, for example one already killed, never restarts.
		if (this.gameObject.activeSelf) {
			StartCoroutine (IStartAnim (startDelay));
		}
	}

	void Initialize() 
	{
		instance = this;
		B = spiderTr.position;
		// Example: B at (2, -1, 0) gives A at (2, 9, 0), where the spider waits until the drop.
		A = B + new Vector3(0.0f, 10.0f, 0.0f);
		spiderTr.position = A;
		InitializeWebs ();
		InitializeWebsColors ();
		if (s_Dialog.instance == null) {
			// Если обучения не было, то автостарт анимации
			StartAnimation ();
		}
	}
	void InitializeWebs()
	{
		// Takes every active renderer under webTr, including webTr's own if it has one, and caches
		// its transform, colour and scale at the same index.
		webRends = webTr.GetComponentsInChildren<SpriteRenderer>();
		int webArraySize = webRends.Length;
		webTrs = new Transform[webArraySize];
		webScales = new Vector3[webArraySize];
		webColors = new Color[webArraySize];
		for (int i = 0; i < webArraySize; i++) {
			webTrs [i] = webRends [i].GetComponent<Transform> ();
			webColors [i] = webRends [i].color;
			webScales [i] = webTrs [i].localScale;
		}
	}
	void InitializeWebsColors()
	{
		int clrCnt = webColors.Length;
		for (int i = 0; i < clrCnt; i++) {
			// Alpha 0 hides the webs until IShowWebs fades them toward the cached alpha.
			webRends[i].color = new Color(webColors[i].r, webColors[i].g, webColors[i].b, 0.0f );
		}
	}
	#endregion


	#region internal functions
	/// <summary>
	/// Rebuilds the cache from the current renderers, so the cached scales and colours become
	/// whatever the webs show now.
	/// </summary>
	public Transform[] GetWebsTrs() {
		InitializeWebs ();
		return webTrs;
	}

	public void Kill() {
		if (this.gameObject.activeSelf) {
			StartCoroutine (IKillAnim ());
		}
	}

	public void InstantShow () {
		// A minus the full offset is B, so this jumps straight to the end of the drop without
		// touching isAnimating or input.
		float spidersOffset = (A.y - B.y);
		spiderTr.position = A + new Vector3 (0.0f, -spidersOffset, 0.0f);
		int cnt = webTrs.Length;
		if (cnt > 0) {
			for (int i = 0; i < cnt; i++) {
				webTrs [i].localScale = new Vector3 (webScales[i].x, webScales[i].y, 1.0f);
				webRends [i].color = new Color (webColors[i].r, webColors[i].g, webColors[i].b, webColors[i].a);
			}
		}
		s_Level.instance.WrapAllCards ();
	}

	public IEnumerator IStartAnim( float iDelay ) {
		isAnimating = true;

		yield return new WaitForSeconds (iDelay);

		s_Audio.instance.PlaySfx (s_Audio.instance.sfx.sfx_spider_show);

		bool webAnimWasStarted = false;
		float spidersRange = (A.y - B.y);
		float time = 0.0f;
		while (time < 1.0f) {
			// Example: a dropSpeed of 0.5 makes the drop last about 2 s, and a webStartTime of 0.5
			// starts the webs after about 1 s.
			time += Time.deltaTime * dropSpeed;

			if (!webAnimWasStarted && time >= webStartTime) {
				webAnimWasStarted = true;
				StartCoroutine (IShowWebs ());
				s_Level.instance.WrapAllCards ();
			}

			if (time > 1.0f) {
				time = 1.0f;
			}
			float dropEval = dropCurve.Evaluate (time);
			// At a curve value of 1 the spider sits exactly at B; values in between move it
			// linearly along the 10-unit gap.
			spiderTr.position = A + new Vector3 (0.0f, -spidersRange * dropEval, 0.0f);
			yield return new WaitForEndOfFrame ();
		}

		isAnimating = false;
	}

	IEnumerator IShowWebs() {
		int cnt = webTrs.Length;
		if (cnt > 0) {
			float time = 0.0f;
			while (time < 1.0f) {
				time += Time.deltaTime;
				if (time > 1.0f) {
					time = 1.0f;
				}
				float showEval = showWebCurve.Evaluate (time);
				for (int i = 0; i < cnt; i++) {
					webTrs [i].localScale = new Vector3 (webScales[i].x * showEval, webScales[i].y * showEval, 1.0f);
					webRends [i].color = new Color (webColors[i].r, webColors[i].g, webColors[i].b, webColors[i].a * showEval);
				}
				yield return new WaitForEndOfFrame ();
			}
		}
		// The only place in this class that restores input; with no webs it runs on the first
		// step.
		s_Game.instance.updateInput = true;
	}


	IEnumerator IKillAnim() {
		s_Audio.instance.PlaySfx (s_Audio.instance.sfx.sfx_spider_kill);

		isAnimating = true;
		float spidersRange = (A.y - B.y);
		float time = 0.0f;
		StartCoroutine (IHideWebs ());
		s_Level.instance.UnwrapAllCards ();
		spiderAnim.CrossFade ("spider_kill_0");
		strandAnim.CrossFade ("spider_strand_kill_0");

		while (time < 1.0f) {
			time += Time.deltaTime * killSpeed;
			if (time > 1.0f) {
				time = 1.0f;
			}
			float showEval = killCurve.Evaluate (time);
			// Subtracting a negative offset moves the spider up, from B toward A as the curve
			// reaches 1.
			spiderTr.position = B - new Vector3 (0.0f, -spidersRange * showEval, 0.0f);

			yield return new WaitForEndOfFrame ();
		}
		// Deactivating stops any coroutine still running here, such as IHideWebs if the rise ends
		// within its one second.
		this.gameObject.SetActive (false);
		isAnimating = false;

		s_Tutorial.CheckForTutorialAction (TTutorialAction.WaitForSpiderMatched);
	}

	IEnumerator IHideWebs() {
		int cnt = webTrs.Length;
		if (cnt > 0) {
			float time = 0.0f;
			while (time < 1.0f) {
				time += Time.deltaTime;
				if (time > 1.0f) {
					time = 1.0f;
				}
				// Mirrors IShowWebs with the same curve inverted, so the webs shrink and fade
				// toward zero.
				float hideEval = 1.0f - showWebCurve.Evaluate (time);
				for (int i = 0; i < cnt; i++) {
					webTrs [i].localScale = new Vector3 (webScales[i].x * hideEval, webScales[i].y * hideEval, 1.0f);
					webRends [i].color = new Color (webColors[i].r, webColors[i].g, webColors[i].b, webColors[i].a * hideEval);
				}
				yield return new WaitForEndOfFrame ();
			}
		}
	}

	#endregion
}
