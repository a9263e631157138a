/*
 * Manages all mists in a level through a static instance, which Start sets through Initialize in
 * play mode. LoadFromData destroys any existing mist groups and builds new ones from saved data.
 * It instantiates the group, mist and cloud prefabs, restores collider shapes, and links each mist
 * to cards by group and card position. StartMistsAnim runs a delayed intro that mists the cards
 * and blocks input until it finishes. GetActiveClouds and RestoreUndoClouds save and restore cloud
 * health for undo.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class s_Mists : MonoBehaviour 
{
	public static s_Mists instance;
	public bool isAnimating;
	
	public s_Mist[] mists;

    public float startDelay = 1f;

    /// <summary>
    /// Returns true only if a non-null mist exists while the group or that mist is animating. An
    /// empty array gives false even while the group is animating.
    /// </summary>
    public static bool isMistAnimNow()
    {
        if (instance != null && instance.mists != null)
        {
			int cnt = instance.mists.Length;
			for(int i = 0; i < cnt; i++)
			{			
				if(instance.mists[i] != null && (instance.isAnimating || instance.mists[i].isAnimating))
				{
					return true;
				}
			}
        }
        return false;
    }

	/// <summary>
	/// Finds every mist group in the scene. In play mode the group is destroyed at the end of the
	/// frame; outside play mode it uses DestroyImmediate, because Destroy isn't allowed there.
	/// </summary>
	public static void DestroyAllMists()
    {
        s_Mists[] mistGRs = FindObjectsOfType<s_Mists>();
        int cnt = mistGRs.Length;
        for(int i = 0; i < cnt; i++)
        {
            if (Application.isPlaying)
            {
                Destroy(mistGRs[i].gameObject);
            }
            else
            {
                DestroyImmediate(mistGRs[i].gameObject);
            }
        }
    }


	/// <summary>
	/// Nothing is created when the mists are disabled or no s_Prefabs is found. In both cases the
	/// old groups are still destroyed first.
	/// </summary>
	public static void LoadFromData(s_levelData iData)
	{
		DestroyAllMists();

		if (iData.mists.enabled)
		{
			TSavedMists data =  iData.mists;

			s_Prefabs prefs = FindObjectOfType<s_Prefabs>();
			if(prefs != null)
			{
				GameObject mistsGO = Instantiate(prefs.pMists.mistsObject, new Vector3(0, 0 , 0), Quaternion.identity);
				mistsGO.name = "Mists";
				s_Mists mists = mistsGO.GetComponent<s_Mists>();

				if (s_Game.instance != null)
					 mists.transform.parent = s_Game.instance.transform;

				//Add linked cards
				s_Game game = FindObjectOfType<s_Game>();
				if(game != null && game.sLevel != null)
				{
				s_Group[] gs = game.sLevel.transform.GetComponentsInChildren<s_Group>();
				if(gs != null)
				{
					int cnt = gs.Length;
					for (int i = 0; i < cnt; i++)
					{
						// Refills each group's cards list from its children so saved links can be
						// resolved as indexes into gs and into that group's cards.
						gs[i].transform.GetComponentsInChildren(gs[i].cards);
					}
					if(mists.mists != null)
					{
						int count = data.mists.Length;
						// The prefab's own mist array is replaced by one entry per saved mist.
						mists.mists = new s_Mist[count];

						for(int j = 0; j < count; j++)
						{
							GameObject mGo = Instantiate(prefs.pMists.mistObject, new Vector3(0, 0 , 0), Quaternion.identity);
							mGo.name = "Mist";
							mGo.transform.parent = mists.transform;
							mists.mists[j] = mGo.GetComponent<s_Mist>();
							if(mists.mists[j].boxCollider2d != null)
							{
								mists.mists[j].boxCollider2d.offset = iData.mists.mists[j].box2d_offset.vector;
								mists.mists[j].boxCollider2d.size = iData.mists.mists[j].box2d_size.vector;
							}
							//after level created link cards
							int ccount = iData.mists.mists[j].linkCards.Length;
							mists.mists[j].mistedCards = new s_LevelCard[ccount];
							for(int k = 0; k < ccount; k++)
							{
								// A saved link of group 2 and index 5 resolves to gs[2].cards[5].
								mists.mists[j].mistedCards[k] = gs[iData.mists.mists[j].linkCards[k].group].cards[iData.mists.mists[j].linkCards[k].index];
							}

							int cnt2 = data.mists[j].clouds.Length;
							for(int i = 0; i < cnt2; i++)
							{
                                int templ = data.mists[j].clouds[i].template;
								// The saved template number indexes into the cloud prefab list.
								GameObject cloud = Instantiate(prefs.pMists.mistsTemplates[templ], new Vector3(0, 0 , 0), Quaternion.identity);
                                Transform tr = cloud.transform;
								cloud.name = string.Format("cloud_{0}", i);
								tr.position = data.mists[j].clouds[i].position.vector;
								tr.eulerAngles = data.mists[j].clouds[i].rotation.vector;
								tr.localScale = data.mists[j].clouds[i].scale.vector;
								// Parenting after setting the world pose keeps that world
								// position, rotation and scale.
								tr.parent = mists.mists[j].mistTr;
                                // Searches children as well, so the cloud component can sit below
                                // the prefab root. Health and sorting order are restored only when
                                // it is found.
                                s_MistCloud sMistCl = cloud.GetComponentInChildren<s_MistCloud>();
                                if(sMistCl != null)
                                {
                                    sMistCl.health = data.mists[j].clouds[i].health;
                                    sMistCl.sortingGroup.sortingOrder = data.mists[j].clouds[i].sortingOrder;
                                }
							}							
						}
					}
				}
				}
			}
		}
	}

    /// <summary>
    /// Does nothing until Start has set instance.
    /// </summary>
    public static void StartMistsAnim()
    {
        if(instance != null)
        {
            instance.StartCoroutine(instance.IStartAnim(instance.startDelay));
        }
    }


    /// <summary>
    /// Records health only for clouds that are still active. Each entry keeps a reference to its
    /// cloud.
    /// </summary>
    public static List<TUndoMistCloud> GetActiveClouds()
    {
        List<TUndoMistCloud> result = new List<TUndoMistCloud>();
        if(instance != null)
        {
            int cnt = instance.mists.Length;
            for (int i = 0; i < cnt; i++)
            {
                if (instance.mists[i] != null)
                {
                    int cloudCnt = instance.mists[i].sClouds.Length;
                    for (int j = 0; j < cloudCnt; j++)
                    {
                        if (instance.mists[i].sClouds[j] != null && instance.mists[i].sClouds[j].gameObject.activeSelf)
                        {
                            result.Add(new TUndoMistCloud(instance.mists[i].sClouds[j].health, instance.mists[i].sClouds[j]));
                        }
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Writes each saved health back before RestoreUndo, because RestoreUndo reactivates only
    /// clouds with positive health. The list is cleared afterwards.
    /// </summary>
    public static void RestoreUndoClouds(List<TUndoMistCloud> iClouds)
    {
        if(iClouds != null)
        {
            int cnt = iClouds.Count;
            for (int i = 0; i < cnt; i++)
            {
                if (iClouds[i].cloud != null)
                {
                    iClouds[i].cloud.health = iClouds[i].health;
                    iClouds[i].cloud.RestoreUndo();
                }
            }
            iClouds.Clear();
        }
    }

	void Start() 
	{
		if(Application.isPlaying)
		{
			// Input stays off until IStartAnim finishes and turns it back on.
			s_Game.instance.updateInput = false;
			Initialize();
		}
	}

	private void Initialize()
	{		
		instance = this;		
		
		int cnt = instance.mists.Length;
		for(int i = 0; i < cnt; i++)
		{			
			if(instance.mists[i] != null)
			{
				instance.mists[i].InitializeClouds();
				instance.mists[i].InitializeCloudsColors();
			}
		}
	}

	/// <summary>
	/// Unmists every card through the level first, then kills each mist.
	/// </summary>
	public void Kill()
	{
        //  Unmist all mist cards
        s_Level.instance.UnmistAllCardsAtFinishLevel();

        int cnt = instance.mists.Length;
		for(int i = 0; i < cnt; i++)
		{			
			if(instance.mists[i] != null)
			{
				instance.mists[i].Kill();
			}
		}
	}

    /// <summary>
    /// t rises by frame time from 0 to about 1 over roughly one second. The first frame past 0.25
    /// mists all cards once. t is clamped so the last update passes exactly 1. Input and the flag
    /// are restored even when mists is null.
    /// </summary>
    public IEnumerator IStartAnim(float iDelay)
    {
        isAnimating = true;
        yield return new WaitForSeconds(iDelay);
        s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_mistStart);
        bool cardMistAnimFlag = false;

        if (mists != null)
        {
            float t = 0f;
            while (t < 1f)
            {
                t += Time.deltaTime;
                                                               
                if (!cardMistAnimFlag && t > 0.25f)
                {
                    cardMistAnimFlag = true;
                    s_Level.instance.MistAllCards();
                }
                if (t > 1f)
                    t = 1f;
                
                var cnt = mists.Length;
                for (int i = 0; i < cnt; i++)
                {
                    mists[i].UpdateStartAnim(t);
                }
                yield return new WaitForEndOfFrame();
            }
        }
        s_Game.instance.updateInput = true;
        isAnimating = false;

    }


}
