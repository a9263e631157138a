/*
 * Holds prefab, sprite and music references for spawning through a static instance set in Start;
 * ExecuteInEditMode makes that assignment run in the editor too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class s_Prefabs : MonoBehaviour 
{
	public static s_Prefabs instance;

    public AudioClip[] gameMusic;

	public GameObject pGroup;
	public GameObject pLevelCard;
    public GameObject pGame;
	public Sprite[] pBacks;
    public TCardPrefab[] pCardsSet;
    public GameObject pDeckCard;
    public GameObject pCoin;
    public GameObject pMana;

	public TEffectsPrefabs pEffects;
    public TSpiderPrefab pSpider;
    public TRootsPrefab pRoots;
    public TMistsPrefab pMists;

    

    // Use this for initialization
    void Start () 
	{
		instance = this;
	}
}
