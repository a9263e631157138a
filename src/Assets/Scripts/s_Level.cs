using UnityEngine;
using System.IO;
using System.Collections.Generic;
using System;
using System.Runtime.Serialization.Formatters.Binary;

public class s_Level : MonoBehaviour {
    /// <summary>
    /// Set in Start, so it points at whichever level component started last.
    /// </summary>
    public static s_Level instance;

    /// <summary>
    /// Level number passed to s_Player for per-level matched-card progress; Load sets it, and
    /// LoadFromData sets it from testLevel only outside play mode.
    /// </summary>
    public int level;
    public Transform tr;
    /// <summary>
    /// Filled from child s_Group components in GenerateCards and null before that, so the methods
    /// that walk it must run after Start.
    /// </summary>
    private s_Group[] groups;
    /// <summary>
    /// Read in the start-animation delay formula in GenerateCards, divided by the number of layout
    /// cards dealt.
    /// </summary>
    public int startAnimCardsCount;

    /// <summary>
    /// Placed at the end of the deck list only in tutorial or when fixedCardsAlways is set, and
    /// left out of the first pass of the random pool in that case. LoadFromData replaces the array.
    /// </summary>
    public TCardInfo[] deckFixedCards; //Fixed cards placed into deck initially

    /// <summary>
    /// Default track list, replaced by a copy of the level data's music array whenever that array
    /// is non-null.
    /// </summary>
    public int[] music = new int[] { 0, 0, 1 };

    /// <summary>
    /// Total faces to deal to layout plus deck. It comes from level data and GenerateCards raises
    /// it for difficulty 2 and the card-count upgrade.
    /// </summary>
    public int cardsCount = 52;
    /// <summary>
    /// Pool of faces shared by InitializeRandomCardsInfo, which fills it, and GenerateCards, which
    /// reads it in order with wrap-around and stamps kinds into its entries.
    /// </summary>
    public List<TCardInfo> randomCardsInfo = new List<TCardInfo>();

    /// <summary>
    /// Last path segment of the loaded resource, set only when Load succeeds.
    /// </summary>
    public string fileName = string.Empty;

    private void Start() {
        instance = this;

        // Input stays blocked here. Nothing in this class unblocks it.
        s_Common.inputIsBlocked = true;

        tr = transform;
        // GenerateCards must come first because it assigns groups, which
        // RecalculateClickableObjects walks.
        GenerateCards();
        RecalculateClickableObjects(true);

        s_Game.instance.sDeck.StartAnim();
        s_Game.instance.sGui.ShowGui();
    }

    /// <summary>
    /// Fills randomCardsInfo with iCount draws from a shuffled 52-card set, reshuffling after every
    /// 52 draws. Fixed faces are skipped on the first pass when fixed cards are in effect.
    /// </summary>
    private void InitializeRandomCardsInfo(int iCount) {
        List<TCardInfo> lRandomCardsInfo = new List<TCardInfo>();
        // Suit cycles 0..3 and num steps up after each full suit cycle, giving numbers 2..14
        // across four suits (13 × 4 = 52). The reset to 0 happens only after the 52nd card has
        // been added, so no card gets number 0.
        int suit = 0;
        int num = 2;
        for (int n = 0; n < 52; n++) {
            lRandomCardsInfo.Add(new TCardInfo(suit, num));
            suit++;
            if (suit > 3) {
                suit = 0;
                num++;
                if (num > 14) {
                    num = 0;
                }
            }
        }

        // Walks groups, so GenerateCards assigns groups before calling this.
        List<TCardInfo> lFixedCards = GetFixedLevelCards();

        randomCardsInfo.Clear();

        F.Shuffle(ref lRandomCardsInfo);

        int lIndex = 0;
        for (int i = 0; i < iCount; i++) {
            // Reads as A || (B && C): a face is skipped only when it is a fixed face and (tutorial
            // or fixedCardsAlways) holds. A skipped face still uses up an iteration, so the pool
            // can end up shorter than iCount; for example, iCount 52 with 3 fixed faces in
            // tutorial gives 49 entries.
            if (!IsInList(lRandomCardsInfo[lIndex], lFixedCards) || !s_Player.saveData.tutorial && !s_Common.fixedCardsAlways) {
                randomCardsInfo.Add(lRandomCardsInfo[lIndex]);
            }
            lIndex++;

            // After each full pass the deck is reshuffled and the exclusion list is emptied. With
            // iCount 60, the first 52 draws exclude fixed faces and the last 8 may repeat any
            // face, fixed ones included.
            if (lIndex >= 52) {
                lIndex = 0;
                F.Shuffle(ref lRandomCardsInfo);
                lFixedCards.Clear();
            }
        }
    }

