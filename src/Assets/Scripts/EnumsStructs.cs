/*
 * Declares shared enums and plain data structs: integer enums, enums grouped as stringable,
 * bundles of sprites, prefabs and audio sources, per-difficulty progress data, an undo snapshot,
 * and saved-state records for mists, roots and spiders. None of the types has behaviour beyond
 * field-setting constructors, and all their fields are public. Most are marked [Serializable], so
 * Unity can store them inside serialized objects; TPoint, TUndoMove, WallpaperStyle, TTargetsKind
 * and TFadeAudioType carry no such attribute. The saved-state structs nest from a container with
 * an enabled flag down to element records holding a template number and transform vectors, plus
 * health and a sorting order for clouds and roots.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Object = UnityEngine.Object;


#region INT ENUMS
/// <summary>
/// Normal is an alias of Default, so both compare equal to 0 and are interchangeable anywhere a
/// TCropType is tested.
/// </summary>
[Serializable]
public enum TCropType { Default, Inverted, Center, None, Normal = Default }

/// <summary>
/// Default aliases Fill with value 0, so an unassigned WallpaperStyle behaves as Fill.
/// </summary>
public enum WallpaperStyle { Fill, Fit, Span, Stretch, Tile, Center, Default = Fill }

[Serializable]
public enum TShowKind { MoveFrom }
/// <summary>
/// All aliases Default with value 0, so a zero-initialised TTargetsKind already means All.
/// </summary>
public enum TTargetsKind { Default, OnlyTargeted, ExcludeTargeted, All = Default }

public enum TFadeAudioType { Idle, FadeIn, FadeOut, FadeOutForOSTPanel }

[Serializable]
public enum TBuildType { Fade, Burn, BurnIverted, Animation }

#endregion

#region STRINGABLE ENUMS
/// <summary>
/// Members here are declared without explicit values, so each gets its position as its number;
/// inserting or reordering members shifts the numbers of those after it and changes what any stored
/// number refers to.
/// </summary>
[Serializable]
public enum TCheckBoxName
{
    Tutorial,
    Fullscreen,
    Cursor,
    Normal,
    Hard,
    Relaxed,
    Stretched
}

/// <summary>
/// Members line up one to one, in the same order, with the GameObject fields of TMessages, from
/// ExitGame and exitGame to CompleteStandartEdition and completeSE.
/// </summary>
[Serializable]
public enum TMessageName
{
    ExitGame,
    ExitToMap,
    Replay,
    ExitToMenu,
    ProfilesCount,
    ProfileName,
    ProfileEmpty,
    NoProfiles,
    DeleteProfile,
    BadProfile,
    ProfileNotFound,
    SpeedBonusNa,
    LocationComplete,
    BuildAllBefore,
    CompleteStandartEdition
}

[Serializable]
public enum TEventName
{
    onDeckStartOpening,
    onLevelCardStartMatching,
    onUndo,
}

[Serializable]
public enum TDialogFinish { Game, StageComplete }


#endregion

#region STRUCTS
/// <summary>
/// Nothing in the constructor checks that Min is not greater than Max; callers must keep that order
/// themselves.
/// </summary>
[Serializable]
public struct TRange
{
    public float Min;
    public float Max;
    public TRange(float iMin, float iMax) { Min = iMin; Max = iMax; }
}

[Serializable]
public struct TLineF
{
    public float A;
    public float B;
    public TLineF(float iA, float iB) { A = iA; B = iB; }
}

/// <summary>
/// Integer counterpart of a vector; without [Serializable] Unity does not store it when it is used
/// as a field of a serialized object.
/// </summary>
public struct TPoint
{
    public int X;
    public int Y;
    public TPoint(int iX, int iY) { X = iX; Y = iY; }
}

[Serializable]
public struct TCardPrefab
{
    public Sprite[] suitsTop;
    public Sprite[] suitsBottom;
    public Sprite[] numbersBlackTop;
    public Sprite[] numbersBlackBottom;
    public Sprite[] numbersRedTop;
    public Sprite[] numbersRedBottom;
    public Sprite paperDefault;
    public Sprite paperWild_0;
    public Sprite paperWild_1;
    public Sprite paperSpecial_0;
    public Sprite paperSpecial_1;
    public TSuitsSprites[] icons;
    public TSuitsSprites[] wildIcons;
    public Sprite axeIcon;
    public Sprite keyIcon;
    public Sprite torchIcon;
    public Sprite fireIcon;
    public Sprite hummerIcon;
    public Sprite waterIcon;
    public Sprite scytheIcon;
    public Sprite scissorsIcon;
    public Sprite lampIcon;
}

/// <summary>
/// Progress data kept per difficulty: currencies, per-level arrays, upgrade and bonus values, a map
/// scroll value, two one-shot message flags and a set of running counters.
/// </summary>
[Serializable]
public struct TDifficultyData
{
    public Int32 money;
    public Int32 mana;
    public Int32[] levels;
    public Boolean[] completed;
    public TMatchedGroups[] matchedCards;
    /// <summary>
    /// Three levels of jagged arrays; every inner array is allocated separately, so any level may
    /// be null or differ in length.
    /// </summary>
    public Int32[][][] buildings;
    public Single[] bonuses;
    public Int32[] upgrades;
    /// <summary>
    /// List rather than array, so the count can change without reallocating the field.
    /// </summary>
    public List<Int32> wildCards;
    public Single scroll;
    public Int32 lastLevel;

    public Boolean exitToCreditsWasMade;
    public Boolean completeSeMessageWasShown;

    public Int32 cardsUnlocked;
    public Int32 cardsUnblocked;
    public Int32 cardsUntied;
    public Int32 cardsUnfreezed;
    public Int32 wallsDestroyed;
    public Int32 burnedCardsBlowOuts;
    public Int32 coinsCollected;
    public Int32 manaCollected;
    public Int32 cardsUnrooted;
    public Int32 cardsUnmisted;
    public Int32 cardsCollected;
    public Int32 combo5count;
    public Int32 jokerUsed;
    public Int32 shieldsDestroyed;

    public Boolean[] locationsCompleted;
}

/// <summary>
/// Snapshot of everything one move changed: combo state, the card and its status, and per-kind
/// lists of affected cards, so the move can be reversed from this value alone.
/// </summary>
public struct TUndoMove
{
    public Int32 combo;
    public float multiplier;
    public int bonusIndex;
    public s_LevelCard sLevCard;
    public TCardStatus status;

    public List<TUndoBlocked> blockedCards;
    public List<TUndoTied> tiedCards;
    public List<TUndoArmor> armoredCards;
    public List<TUndoWrappedCard> wrappedCards;
    public List<TUndoMistedCard> mistedCards;

    /// <summary>
    /// Mist clouds recorded separately from the per-card mist list, so clouds can be rebuilt as
    /// well as card states.
    /// </summary>
    public List<TUndoMistCloud> savedMists;

    public Int32 locked;
    public TArmor armor;

    /// <summary>
    /// Together with savedCard and the transform fields below, records a card's placement (parent,
    /// position, rotation, scale and z) so it can be put back where it was.
    /// </summary>
    public Boolean burned;
    public s_LevelCard savedCard;
    public Transform parent;
    public Vector3 position;
    public Quaternion rotation;
    public Vector3 scale;
    public Int32 z;

    public Int32 cc_number;
    public Int32 cc_suit;
}

[Serializable]
public struct TMistsPrefab
{
    public GameObject mistsObject;
    public GameObject mistObject;
    public GameObject[] mistsTemplates;
}

[Serializable]
public struct TRootsPrefab
{
    public GameObject rootsObject;
    public GameObject[] rootsTemplates;
}

[Serializable]
public struct TSpiderPrefab
{
    public GameObject spider;
    public GameObject[] spiderWebs;
}

/// <summary>
/// Wrapper so matched-card flags can form an array of arrays; Unity cannot serialize a nested array
/// directly, but it can serialize an array of structs that each hold an array.
/// </summary>
[Serializable]
public struct TMatchedGroups
{
    public TMatchedCards[] groups;
}
[Serializable]
public struct TMatchedCards
{
    public Boolean[] cards;
}

[Serializable]
public struct TTutorialsPrefabs
{
    public s_Tutorial map_0;

    public s_Tutorial level_0;
    public s_Tutorial building;
    public s_Tutorial level_1;
    public s_Tutorial level_2;
    public s_Tutorial level_3;
    public s_Tutorial level_5;
    public s_Tutorial level_6;
    public s_Tutorial level_8;
    public s_Tutorial level_11;
    public s_Tutorial level_14;
    public s_Tutorial level_23;
    public s_Tutorial level_40;
    public s_Tutorial level_80;
    public s_Tutorial level_81;
    public s_Tutorial level_120;
    public s_Tutorial level_122;
}

/// <summary>
/// Same wrapping as TMatchedCards, letting icons and wildIcons in TCardPrefab act as
/// two-dimensional sprite tables.
/// </summary>
[Serializable]
public struct TSuitsSprites
{
    public Sprite[] suits;
}

/// <summary>
/// One prefab per TMessageName member, in the same order.
/// </summary>
[Serializable]
public struct TMessages
{
    public GameObject exitGame;
    public GameObject exitToMap;
    public GameObject replay;
    public GameObject exitToMenu;
    public GameObject profilesCount;
    public GameObject profileName;
    public GameObject profileEmpty;
    public GameObject noProfiles;
    public GameObject deleteProfile;
    public GameObject badProfile;
    public GameObject profileNotFound;
    public GameObject speedBonusNa;
    public GameObject locationComplete;
    public GameObject buildAllBefore;
    public GameObject completeSE;
}

[Serializable]
public struct TEffectsPrefabs
{
    //SPIDER
    public GameObject pMultiplierImpulse;
    //ICE
    public GameObject pFreezedExplosion;
    //PLANK
    public GameObject pPlankExplosion;
    //ARMOR BOX
    public GameObject pArmorExplosion;
    /// <summary>
    /// An array of explosion prefabs rather than a single one, so several variants sit beside the
    /// single pArmorExplosion.
    /// </summary>
    public GameObject[] pArmorSuitesExplosion;
    //WEB
    public GameObject pUnwarapWeb;
    //ASTEROID
    public GameObject pAsteroid;
    public GameObject pAsteroidExplosion;
    //CHAIN LIGHTNING
    public GameObject pChainLightning;
    public GameObject pLightningExplosion;
    //CARD CHANGER
    public GameObject pCardChanger;
    public GameObject pCardChangerExplosion;
    //HUMMER
    public GameObject pHummerImpulse;
    public GameObject pHummerImpulse_exp;
    //WALLS
    public GameObject[] pWallDestroy;
    //ROOTS
    public GameObject[] pRootsExplosion;
}

[Serializable]
public struct TSfxNames
{
    public AudioSource sfx_button_click;
    public AudioSource sfx_button_over;
    public AudioSource sfx_startLevel;
    public AudioSource sfx_map_open;
    public AudioSource sfx_results_open;
    public AudioSource sfx_results_star;
    public AudioSource sfx_build_0;
    public AudioSource sfx_map_levelClick;
    public AudioSource sfx_bonusComplete;
    public AudioSource sfx_shopBuyCard;
    public AudioSource sfx_panel_open;
    public AudioSource sfx_message_open;
    public AudioSource sfx_skipedMove;
    public AudioSource sfx_comboStart;
    public AudioSource sfx_comboComplete;
    public AudioSource sfx_plank_destroy;
    public AudioSource sfx_coin_collect;
    public AudioSource sfx_mana_collect;
    public AudioSource sfx_spider_show;
    public AudioSource sfx_spider_kill;
    /// <summary>
    /// An array of audio sources rather than one clip, unlike every other entry here.
    /// </summary>
    public AudioSource[] sfx_bonusActivate;
    public AudioSource sfx_asteroidExplosion;
    public AudioSource sfx_lightningTarget_0;
    public AudioSource sfx_rootsStart;
    public AudioSource sfx_rootsHit;
    public AudioSource sfx_mistStart;
    public AudioSource sfx_mistHit;
    public AudioSource sfx_card_match;
    public AudioSource sfx_card_matchWild;
    public AudioSource sfx_card_undoMatch;
    public AudioSource sfx_card_fail;
    public AudioSource sfx_card_pickDeck;
    public AudioSource sfx_card_undokDeck;
    public AudioSource sfx_card_pickWild;
    public AudioSource sfx_card_undoWild;
    public AudioSource sfx_freezedCard_destroy;
    public AudioSource sfx_card_unlock;
    public AudioSource sfx_armor_suiteExp;
    public AudioSource sfx_armor_explosion;
    public AudioSource sfx_card_pickKey;
    public AudioSource sfx_card_pickTorch;
    public AudioSource sfx_card_pickFire;
    public AudioSource sfx_card_moveBurnedTorch;
    public AudioSource sfx_card_hummerAttack;
    public AudioSource sfx_wall_hit;
    public AudioSource sfx_wall_explosion;
    public AudioSource sfx_card_pickWater;
    public AudioSource sfx_fire_blowOut;
    public AudioSource sfx_card_pickScythe;
    public AudioSource sfx_card_unTied;
    public AudioSource sfx_card_pickLamp;
}
#endregion

#region SAVED

#region MISTS
/// <summary>
/// When enabled is false the mists array can be ignored; both travel together in saved data.
/// </summary>
[Serializable]
public struct TSavedMists
{
    public Boolean enabled;
    public TSavedMist[] mists;
}

[Serializable]
public struct TSavedMist
{
    public TSavedMistCloud[] clouds;
    public TSavedMistLinkCard[] linkCards;
    /// <summary>
    /// Each mist carries its own collider box, whereas roots store one box for the whole set in
    /// TSavedRoots.
    /// </summary>
    public SavedVector box2d_offset;
    public SavedVector box2d_size;
}

[Serializable]
public struct TSavedMistCloud
{
    /// <summary>
    /// Stored as a number rather than an object reference, so the saved record holds plain values
    /// only.
    /// </summary>
    public Int32 template;
    public Int32 health;
    public SavedVector position;
    public SavedVector rotation;
    public SavedVector scale;
    public Int32 sortingOrder;
}
#endregion

#region ROOTS
/// <summary>
/// Unlike mists, the collider box is stored once at this level for all roots.
/// </summary>
[Serializable]
public struct TSavedRoots
{
    public Boolean enabled;
    public TSavedRoot[] roots; // Корни.
    public SavedVector box2d_offset;
    public SavedVector box2d_size;
}

[Serializable]
public struct TSavedRoot // Корень.
{
    public Int32 template;
    public Int32 health;
    public SavedVector position;
    public SavedVector rotation;
    public SavedVector scale;
    public Int32 sortingOrder;
}
#endregion

#region SPIDER
/// <summary>
/// A single spider position plus its webs; webs record no health or sorting order, unlike clouds
/// and roots.
/// </summary>
[Serializable]
public struct TSavedSpider
{
    public Boolean enabled;
    public SavedVector position;
    public TSavedWeb[] webs; // Паутинки.
}

[Serializable]
public struct TSavedWeb // Паутинка.
{
    public Int32 template;
    public SavedVector position;
    public SavedVector rotation;
    public SavedVector scale;
}
#endregion
#endregion
