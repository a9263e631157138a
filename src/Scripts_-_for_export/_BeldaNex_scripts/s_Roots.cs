/*
 * Builds a set of roots from saved level data, then animates them growing in while game input is
 * held off. LoadFromData clears any existing roots object and instantiates a fresh one with one
 * child per saved root. On Start the new object becomes the static instance, caches each
 * s_Roots_root's transform, scale and colour, and hides the roots by zeroing their alpha.
 * StartRootsAnim must then be called to run IStartAnim, which scales and fades the roots in, roots
 * all cards halfway through, and only at its end sets updateInput back to true. Hit and Kill
 * unroot the cards and then pass damage to every surviving root.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

#region typedef

#endregion

public class s_Roots : MonoBehaviour
{
	/// <summary>
	/// Set in Initialize, so it stays null until a roots object has run Start; the static helpers
	/// do nothing before that.
	/// </summary>
	public static s_Roots instance;
	public AnimationCurve showRootCurve;
	[Header("Internal (not for edit)")]
	public Transform rootsTr;
	public BoxCollider2D boxCollider2d;

	/// <summary>
	/// Parallel arrays indexed the same way as rootsTrs, all filled by InitializeRoots.
	/// </summary>
	SpriteRenderer[] rootsRends;
	SpriteRenderer[] baseRends;

	Transform[] rootsTrs;
	/// <summary>
	/// Scale and colour each root had when cached; IStartAnim scales and fades toward these as the
	/// curve reaches 1.
	/// </summary>
	Vector3[] rootsScales;
	Color[] rootsColors;

	/// <summary>
	/// Set true before the start delay, so isRootsAnimNow also reports true during the wait.
	/// </summary>
	public bool isAnimating = false;

	public float startDelay = 1.0f;


	#region public functions

	static public bool isRootsAnimNow()
	{
		if (instance != null) {
			return instance.isAnimating;
		}
		return false;
	}

	/// <summary>
	/// Play mode uses the deferred Destroy, so old objects still exist until the end of the frame;
	/// edit mode needs DestroyImmediate.
	/// </summary>
	static public void DestroyAllRoots()
	{
		s_Roots[] AllObjects = GameObject.FindObjectsOfType<s_Roots>();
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
		DestroyAllRoots();
		if (iData.roots.enabled) {
			TSavedRoots roots = iData.roots;

			s_Prefabs prefabs = GameObject.FindObjectOfType<s_Prefabs>();
			if (prefabs != null) {
				// rootsTemplates is indexed directly by each saved template value, so every saved
				// value must be a valid index.
				GameObject rootsGO = GameObject.Instantiate( prefabs.pRoots.rootsObject, new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity );
				rootsGO.name = "Roots";

				s_Roots rootsScript = rootsGO.GetComponent<s_Roots>();
				if (s_Game.instance != null) {
					rootsScript.transform.parent = s_Game.instance.transform;
				}
				if (rootsScript.boxCollider2d != null) {
					rootsScript.boxCollider2d.offset = iData.roots.box2d_offset.vector;
					rootsScript.boxCollider2d.size = iData.roots.box2d_size.vector;
				}

				int rootsCnt = roots.roots.Length;
				for (int i = 0; i < rootsCnt; i++) {
					int templateIndex = roots.roots[i].template;

					GameObject root = GameObject.Instantiate( prefabs.pRoots.rootsTemplates[templateIndex], new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity );
					Transform rootTr = root.transform;
					root.name = string.Format("root_{0}",templateIndex);
					// The pose is set before parenting; assigning Transform.parent keeps the world
					// pose, so saved values act as world values.
					rootTr.position = roots.roots[i].position.vector;
					rootTr.eulerAngles = roots.roots[i].rotation.vector;
					rootTr.localScale = roots.roots[i].scale.vector;
					rootTr.parent = rootsScript.rootsTr;

					s_Roots_root rootScript = root.GetComponentInChildren<s_Roots_root>();
					if (rootScript != null) {
						rootScript.health = roots.roots[i].health;
						rootScript.sortingGroup.sortingOrder = roots.roots[i].sortingOrder;
					}
				}
			}
		}
	}

	static public void StartRootsAnim() {
		if (instance != null) {
			instance.StartCoroutine (instance.IStartAnim(instance.startDelay));
		}
	}

	/// <summary>
	/// Counts cached entries that still compare non-null. A root destroyed by its kill animation
	/// reads as null through Unity's equality, so this returns how many roots are left. Example: 4
	/// cached with 1 destroyed gives 3.
	/// </summary>
	static public int GetRootsAvaliable() {
		int rootsCount = 0;
		if (instance != null && instance.rootsTrs != null) {
			int cnt = instance.rootsTrs.Length;
			for (int i = 0; i < cnt; i++) {
				if (instance.rootsTrs [i] != null) {
					rootsCount++;
				}
			}
		}
		return rootsCount;
	}
	#endregion


	#region system functions
	void Start ()
	{
		// Game input is switched off here and only switched back on at the end of IStartAnim.
		if (Application.isPlaying) {
			s_Game.instance.updateInput = false;
			Initialize();
		}
	}
	#endregion


	#region internal functions

	void Initialize() 
	{
		instance = this;
		InitializeRoots ();
		InitializeRootsColors ();
	}

	void InitializeRoots()
	{
		// Each s_Roots_root under rootsTr gets one slot, and the order returned fixes the index
		// used by all the parallel arrays.
		s_Roots_root[] rootsObj = rootsTr.GetComponentsInChildren<s_Roots_root> ();
		int rootsArraySize = rootsObj.Length;
		rootsTrs = new Transform[rootsArraySize];
		rootsRends = new SpriteRenderer[rootsArraySize];
		baseRends = new SpriteRenderer[rootsArraySize];
		rootsScales = new Vector3[rootsArraySize];
		rootsColors = new Color[rootsArraySize];
		for (int i = 0; i < rootsArraySize; i++) {
			rootsTrs [i] = rootsObj [i].transform;
			rootsScales[i] = rootsTrs[i].localScale;
			rootsRends [i] = rootsObj [i].rootRend;
			baseRends [i] = rootsObj [i].baseRend;
			rootsColors[i] = rootsRends[i].color;
		}
	}
	void InitializeRootsColors()
	{
		int clrCnt = rootsColors.Length;
		for (int i = 0; i < clrCnt; i++) {
			// Keeps RGB but sets alpha to 0, so the roots start invisible; the base renderer
			// copies the same colour.
			rootsRends[i].color = new Color(rootsColors[i].r, rootsColors[i].g, rootsColors[i].b, 0 );
			baseRends[i].color = rootsRends[i].color;
		}
	}

	#endregion


	#region internal functions
	/// <summary>
	/// Rebuilds all cached arrays from the current children, so the stored scales and colours
	/// become whatever the roots show at that moment.
	/// </summary>
	public Transform[] GetRootsTrs() {
		InitializeRoots ();
		return rootsTrs;
	}

	/// <summary>
	/// Cards are unrooted first, then each surviving root loses one health through its own Hit.
	/// </summary>
	public void Hit() {
		s_Level.instance.UnrootAllCards ();
		int cnt = rootsTrs.Length;
		for (int i = 0; i < cnt; i++) {
			if (rootsTrs [i] != null) {
				s_Roots_root r_root = rootsTrs [i].GetComponent<s_Roots_root>();
				if (r_root != null) {
					r_root.Hit ();
				}
			}
		}
	}

	public void Kill() {
		s_Level.instance.UnrootAllCards ();
		int cnt = rootsTrs.Length;
		for (int i = 0; i < cnt; i++) {
			if (rootsTrs [i] != null) {
				s_Roots_root r_root = rootsTrs [i].GetComponent<s_Roots_root>();
				if (r_root != null) {
					r_root.KillAnim ();
				}
			}
		}
	}

	public IEnumerator IStartAnim( float iDelay ) {
		isAnimating = true;

		yield return new WaitForSeconds (iDelay);

		s_Audio.instance.PlaySfx (s_Audio.instance.sfx.sfx_rootsStart);

		bool cardRootsAnimFlag = false;
		// With no roots the fade loop is skipped and input is restored right after the sound.
		int cnt = rootsTrs.Length;
		if (cnt > 0) {
			float time = 0.0f;
			while (time < 1.0f) {
				time += Time.deltaTime;
				// time is checked before it is clamped, so RootAllCards runs once, on the first
				// frame past half a second.
				if (!cardRootsAnimFlag && time > 0.5f) {
					cardRootsAnimFlag = true;
					s_Level.instance.RootAllCards ();
				}
				if (time > 1.0f) {
					time = 1.0f;
				}
				float showEval = showRootCurve.Evaluate (time);
				for (int i = 0; i < cnt; i++) {
					// z is forced to 1 rather than taken from the cached scale. Example: a cached
					// scale of (2, 2) with a curve value of 0.5 gives (1, 1, 1) and half the
					// cached alpha.
					rootsTrs [i].localScale = new Vector3 (rootsScales[i].x * showEval, rootsScales[i].y * showEval, 1.0f);
					rootsRends [i].color = new Color (rootsColors[i].r, rootsColors[i].g, rootsColors[i].b, rootsColors[i].a * showEval);
					baseRends [i].color = rootsRends [i].color;
				}
				yield return new WaitForEndOfFrame ();
			}
		}
		s_Game.instance.updateInput = true;
		isAnimating = false;
	}

	#endregion
}