    private void GenerateCards() {
        #region Difficulty level handle
        // On difficulty 2 the deck share is added again. With cardsCount 52 and 28 layout cards,
        // the extra is 24 and cardsCount becomes 76. If cardsCount were below the layout count,
        // the extra would be negative and shrink it.
        if (s_Player.saveData.difficulty == 2) {
            int lExtraCardsCount = cardsCount - getInitialLevelCardsCount();
            cardsCount += lExtraCardsCount;
        }

        // The upgrade value is truncated to int before it adds deck cards.
        cardsCount += (int)s_Player.GetUpgradeValue(0);
        #endregion

        // The only place groups is assigned. The pool is built right after, since
        // InitializeRandomCardsInfo reads groups.
        groups = GetComponentsInChildren<s_Group>();
        var groupsLength = groups.Length;
        InitializeRandomCardsInfo(cardsCount);
        var currentRandomIndex = 0;
        var actualLevelCardsCount = 0;
        for (int i = 0; i < groupsLength; i++) {
            groups[i].cards.Clear();
            var cards = groups[i].GetComponentsInChildren<s_LevelCard>();
            int cardsLength = cards.Length;

            // Registers each group's size with the save data for this level before the per-card
            // matched lookups below.
            s_Player.InitializeMatchedCardGroup(level, groupsLength, i, cardsLength);

            for (int j = 0; j < cardsLength; j++) {
                actualLevelCardsCount++;

                groups[i].cards.Add(cards[j]);

                // Wraps back to the start when the pool is shorter than the layout cards that need
                // faces.
                if (currentRandomIndex > randomCardsInfo.Count - 1) {
                    currentRandomIndex = 0;
                }

                // Frozen overlays follow the freezed flag the card already holds from level data,
                // before its face is assigned.
                groups[i].cards[j].freezedRend_front.gameObject.SetActive(groups[i].cards[j].cardInfo.freezed);
                groups[i].cards[j].freezedRend_back.gameObject.SetActive(groups[i].cards[j].cardInfo.freezed);

                // Stamps the layout card's own kind onto the pool entry and writes it back, so the
                // entry itself now carries that kind and AssignCardInfo receives the random face
                // with the card's kind.
                var randomCardInfo = randomCardsInfo[currentRandomIndex];
                randomCardInfo.kind = groups[i].cards[j].cardInfo.kind;
                randomCardsInfo[currentRandomIndex] = randomCardInfo;

                // Child order puts the topmost card last: only it starts clickable, and index
                // counts down from it. With 3 cards, j = 0, 1, 2 gets index 2, 1, 0, and j = 2 is
                // clickable.
                groups[i].cards[j].Clickable = j == cardsLength - 1;
                groups[i].cards[j].groupIndex = i;
                groups[i].cards[j].index = cardsLength - j - 1;
                groups[i].cards[j].indexInGroup = j;
                groups[i].cards[j].AssignCardInfo(randomCardsInfo[currentRandomIndex]);
                groups[i].cards[j].CreateResources();
                // Maxima count every layout card; the collected totals below add only cards the
                // save marks as already matched in this level.
                s_Game.instance.moneyMax += groups[i].cards[j].money * s_Const.bonusCoins;
                s_Game.instance.manaMax += groups[i].cards[j].mana;

                if (s_Player.ThisCardWasMatched(level, i, groups[i].cards[j].index)) {
                    s_Game.instance.moneyCollected += groups[i].cards[j].money * s_Const.bonusCoins;
                    s_Game.instance.manaCollected += groups[i].cards[j].mana;
                }

                // The pool index advances only for cards that take a generated number. Other cards
                // leave the same entry for the next card.
                if (groups[i].cards[j].ForNumberGeneration()) {
                    currentRandomIndex++;
                }
            }
        }

        for (int i = 0; i < groupsLength; i++) {
            for (int j = 0; j < groups[i].cards.Count; j++) {
                // startAnimCardsCount / actualLevelCardsCount is a fraction of the dealt cards,
                // scaled by startAnimCardDelay and offset by 0.5 s.
                float lDelay = 0.5f + startAnimCardsCount / (float)actualLevelCardsCount * s_Const.startAnimCardDelay;
                groups[i].cards[j].SaveStartPos();
                groups[i].cards[j].InitializeLevelCard();
                StartCoroutine(groups[i].cards[j].IStartAnimation(lDelay, s_Const.startAnimStartPosForLevelCards));
            }
        }

        // The index ends at most one past the last pool entry, so the modulo gives the entry the
        // deck loop will draw first. Only that one entry has its stamped kind reset to Default;
        // later entries reused on wrap keep theirs.
        var deckCardInfo = randomCardsInfo[currentRandomIndex % randomCardsInfo.Count];
        deckCardInfo.kind = TCardKind.Default;
        randomCardsInfo[currentRandomIndex % randomCardsInfo.Count] = deckCardInfo;

        // The deck gets whatever the layout did not use. With cardsCount 52 and 28 advancing
        // layout cards, the deck gets 24.
        var deckCardsCount = cardsCount - currentRandomIndex;
        if (deckCardsCount > 0) {
            for (int i = 0; i < deckCardsCount; i++) {
                if (currentRandomIndex > randomCardsInfo.Count - 1) {
                    currentRandomIndex = 0;
                }
                s_Game.instance.sDeck.CreateCard(randomCardsInfo[currentRandomIndex], i);
                currentRandomIndex++;
            }

            #region Fixed Cards
            // Fixed faces overwrite deck entries from the end of the deck list backward:
            // deckFixedCards[0] goes to entry deckCardsCount-1, [1] to deckCardsCount-2, and so
            // on. The count is capped at deckCardsCount so the index never drops below 0.
            if (s_Player.saveData.tutorial || s_Common.fixedCardsAlways) {
                if (deckFixedCards != null) {
                    var fixedCardsLength = deckFixedCards.Length;
                    if (fixedCardsLength > deckCardsCount) {
                        fixedCardsLength = deckCardsCount;
                    }
                    List<s_LevelCard> tDeckCards = s_Game.instance.sDeck.GetDeckCards();
                    for (int i = 0; i < fixedCardsLength; i++) {
                        tDeckCards[deckCardsCount - i - 1].cardInfo.number = deckFixedCards[i].number;
                        tDeckCards[deckCardsCount - i - 1].cardInfo.suit = deckFixedCards[i].suit;
                        tDeckCards[deckCardsCount - i - 1].UpdateCard();
                    }
                }
            }
            #endregion

            // Opened after the fixed overrides so the shown face is already final.
            s_LevelCard lastDeckCard = s_Game.instance.sDeck.GetLastDeckCard();
            if (lastDeckCard != null) {
                lastDeckCard.OpenFromDeckInstant();
            }
        }

        #region Wild cards
        // Wild cards saved for the current difficulty are recreated with suit 0, up to
        // wildCardsMax; extras in the save are ignored.
        var playerWildCardsCount = s_Player.saveData.data[s_Player.saveData.difficulty].wildCards.Count;
        for (int i = 0; i < playerWildCardsCount; i++) {
            if (i < s_Const.wildCardsMax) {
                var number = s_Player.saveData.data[s_Player.saveData.difficulty].wildCards[i];
                s_Game.instance.sWildCards.CreateCard(new TCardInfo(0, number, TCardKind.Wild), i);
            }
        }
        #endregion
    }

    /// <summary>
    /// Counts every s_LevelCard under every child group straight from the hierarchy, so it works
    /// before groups is assigned.
    /// </summary>
    private int getInitialLevelCardsCount() {
        var resault = 0;
        var allGroups = GetComponentsInChildren<s_Group>();
        var allGroupsCount = allGroups.Length;
        for (int i = 0; i < allGroupsCount; i++) {
            var allCards = allGroups[i].GetComponentsInChildren<s_LevelCard>();
            resault += allCards.Length;
        }
        return resault;
    }

    /// <summary>
    /// Delegates to each group and skips null (destroyed) ones.
    /// </summary>
    public void RecalculateClickableObjects(bool iInstant = false) {
        for (int i = 0; i < groups.Length; i++) {
            if (groups[i] != null) {
                groups[i].RecalculateClickableObjects(iInstant);
            }
        }
    }

    /// <summary>
    /// Every group is asked to remove the card; which group holds it is not looked up first.
    /// </summary>
    public void RemoveFromGroups(s_LevelCard iLevCard) {
        for (int i = 0; i < groups.Length; i++) {
            if (groups[i] != null) {
                groups[i].RemoveCard(iLevCard);
            }
        }
    }

    /// <summary>
    /// Starts the skip-move animation on each available layout card that has a use against the
    /// current deck top card. Nothing happens when the deck has no top card.
    /// </summary>
    public void CheckForSkipedMove() {
        // Counts are taken once before the loop, so animations started inside it do not change
        // them.
        int lAvaliableLocks = GetAvaliableLocks();
        int lAvaliableTorches = GetAvaliableTorches();
        int lAvaliableFireCards = GetAvaliableFireCards();
        int lAvaliableBurnedCards = GetAvaliableBurnedCards();

        s_LevelCard lTopCard = s_Game.instance.sDeck.GetTopCard();

        if (lTopCard != null) {
            for (int i = 0; i < groups.Length; i++) {
                for (int j = 0; j < groups[i].cards.Count; j++) {
                    s_LevelCard lCard = groups[i].cards[j];
                    if (lCard != null && lCard.isAvaliable(false)) {
                        // Branch order matters: a card that matches the top card animates with
                        // true whatever its kind. A Key animates only when locks are available and
                        // is the one case passed false. Fire and Torch each need an available card
                        // of the other kind, and Water needs an available burned card.
                        if (s_Game.instance.CompareCards(lCard, lTopCard)) {
                            StartCoroutine(lCard.ISkipedAnim(true));
                        } else if (lCard.cardInfo.kind == TCardKind.Wild) {
                            StartCoroutine(lCard.ISkipedAnim(true));
                        } else if (lAvaliableLocks > 0 && lCard.cardInfo.kind == TCardKind.Key) {
                            StartCoroutine(lCard.ISkipedAnim(false));
                        } else if (lAvaliableTorches > 0 && lCard.cardInfo.kind == TCardKind.Fire) {
                            StartCoroutine(lCard.ISkipedAnim(true));
                        } else if (lAvaliableFireCards > 0 && lCard.cardInfo.kind == TCardKind.Torch) {
                            StartCoroutine(lCard.ISkipedAnim(true));
                        } else if (lCard.cardInfo.kind == TCardKind.Hummer) {
                            StartCoroutine(lCard.ISkipedAnim(true));
                        } else if (lAvaliableBurnedCards > 0 && lCard.cardInfo.kind == TCardKind.Water) {
                            StartCoroutine(lCard.ISkipedAnim(true));
                        } else if (lCard.cardInfo.kind == TCardKind.Scythe) {
                            StartCoroutine(lCard.ISkipedAnim(true));
                        } else if (lCard.cardInfo.kind == TCardKind.Lamp) {
                            StartCoroutine(lCard.ISkipedAnim(true));
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Collects layout cards flagged fixedCard plus deckFixedCards. Duplicates are kept, and only
    /// number and suit are used by IsInList.
    /// </summary>
    private List<TCardInfo> GetFixedLevelCards() {
        List<TCardInfo> resault = new List<TCardInfo>();
        for (int i = 0; i < groups.Length; i++) {
            for (int j = 0; j < groups[i].cards.Count; j++) {
                s_LevelCard card = groups[i].cards[j];
                if (card != null && card.fixedCard) {
                    resault.Add(card.cardInfo);
                }
            }
        }

        //Fixed cards placed into deck initally
        if (deckFixedCards != null) {
            for (int i = 0; i < deckFixedCards.Length; i++) {
                resault.Add(deckFixedCards[i]);
            }
        }

        return resault;
    }

    /// <summary>
    /// Matches on number and suit alone, ignoring kind and obstacle fields. A null or empty list
    /// gives false.
    /// </summary>
    private bool IsInList(TCardInfo iElement, List<TCardInfo> iList) {
        if (iList != null && iList.Count > 0) {
            for (int i = 0; i < iList.Count; i++) {
                if (iList[i].number == iElement.number) {
                    if (iList[i].suit == iElement.suit) {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// iIndex is a list position in cards, not the top-down index field. An out-of-range group or
    /// position gives null.
    /// </summary>
    public s_LevelCard GetCard(int iGroup, int iIndex) {
        s_LevelCard resault = null;

        if (groups.Length > iGroup) {
            if (groups[iGroup] != null) {
                if (groups[iGroup].cards.Count > iIndex) {
                    resault = groups[iGroup].cards[iIndex];
                }
            }
        }

        return resault;
    }

    /// <summary>
    /// Removed cards are counted out by their inactive GameObject, not by leaving the list.
    /// </summary>
    public int GetLevelCardsLeft() {
        int lResault = 0;
        for (int i = 0; i < groups.Length; i++) {
            for (int j = 0; j < groups[i].cards.Count; j++) {
                s_LevelCard lLevelCard = groups[i].cards[j];
                if (lLevelCard != null && lLevelCard.gameObject.activeSelf) {
                    lResault++;
                }
            }
        }
        return lResault;
    }

    public int GetLevelWildCardsCount() {
        int lResault = 0;
        for (int i = 0; i < groups.Length; i++) {
            for (int j = 0; j < groups[i].cards.Count; j++) {
                s_LevelCard lLevelCard = groups[i].cards[j];
                if (lLevelCard != null && lLevelCard.gameObject.activeSelf) {
                    if (lLevelCard.cardInfo.kind == TCardKind.Wild) {
                        lResault++;
                    }
                }
            }
        }
        return lResault;
    }

    /// <summary>
    /// Uses isAvaliable(true) and counts cards whose locked value is above zero, rather than cards
    /// of a lock kind.
    /// </summary>
    public int GetAvaliableLocks() {
        int lResault = 0;
        for (int i = 0; i < groups.Length; i++) {
            for (int j = 0; j < groups[i].cards.Count; j++) {
                s_LevelCard lLevelCard = groups[i].cards[j];
                if (lLevelCard.gameObject.activeSelf && lLevelCard.isAvaliable(true)) {
                    if (lLevelCard.cardInfo.locked > 0) {
                        lResault++;
                    }
                }
            }
        }
        return lResault;
    }

    /// <summary>
    /// Counts available burned cards. CheckForSkipedMove uses this count to decide whether Water
    /// cards are playable.
    /// </summary>
    public int GetAvaliableBurnedCards() {
        int lResault = 0;
        for (int i = 0; i < groups.Length; i++) {
            for (int j = 0; j < groups[i].cards.Count; j++) {
                s_LevelCard lLevelCard = groups[i].cards[j];
                if (lLevelCard.gameObject.activeSelf && lLevelCard.isAvaliable(true)) {
                    if (lLevelCard.cardInfo.burned) {
                        lResault++;
                    }
                }
            }
        }
        return lResault;
    }

    /// <summary>
    /// Keys, torches and fire cards use isAvaliable(false), unlike locks and burned cards, which
    /// use isAvaliable(true).
    /// </summary>
    public int GetAvaliableKeys() {
        int lResault = 0;
        for (int i = 0; i < groups.Length; i++) {
            for (int j = 0; j < groups[i].cards.Count; j++) {
                s_LevelCard lLevelCard = groups[i].cards[j];
                if (lLevelCard.gameObject.activeSelf && lLevelCard.isAvaliable(false)) {
                    if (lLevelCard.cardInfo.kind == TCardKind.Key) {
                        lResault++;
                    }
                }
            }
        }

        return lResault;
    }

    public int GetAvaliableTorches() {
        int lResault = 0;
        for (int i = 0; i < groups.Length; i++) {
            for (int j = 0; j < groups[i].cards.Count; j++) {
                s_LevelCard lLevelCard = groups[i].cards[j];
                if (lLevelCard.gameObject.activeSelf && lLevelCard.isAvaliable(false)) {
                    if (lLevelCard.cardInfo.kind == TCardKind.Torch) {
                        lResault++;
                    }
                }
            }
        }

        return lResault;
    }

    public int GetAvaliableFireCards() {
        int lResault = 0;
        for (int i = 0; i < groups.Length; i++) {
            for (int j = 0; j < groups[i].cards.Count; j++) {
                s_LevelCard lLevelCard = groups[i].cards[j];
                if (lLevelCard.gameObject.activeSelf && lLevelCard.isAvaliable(false)) {
                    if (lLevelCard.cardInfo.kind == TCardKind.Fire) {
                        lResault++;
                    }
                }
            }
        }

        return lResault;
    }

    /// <summary>
    /// Closed cards that are not force-rotated, animating, rotating or turned over. Frozen ones are
    /// dropped only when excludeFreezed is true.
    /// </summary>
    public List<s_LevelCard> GetClosedLevelCards(bool excludeFreezed) {
        List<s_LevelCard> lResault = new List<s_LevelCard>();

        for (int i = 0; i < groups.Length; i++) {
            for (int j = 0; j < groups[i].cards.Count; j++) {
                s_LevelCard lCard = groups[i].cards[j];
                if (lCard.status == TCardStatus.Closed) {
                    if (!lCard.forceRotated && !lCard.isAnimating && !lCard.isRotating && !lCard.isTurnedOver) {
                        if (!(lCard.cardInfo.freezed && excludeFreezed)) {
                            lResault.Add(lCard);
                        }
                    }
                }
            }
        }

        return lResault;
    }

    /// <summary>
    /// Same filter as GetClosedLevelCards plus Default kind with no lock, block, tie, wall, burn or
    /// armor. When withoutDrop is true, cards carrying any mana or money are also dropped.
    /// </summary>
    public List<s_LevelCard> GetClosedSimpleLevelCards(bool excludeFreezed, bool withoutDrop) {
        List<s_LevelCard> lResault = new List<s_LevelCard>();

        for (int i = 0; i < groups.Length; i++) {
            for (int j = 0; j < groups[i].cards.Count; j++) {
                s_LevelCard lCard = groups[i].cards[j];
                if (lCard.status == TCardStatus.Closed) {
                    if (!lCard.forceRotated && !lCard.isAnimating && !lCard.isRotating && !lCard.isTurnedOver) {
                        if (!(lCard.cardInfo.freezed && excludeFreezed)) {
                            if (lCard.cardInfo.kind == TCardKind.Default && lCard.cardInfo.locked <= 0 && lCard.cardInfo.blocked <= 0 && lCard.cardInfo.tied <= 0 && lCard.cardInfo.wall <= 0 && !lCard.cardInfo.burned && !lCard.isArmored()) {
                                if (!withoutDrop || (lCard.mana <= 0 && lCard.money <= 0)) {
                                    lResault.Add(lCard);
                                }
                            }
                        }
                    }
                }
            }
        }

        return lResault;
    }

    /// <summary>
    /// A card is added once per link that points at iCard, so a card that lists it twice appears
    /// twice.
    /// </summary>
    public List<s_LevelCard> GetBlockedByThisCard(s_LevelCard iCard) {
        List<s_LevelCard> lResault = new List<s_LevelCard>();

        for (int i = 0; i < groups.Length; i++) {
            for (int j = 0; j < groups[i].cards.Count; j++) {
                s_LevelCard lCard = groups[i].cards[j];
                for (int k = 0; k < lCard.blockLinks.Count; k++) {
                    if (lCard.blockLinks[k] == iCard) {
                        lResault.Add(lCard);
                    }
                }
            }
        }

        return lResault;
    }

    /// <summary>
    /// The delay grows with position inside each group, so groups animate side by side. The fourth
    /// card of every group starts at 3 × 0.35 = 1.05 s.
    /// </summary>
    public void FinishLevelCardsAnim() {
        for (int i = 0; i < groups.Length; i++) {
            for (int j = 0; j < groups[i].cards.Count; j++) {
                groups[i].cards[j].SaveStartPos();
                StartCoroutine(groups[i].cards[j].IFinishAnim(j * 0.35f));
            }
        }
    }

    public void UnBlockCards() {
        for (int i = 0; i < groups.Length; i++) {
            for (int j = 0; j < groups[i].cards.Count; j++) {
                if (groups[i].cards[j] != null) {
                    groups[i].cards[j].UnBlock();
                }
            }
        }
    }

    public void UnTiedCards() {
        for (int i = 0; i < groups.Length; i++) {
            for (int j = 0; j < groups[i].cards.Count; j++) {
                if (groups[i].cards[j] != null) {
                    groups[i].cards[j].UnTied();
                }
            }
        }
    }

    /// <summary>
    /// Only spawns the impulse effect at the hammer card's position; any effect on wall cards comes
    /// from s_HummerImpulse.
    /// </summary>
    public void AttackWallCards(s_LevelCard hummerCard) {
        GameObject tImpulse = Instantiate(s_Prefabs.instance.pEffects.pHummerImpulse, hummerCard.transform.position, Quaternion.identity);
        tImpulse.GetComponent<s_HummerImpulse>().StartImpulse();
    }

    /// <summary>
    /// Passed to every card without a null check. Each card decides whether iSuit frees its armor.
    /// </summary>
    public void FreeArmor(int iSuit) {
        for (int i = 0; i < groups.Length; i++) {
            for (int j = 0; j < groups[i].cards.Count; j++) {
                groups[i].cards[j].FreeArmor(iSuit);
            }
        }
    }

    /// <summary>
    /// Wrap, root and mist coroutines start only on flagged cards, while the matching un- methods
    /// call every card.
    /// </summary>
    public void WrapAllCards() {
        for (int i = 0; i < groups.Length; i++) {
            for (int j = 0; j < groups[i].cards.Count; j++) {
                if (groups[i].cards[j].cardInfo.wrapped) {
                    StartCoroutine(groups[i].cards[j].IWrap());
                }
            }
        }
    }

    public void UnwrapAllCards() {
        for (int i = 0; i < groups.Length; i++) {
            for (int j = 0; j < groups[i].cards.Count; j++) {
                groups[i].cards[j].UnwrapWeb();
            }
        }
    }

    public void RootAllCards() {
        for (int i = 0; i < groups.Length; i++) {
            for (int j = 0; j < groups[i].cards.Count; j++) {
                if (groups[i].cards[j].cardInfo.rooted > 0) {
                    StartCoroutine(groups[i].cards[j].IRoot());
                }
            }
        }
    }

    public void UnrootAllCards() {
        for (int i = 0; i < groups.Length; i++) {
            for (int j = 0; j < groups[i].cards.Count; j++) {
                groups[i].cards[j].UnrootCard();
            }
        }
    }

    public void MistAllCards() {
        for (int i = 0; i < groups.Length; i++) {
            for (int j = 0; j < groups[i].cards.Count; j++) {
                if (groups[i].cards[j].cardInfo.misted > 0) {
                    StartCoroutine(groups[i].cards[j].IMist());
                }
            }
        }
    }

    public void UnmistAllCardsAtFinishLevel() {
        for (int i = 0; i < groups.Length; i++) {
            for (int j = 0; j < groups[i].cards.Count; j++) {
                groups[i].cards[j].UnmistCard();
            }
        }
    }

    /// <summary>
    /// All opened wild cards are matched at once, then clickability is recalculated a single time
    /// with animation.
    /// </summary>
    public void CollectAllOpenedWildCards() {
        List<s_LevelCard> lCards = GetOpenedWildCards();
        int lCount = lCards.Count;
        if (lCount > 0) {
            for (int i = 0; i < lCount; i++) {
                StartCoroutine(lCards[i].IMatchWildCard());
            }

            RecalculateClickableObjects(false);
        }
    }

    /// <summary>
    /// Undo snapshots store the group index and indexInGroup rather than list position, so Restore*
    /// can find a card via GetCardByIndexInGroup after others have left the list. Only cards with a
    /// nonzero value are recorded, so a restore never resets a card that had zero when the snapshot
    /// was taken.
    /// </summary>
    public List<TUndoBlocked> GetBlockedCards() {
        List<TUndoBlocked> lResault = new List<TUndoBlocked>();

        for (int i = 0; i < groups.Length; i++) {
            for (int j = 0; j < groups[i].cards.Count; j++) {
                s_LevelCard lCard = groups[i].cards[j];
                if (lCard.cardInfo.blocked > 0) {
                    TUndoBlocked lTUndoBlocked = new TUndoBlocked(i, lCard.indexInGroup, lCard.cardInfo.blocked);
                    lResault.Add(lTUndoBlocked);
                }
            }
        }

        return lResault;
    }

    public List<TUndoTied> GetTiedCards() {
        List<TUndoTied> lResault = new List<TUndoTied>();

        for (int i = 0; i < groups.Length; i++) {
            for (int j = 0; j < groups[i].cards.Count; j++) {
                s_LevelCard lCard = groups[i].cards[j];
                if (lCard.cardInfo.tied > 0) {
                    TUndoTied lTUndoTied = new TUndoTied(i, lCard.indexInGroup, lCard.cardInfo.tied);
                    lResault.Add(lTUndoTied);
                }
            }
        }

        return lResault;
    }

    public List<TUndoArmor> GetArmoredCards() {
        List<TUndoArmor> lResault = new List<TUndoArmor>();

        for (int i = 0; i < groups.Length; i++) {
            for (int j = 0; j < groups[i].cards.Count; j++) {
                s_LevelCard lCard = groups[i].cards[j];
                if (lCard.isArmored()) {
                    TUndoArmor lTUndoArmor = new TUndoArmor(i, lCard.indexInGroup, lCard.cardInfo.armor);
                    lResault.Add(lTUndoArmor);
                }
            }
        }

        return lResault;
    }

    public List<TUndoWrappedCard> GetWrappedCards() {
        List<TUndoWrappedCard> lResault = new List<TUndoWrappedCard>();

        for (int i = 0; i < groups.Length; i++) {
            for (int j = 0; j < groups[i].cards.Count; j++) {
                s_LevelCard lCard = groups[i].cards[j];
                if (lCard.cardInfo.wrapped) {
                    TUndoWrappedCard lTUndoWrappedCard = new TUndoWrappedCard(i, lCard.indexInGroup, lCard.cardInfo.wrapped);
                    lResault.Add(lTUndoWrappedCard);
                }
            }
        }

        return lResault;
    }

    public List<TUndoMistedCard> GetMistedCards() {
        List<TUndoMistedCard> lResault = new List<TUndoMistedCard>();

        for (int i = 0; i < groups.Length; i++) {
            for (int j = 0; j < groups[i].cards.Count; j++) {
                s_LevelCard lCard = groups[i].cards[j];
                if (lCard.cardInfo.misted > 0) {
                    TUndoMistedCard lTUndoMistedCard = new TUndoMistedCard(i, lCard.indexInGroup, lCard.cardInfo.misted);
                    lResault.Add(lTUndoMistedCard);
                }
            }
        }

        return lResault;
    }

    /// <summary>
    /// Returns undo records, while GetWallCards below returns the card objects themselves.
    /// </summary>
    public List<TUndoWall> GetWallCardsForUndo() {
        List<TUndoWall> lResault = new List<TUndoWall>();


        for (int i = 0; i < groups.Length; i++) {
            for (int j = 0; j < groups[i].cards.Count; j++) {
                s_LevelCard lCard = groups[i].cards[j];
                if (lCard.cardInfo.wall > 0) {
                    TUndoWall lWallItem = new TUndoWall(i, lCard.indexInGroup, lCard.cardInfo.wall);
                    lResault.Add(lWallItem);
                }
            }
        }


        return lResault;
    }

    public List<s_LevelCard> GetWallCards()
    {
        var resault = new List<s_LevelCard>();

        for (int i = 0; i < groups.Length; i++)
        {
            for (int j = 0; j < groups[i].cards.Count; j++)
            {
                s_LevelCard lCard = groups[i].cards[j];
                if (lCard.cardInfo.wall > 0)
                {
                    resault.Add(lCard);
                }
            }
        }

        return resault;
    }

    /// <summary>
    /// Default, Axe and Scissors kinds count as simple. Each exclusion entry removes its first
    /// occurrence in the result.
    /// </summary>
    public List<s_LevelCard> GetOpenedSimpleCards(List<s_LevelCard> exclusionList) {
        List<s_LevelCard> lResault = new List<s_LevelCard>();

        for (int i = 0; i < groups.Length; i++) {
            for (int j = 0; j < groups[i].cards.Count; j++) {
                s_LevelCard lCard = groups[i].cards[j];
                if (lCard.gameObject.activeSelf && lCard.isAvaliable(false)) {
                    if (lCard.cardInfo.kind == TCardKind.Default || lCard.cardInfo.kind == TCardKind.Axe || lCard.cardInfo.kind == TCardKind.Scissors) {
                        lResault.Add(lCard);
                    }
                }
            }
        }

        if (exclusionList != null) {
            for (int i = 0; i < exclusionList.Count; i++) {
                lResault.Remove(exclusionList[i]);
            }
        }

        return lResault;
    }

    /// <summary>
    /// Shuffles the candidates and takes the first. Returns null when none remain after exclusion.
    /// </summary>
    public s_LevelCard GetRandomOpenedSimpleCard(List<s_LevelCard> exclusionList) {
        s_LevelCard lCard = null;

        List<s_LevelCard> lCards = GetOpenedSimpleCards(exclusionList);
        if (lCards.Count > 0) {
            F.Shuffle(ref lCards);
            lCard = lCards[0];
        }

        return lCard;
    }

    public List<s_LevelCard> GetAllSimpleCards() {
        List<s_LevelCard> lResault = new List<s_LevelCard>();

        for (int i = 0; i < groups.Length; i++) {
            for (int j = 0; j < groups[i].cards.Count; j++) {
                s_LevelCard lCard = groups[i].cards[j];
                if (lCard.gameObject.activeSelf) {
                    if (lCard.cardInfo.kind == TCardKind.Default || lCard.cardInfo.kind == TCardKind.Axe || lCard.cardInfo.kind == TCardKind.Scissors) {
                        lResault.Add(lCard);
                    }
                }
            }
        }

        return lResault;
    }

    /// <summary>
    /// Active simple layout cards plus every deck card, plus the top card unless its number is 15.
    /// </summary>
    public List<s_LevelCard> GetCardsForShuffle() {
        List<s_LevelCard> resault = GetAllSimpleCards();
        resault.AddRange(s_Game.instance.sDeck.GetDeckCards());

        s_LevelCard lTopCard = s_Game.instance.sDeck.GetTopCard();
        if (lTopCard.cardInfo.number != 15) {
            resault.Add(lTopCard);
        }

        return resault;
    }

    /// <summary>
    /// Requires an active object, isAvaliable(true), Opened status and Wild kind.
    /// </summary>
    public List<s_LevelCard> GetOpenedWildCards() {
        List<s_LevelCard> lResault = new List<s_LevelCard>();

        for (int i = 0; i < groups.Length; i++) {
            for (int j = 0; j < groups[i].cards.Count; j++) {
                s_LevelCard lCard = groups[i].cards[j];
                if (lCard.gameObject.activeSelf && groups[i].cards[j].isAvaliable(true)) {
                    if (groups[i].cards[j].status == TCardStatus.Opened && groups[i].cards[j].cardInfo.kind == TCardKind.Wild) {
                        lResault.Add(lCard);
                    }
                }
            }
        }

        return lResault;
    }

    /// <summary>
    /// Int Random.Range excludes the upper bound, so the fallback is 2..14. With opened simple
    /// cards, a random one's number is moved up or down by one depending on the sign of tRND.
    /// </summary>
    public int GetRandomProperNum() {
        int number = UnityEngine.Random.Range(2, 15);

        List<s_LevelCard> tOpenedCards = GetOpenedSimpleCards(null);
        F.Shuffle(ref tOpenedCards);

        float tRND = UnityEngine.Random.Range(-1.0f, 1.0f);
        if (tOpenedCards.Count > 0) {
            if (tRND >= 0) {
                number = tOpenedCards[0].cardInfo.number + 1;
            } else {
                number = tOpenedCards[0].cardInfo.number - 1;
            }
        }

        // Wraps around the 2..14 range: an open 14 stepped up gives 15 and becomes 2, and an open
        // 2 stepped down gives 1 and becomes 14.
        if (number < 2)
            number = 14;
        else if (number > 14)
            number = 2;

        return number;
    }

    /// <summary>
    /// Each Restore* writes the saved value back and calls UpdateCard so visuals follow. A record
    /// whose card is no longer found is skipped.
    /// </summary>
    public void RestoreBlockedCards(List<TUndoBlocked> iBlockedCards) {
        int tCount = iBlockedCards.Count;

        for (int i = 0; i < tCount; i++) {
            int lGroup = iBlockedCards[i].group;
            int lIndex = iBlockedCards[i].index;
            int lBlocked = iBlockedCards[i].blocked;

            s_LevelCard lCard = groups[lGroup].GetCardByIndexInGroup(lIndex);
            if (lCard != null) {
                lCard.cardInfo.blocked = lBlocked;
                lCard.UpdateCard();
            }
        }
    }

    public void RestoreTiedCards(List<TUndoTied> iTiedCards) {
        int tCount = iTiedCards.Count;

        for (int i = 0; i < tCount; i++) {
            int lGroup = iTiedCards[i].group;
            int lIndex = iTiedCards[i].index;
            int lTied = iTiedCards[i].tied;

            s_LevelCard lCard = groups[lGroup].GetCardByIndexInGroup(lIndex);
            if (lCard != null) {
                lCard.cardInfo.tied = lTied;

                // Snapshots hold tied ≥ 1, so lTied - 1 is a valid zero-based rope index. A tie of
                // 2 plays "card_tied_idle_1" on tiedWithRopes[1].
                Animation tAnim = lCard.tiedWithRopes[lTied - 1].GetComponent<Animation>();
                tAnim.Play(string.Format("card_tied_idle_{0}", lTied - 1));

                lCard.UpdateCard();
            }
        }
    }

    public void RestoreArmoredCards(List<TUndoArmor> iArmoredCards) {
        int tCount = iArmoredCards.Count;

        for (int i = 0; i < tCount; i++) {
            int lGroup = iArmoredCards[i].group;
            int lIndex = iArmoredCards[i].index;
            TArmor lArmor = iArmoredCards[i].armor;

            s_LevelCard lCard = groups[lGroup].GetCardByIndexInGroup(lIndex);
            if (lCard != null) {
                lCard.cardInfo.armor = lArmor;
                lCard.UpdateCard();
            }
        }
    }

    public void RestoreWrappedCards(List<TUndoWrappedCard> iWrappedCards) {
        int tCount = iWrappedCards.Count;

        for (int i = 0; i < tCount; i++) {
            int lGroup = iWrappedCards[i].group;
            int lIndex = iWrappedCards[i].index;
            bool lWrapped = iWrappedCards[i].wrapped;

            s_LevelCard lCard = groups[lGroup].GetCardByIndexInGroup(lIndex);
            if (lCard != null) {
                lCard.cardInfo.wrapped = lWrapped;
                // The web renderer is set fully opaque, so a wrapped card shows its web again at
                // once.
                if (lCard.cardInfo.wrapped && lCard.webRend != null) {
                    lCard.webRend.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
                }
                lCard.UpdateCard();
            }
        }
    }

    public void RestoreMistedCards(List<TUndoMistedCard> iMistedCards)
    {
        var tCount = iMistedCards.Count;

        for (int i = 0; i < tCount; i++)
        {
            var lGroup = iMistedCards[i].group;
            var lIndex = iMistedCards[i].index;
            var lMisted = iMistedCards[i].misted;

            var lCard = groups[lGroup].GetCardByIndexInGroup(lIndex);
            if (lCard != null)
            {
                lCard.cardInfo.misted = lMisted;
                if (lCard.cardInfo.misted > 0)
                {
                    // Stops any running mist animation before the alpha is set to 1 on both sides,
                    // so the coroutine cannot change the restored alpha afterward. The colour
                    // channels are kept as they were.
                    if (lCard.mistAnimCoroutine != null) {
                        lCard.StopCoroutine(lCard.mistAnimCoroutine);
                    }
                    if (lCard.mistRend_front != null) {
                        Color finalColor = lCard.mistRend_front.color;
                        lCard.mistRend_front.color = new Color(finalColor.r, finalColor.g, finalColor.b, 1.0f);
                    }
                    if (lCard.mistRend_back != null)
                    {
                        Color finalColor = lCard.mistRend_back.color;
                        lCard.mistRend_back.color = new Color(finalColor.r, finalColor.g, finalColor.b, 1.0f);
                    }
                }

                lCard.UpdateCard();
            }
        }
    }

    public void RestoreWallCards(List<TUndoWall> iWallCards) {
        int tCount = iWallCards.Count;

        for (int i = 0; i < tCount; i++) {
            int lGroup = iWallCards[i].group;
            int lIndex = iWallCards[i].index;
            int lWall = iWallCards[i].wall;

            s_LevelCard lCard = groups[lGroup].GetCardByIndexInGroup(lIndex);
            if (lCard != null) {
                lCard.cardInfo.wall = lWall;
                lCard.UpdateCard();
            }
        }
    }

    /// <summary>
    /// Starts playback only when a music instance exists.
    /// </summary>
    private void InitializeGameMusic() {
        s_MusicAndAmbience lMusic = s_MusicAndAmbience.instance;

        if (lMusic != null) {
            lMusic.StartPlaying();
        }
    }

    /// <summary>
    /// Refreshes every s_Card under the game object, then every deck card through the deck itself.
    /// </summary>
    public void UpdateCardsBacks() {
        if (s_Game.instance != null) {
            s_Card[] cards = s_Game.instance.GetComponentsInChildren<s_Card>();
            if (cards != null) {
                var cardsLength = cards.Length;
                for (int i = 0; i < cardsLength; i++) {
                    cards[i].UpdateCard();
                }
            }
            s_Game.instance.sDeck.UpdateAllDeckCards();
        }
    }

    /// <summary>
    /// Loads Resources path Locations/Location_{iLocation}/{iLevel} and deserializes it with
    /// BinaryFormatter. On an exception the error is logged and level and fileName keep their
    /// previous values. The stream is closed after both outcomes.
    /// </summary>
    public void Load(int iLocation, int iLevel) {
        string lFilePath = string.Format("Locations/Location_{0}/{1}", iLocation, iLevel);
        TextAsset lAsset = Resources.Load(lFilePath) as TextAsset;
        Stream stream = new MemoryStream(lAsset.bytes);
        BinaryFormatter bf = new BinaryFormatter();
        try {
            s_levelData lData = (s_levelData)bf.Deserialize(stream);
            LoadFromData(lData);

            level = iLevel;

            // For location 3, level 7 this stores "7".
            fileName = Path.GetFileName(lFilePath);
        } catch (Exception e) {
            Debug.Log("error loading ''" + lFilePath + "'' " + e.Message);
        }
        stream.Close();
    }

    /// <summary>
    /// Rebuilds the level hierarchy from data: existing children are destroyed, then one group
    /// object per row of iData.cards is created and its cards are instantiated and configured. The
    /// counters exist only for the editor summary printed at the end.
    /// </summary>
    private void LoadFromData(s_levelData iData) {
        int testMana = 0;
        int testMoney = 0;
        int levelCardsCount = 0;
        int lockedCount = 0;
        int blockedCount = 0;
        int freezCount = 0;
        int burnedCount = 0;
        int rootedCount = 0;
        int wallCount = 0;
        int armoredCount = 0;
        int tiedCount = 0;
        int mistedCount = 0;

        cardsCount = iData.cardsCount;
        if (!Application.isPlaying) {
            level = iData.testLevel;
        }

        // Looked up by scene search, so a s_Prefabs object must be present, including in edit
        // mode.
        s_Prefabs prefabs = FindObjectOfType<s_Prefabs>();

        if (iData.music != null) {
            int tLength = iData.music.Length;
            music = new int[tLength];
            for (int i = 0; i < tLength; i++) {
                music[i] = iData.music[i];
            }
        }

        // Old groups go first so the new groups are the only children when GenerateCards later
        // collects them.
        DestroyAllGroups();

        s_Spider.LoadFromData(iData);
        s_Roots.LoadFromData(iData);

        for (int i = 0; i < iData.cards.Length; i++) {
            GameObject tGroup = Instantiate(prefabs.pGroup, new Vector3(0, 0, 0), Quaternion.identity);
            Transform tGroupTr = tGroup.transform;
            tGroupTr.name = "group_" + i;
            tGroupTr.parent = tr;
            int tCardsLength = iData.cards[i].Length;
            s_LevelCard[] tCardsArr = new s_LevelCard[tCardsLength];
            for (int j = 0; j < tCardsLength; j++) {
                s_cardData tCardData = iData.cards[i][j];
                GameObject tCard = Instantiate(prefabs.pLevelCard, tCardData.position.vector, Quaternion.identity);
                Transform tCardTr = tCard.transform;

                // In editor mode cards are named by their z value, which makes them easy to find
                // in the hierarchy.
                if (s_Common.editorMode) {
                    tCardTr.name = tCardData.z.ToString();
                } else {
                    tCardTr.name = "card";
                }

                tCardTr.eulerAngles = tCardData.rotation.vector;
                tCardTr.localScale = tCardData.scale.vector;
                tCardTr.parent = tGroupTr;
                tCardsArr[j] = tCard.GetComponent<s_LevelCard>();
                tCardsArr[j].UpdateZ(tCardData.z);

                tCardsArr[j].money = tCardData.money;
                tCardsArr[j].mana = tCardData.mana;
                tCardsArr[j].cardInfo.kind = tCardData.kind;
                tCardsArr[j].cardInfo.freezed = tCardData.freezed;
                tCardsArr[j].cardInfo.blocked = tCardData.blocked;
                tCardsArr[j].cardInfo.tied = tCardData.tied;
                tCardsArr[j].cardInfo.armor = tCardData.armor;
                tCardsArr[j].cardInfo.wrapped = tCardData.wrapped;
                tCardsArr[j].cardInfo.rooted = tCardData.rooted;
                tCardsArr[j].cardInfo.misted = tCardData.misted;
                tCardsArr[j].cardInfo.locked = tCardData.locked;
                tCardsArr[j].cardInfo.wall = tCardData.wall;
                tCardsArr[j].cardInfo.burned = tCardData.burned;
                tCardsArr[j].status = tCardData.status;
                tCardsArr[j].forceRotated = tCardData.forceRotated;

                tCardsArr[j].fixedCard = tCardData.fixedCard;
                // Number and suit are taken from data only for fixed cards. Other cards get their
                // faces later from the random pool.
                if (tCardsArr[j].fixedCard) {
                    tCardsArr[j].cardInfo.number = tCardData.number;
                    tCardsArr[j].cardInfo.suit = tCardData.suit;
                }

                tCardsArr[j].UpdateCard();

                testMana += tCardsArr[j].mana;
                testMoney += tCardsArr[j].money;
                if (tCardsArr[j].cardInfo.locked >= 1) {
                    lockedCount++;
                }
                if (tCardsArr[j].cardInfo.blocked >= 1) {
                    blockedCount++;
                }
                if (tCardsArr[j].cardInfo.freezed) {
                    freezCount++;
                }
                if (tCardsArr[j].cardInfo.burned) {
                    burnedCount++;
                }
                if (tCardsArr[j].cardInfo.rooted >= 1) {
                    rootedCount++;
                }
                if (tCardsArr[j].cardInfo.wall >= 1) {
                    wallCount++;
                }
                if (tCardsArr[j].isArmored()) {
                    armoredCount++;
                }
                if (tCardsArr[j].cardInfo.tied >= 1) {
                    tiedCount++;
                }
                if (tCardsArr[j].cardInfo.misted >= 1) {
                    mistedCount++;
                }

                levelCardsCount++;
            }
            // Rebuilt on each pass of the group loop from the same data, so the final result
            // matches one build. With no groups the field keeps its previous value.
            deckFixedCards = new TCardInfo[0];
            if (iData.deckFixedCards != null) {
                int cardsAdd = iData.deckFixedCards.Length;
                deckFixedCards = new TCardInfo[cardsAdd];
                for (int i2 = 0; i2 < cardsAdd; i2++) {
                    deckFixedCards[i2].number = iData.deckFixedCards[i2].number;
                    deckFixedCards[i2].suit = iData.deckFixedCards[i2].suit;
                }
            }

            // Links are resolved in a second pass because blockLinksIndexes are positions in this
            // group's array and can point at cards created later in the first pass.
            for (int j = 0; j < tCardsLength; j++) {
                s_cardData tCardData = iData.cards[i][j];
                int tBlockLinksIndexesLength = tCardData.blockLinksIndexes.Length;
                tCardsArr[j].blockLinks.Clear();
                for (int p = 0; p < tBlockLinksIndexesLength; p++) {
                    tCardsArr[j].blockLinks.Add(tCardsArr[tCardData.blockLinksIndexes[p]]);
                }
            }
        }

        // Mists load after the groups exist, while spiders and roots load before them.
        s_Mists.LoadFromData(iData);
        if (Application.isEditor) {
            print(String.Format("Level {0}: Mana = {1}, Money = {2}, Cards = {3}, Locked = {4}, Blocked = {5}, Freezed = {6}, Burned = {7}, Rooted = {8}, Walls = {9}, Armored = {10}, Tied = {11}, Misted = {12},",
                iData.testLevel, testMana, testMoney, levelCardsCount, lockedCount, blockedCount, freezCount, burnedCount, rootedCount, wallCount, armoredCount, tiedCount, mistedCount));
        }
    }

    /// <summary>
    /// Children are collected before destruction because destroying them while enumerating the
    /// Transform would change the list being walked. DestroyImmediate also works outside play mode.
    /// </summary>
    private void DestroyAllGroups() {
        List<GameObject> lObjects = new List<GameObject>();
        foreach (Transform t in tr) {
            if (t.parent == tr) {
                lObjects.Add(t.gameObject);
            }
        }

        foreach (GameObject g in lObjects) {
            DestroyImmediate(g);
        }

    }
}
