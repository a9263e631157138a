/*
 * Drives one playing card through a patience-style level: hover glow, click handling, obstacle
 * removal, matching onto the deck, wild-card moves, undo and the intro and outro animations. A
 * click reaches OnClick, which checks card kind, obstacle counters and the cursor's picked tool,
 * then starts one of the coroutines or an obstacle method. Every path that removes a card from the
 * level ends by updating the shared singletons (s_Level, s_Game and its deck, undo and wild-card
 * parts, s_Player save data, s_Awards) in a fixed order: record the match, collect resources,
 * remove it from its group, recalculate clickable cards, then check for the game end. The
 * isAnimating flag is set at the start of each motion and cleared at its end, and many checks
 * refuse clicks while it is set.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using TMPro;

/// <summary>
/// With ExecuteInEditMode, Update and UpdateBackFx also run in the editor, which is why
/// UpdateBackFx has a separate branch for when the application is not playing.
/// </summary>
[System.Serializable]
[ExecuteInEditMode]
public class s_LevelCard : s_Card
{
    /// <summary>
    /// Input depends on this collider; the Clickable setter and several matching coroutines switch
    /// it on and off.
    /// </summary>
    public BoxCollider2D collide;
    #region CardInfo and Status
    /// <summary>
    /// Backing field for Clickable; read it through the property so the collider stays in step.
    /// </summary>
    private bool clickable;

    /// <summary>
    /// True while the hover glow is still fading out; Update lowers lightOnLevel each frame until
    /// it reaches 0.
    /// </summary>
    private bool isLightingOn;
    /// <summary>
    /// Alpha of the glow overlay, kept between 0 and 1: OnOver raises it and Update lowers it.
    /// </summary>
    private float lightOnLevel;

    /// <summary>
    /// True while a hovered wild card is still lifted; Update lowers wildOffsetLevel until it
    /// reaches 0, then clears this flag.
    /// </summary>
    private bool isWildChosen;
    /// <summary>
    /// Lift progress from 0 to 1, passed through SmoothStep and multiplied by
    /// s_Const.wildCard_offset to get the vertical offset of cardTr.
    /// </summary>
    private float wildOffsetLevel;

    /// <summary>
    /// Set for the length of each move, shake or unlock; OnClick, isAvaliable and the obstacle
    /// checks refuse the card while it is set.
    /// </summary>
    [HideInInspector]
    public bool isAnimating;
    /// <summary>
    /// Together with index and the level number, this forms the key under which s_Player records
    /// whether the card was already matched.
    /// </summary>
    [HideInInspector]
    public int groupIndex;

    /// <summary>
    /// Second half of the key used with groupIndex for the saved-match record, which gates whether
    /// coins and mana are created.
    /// </summary>
    public int index;
    /// <summary>
    /// Position inside the parent s_Group; IUndoLevelCard maps it back through
    /// GetIndexFromIndexInGroup to find the card left in place.
    /// </summary>
    public int indexInGroup;

    /// <summary>
    /// Cards that can cover this one. Destroyed entries are pruned before each read, so the list
    /// may shrink between calls.
    /// </summary>
    public List<s_LevelCard> blockLinks = new List<s_LevelCard>();
    #endregion

    /// <summary>
    /// Stay null until CreateResources runs, which is why CollectResources checks for null before
    /// using them.
    /// </summary>
    private List<s_Coin> coins;
    private List<s_Mana> manaBottles;

    /// <summary>
    /// World position saved by SaveStartPos and used as the landing point of IStartAnimation.
    /// </summary>
    private Vector3 startPos;
    /// <summary>
    /// Local position saved by SaveStartPos and used as the landing point of IStartDeckAnim, which
    /// moves the card in local space.
    /// </summary>
    private Vector3 startLocalPos;
    /// <summary>
    /// Rest position of the inner card transform; the wild-card hover lift is always added to this
    /// value and not to the current position, so it cannot drift.
    /// </summary>
    private Vector3 cardTr_startPosLocal;

    /// <summary>
    /// Makes the web, root and mist overlays fully transparent (alpha 0) for cards that start with
    /// those obstacles; each renderer is checked for null because a card may lack that overlay.
    /// </summary>
    public void InitializeLevelCard()
    {
        if (cardInfo.wrapped)
            if (webRend != null) webRend.color = new Color(1, 1, 1, 0);
        if (cardInfo.rooted > 0)
            if (rootedRend != null) rootedRend.color = new Color(1, 1, 1, 0);
        if (cardInfo.misted > 0)
            if ((mistRend_front != null) && (mistRend_back != null))
            {
                mistRend_front.color = new Color(1, 1, 1, 0);
                mistRend_back.color = new Color(1, 1, 1, 0);
            }
    }

    /// <summary>
    /// Setting this also enables or disables the collider, so a card that is not clickable gets no
    /// mouse events at all.
    /// </summary>
    public bool Clickable
    {
        get
        {
            return clickable;
        }
        set
        {
            clickable = value;
            collide.enabled = clickable;
        }
    }

    /// <summary>
    /// Stores the draw depth and calls UpdateCard so the visuals pick up the new z at once.
    /// </summary>
    public void InitializeZ(int iZ)
    {
        z = iZ;
        UpdateCard();
    }

    /// <summary>
    /// Runs every frame, in the editor too, and eases back the two hover effects that OnOver and
    /// OnOverWild push forward while the pointer stays on the card.
    /// </summary>
    void Update()
    {
        #region LightingOn
        // The glow drops at cardLightOutSpeed per second; at 0 the overlay object is hidden and
        // fading stops until the next hover.
        if (isLightingOn)
        {
            lightOnLevel -= Time.deltaTime * s_Const.cardLightOutSpeed;
            if (lightOnLevel <= 0)
            {
                lightOnLevel = 0;
                isLightingOn = false;
                lightOnRend.gameObject.SetActive(false);
            }
            lightOnRend.color = new Color(lightOnRend.color.r, lightOnRend.color.g, lightOnRend.color.b, lightOnLevel);
        }
        #endregion
        #region WildCardOver
        // The lift drops at half of wildCard_OnOverSpeed, so a card settles more slowly than it
        // rises.
        if (isWildChosen)
        {
            wildOffsetLevel -= Time.deltaTime * s_Const.wildCard_OnOverSpeed * 0.5f;
            if (wildOffsetLevel <= 0)
            {
                wildOffsetLevel = 0;
                isWildChosen = false;
            }
            // SmoothStep eases both ends; with wildOffsetLevel 0.5 it gives 0.5, so the card sits
            // half of wildCard_offset above its rest position.
            float k = Mathf.SmoothStep(0, 1, wildOffsetLevel) * s_Const.wildCard_offset;
            cardTr.localPosition = (cardTr_startPosLocal + new Vector3(0, k, 0));
        }
        #endregion
    }

    #region MouseActions
    /// <summary>
    /// Called while the pointer stays over the card. It adds light at the on speed plus the out
    /// speed because Update removes the out speed in the same frame, leaving a net rise of
    /// cardLightOnSpeed per second.
    /// </summary>
    public void OnOver()
    {
        isLightingOn = true;
        // With on speed 4, out speed 2 and a 0.02 s frame, this adds 0.12 and Update takes away
        // 0.04, a net gain of 0.08 per frame; the value is then capped at 1.
        lightOnLevel += Time.deltaTime * (s_Const.cardLightOnSpeed + s_Const.cardLightOutSpeed);
        if (lightOnLevel > 1)
        {
            lightOnLevel = 1;
        }
        lightOnRend.color = new Color(lightOnRend.color.r, lightOnRend.color.g, lightOnRend.color.b, lightOnLevel);
        lightOnRend.gameObject.SetActive(true);
    }

    /// <summary>
    /// Lifts a hovered wild card; it adds the full wildCard_OnOverSpeed per second and Update takes
    /// away half of it, so the card rises at a net half speed while hovered.
    /// </summary>
    public void OnOverWild()
    {
        isWildChosen = true;
        // The cap at 1 keeps the lift at most wildCard_offset above cardTr_startPosLocal.
        wildOffsetLevel += Time.deltaTime * s_Const.wildCard_OnOverSpeed;
        if (wildOffsetLevel > 1)
            wildOffsetLevel = 1;
        float k = Mathf.SmoothStep(0, 1, wildOffsetLevel) * s_Const.wildCard_offset;
        cardTr.localPosition = (cardTr_startPosLocal + new Vector3(0, k, 0));
    }

    //==============================================================================
    public bool OnClick()
    {
        // Returns true when the click did something (tool picked, match, wild move, obstacle
        // cleared) and false for rejected clicks and plain misses.
        bool result = false;

        // When a tutorial step is running, the click goes ahead only if one of the two tutorial
        // checks accepts this card as a card click or a wild-card click; otherwise nothing
        // happens.
        if (!s_Tutorial.CheckForTutorialAction(TTutorialAction.CardClick, this) &&
            !s_Tutorial.CheckForTutorialAction(TTutorialAction.WildCardClick, this))
        {
            return false;
        }

        // First case: a tool card (key, torch, fire, water, scythe or lamp) with no obstacle
        // counter and no web, mist, roots or burn is picked up onto the cursor and is not matched.
        // Unlike the second case, this test does not look at armor, rotation or the cursor's
        // current item.
        if ((cardInfo.kind == TCardKind.Key || cardInfo.kind == TCardKind.Torch || cardInfo.kind == TCardKind.Fire ||
            cardInfo.kind == TCardKind.Water || cardInfo.kind == TCardKind.Scythe || cardInfo.kind == TCardKind.Lamp) &&
            (cardInfo.locked <= 0 && cardInfo.blocked <= 0 &&
                cardInfo.tied <= 0 && cardInfo.wall <= 0 &&
                !cardInfo.wrapped && cardInfo.rooted <= 0 && cardInfo.misted <= 0 && !cardInfo.burned &&
                !isAnimating))
        {
            // From here the cursor holds the tool, and later clicks on obstacle cards reach the
            // third case below.
            s_Cursor.instance.Pick(this);
            result = true;
        }
        else if
        (
                !isAnimating && !isRotating && cardInfo.blocked <= 0 && cardInfo.tied <= 0 && cardInfo.wall <= 0 &&
                cardInfo.locked <= 0 && !isArmored() && !cardInfo.wrapped && cardInfo.rooted <= 0 && cardInfo.misted <= 0 && !cardInfo.burned &&
                cardInfo.kind != TCardKind.Key && cardInfo.kind != TCardKind.Torch && cardInfo.kind != TCardKind.Fire &&
                cardInfo.kind != TCardKind.Water && cardInfo.kind != TCardKind.Scythe && cardInfo.kind != TCardKind.Lamp &&
                s_Cursor.instance.picked == TPickedObject.None && s_Game.instance.undosAnimCount <= 0
        )
        {
            // Second case, an ordinary card with nothing on it, an empty cursor and no undo
            // animation running. A card already waiting in the wild-card row goes onto the deck
            // top and the rest of the row regroups.
            if (status == TCardStatus.WildInDeck)
            {
                StartCoroutine(IClickWildCard());
                s_Game.instance.sWildCards.GroupCardsLeft();
                result = true;
            }
            else
            {
                // Without a deck top card there is nothing to compare against, and the click does
                // nothing.
                s_LevelCard topCard = s_Game.instance.sDeck.GetTopCard();
                if (topCard != null)
                {
                    // A Hummer card matches whatever is on the deck: it raises the combo and
                    // removes itself at once through InstantKill. Match then gets lastCard true
                    // because InstantKill has already taken it out of the level count.
                    if (cardInfo.kind == TCardKind.Hummer)
                    {
                        s_Game.instance.combo++;

                        if (s_Game.instance.combo > s_Player.saveData.maxCombo)
                        {
                            s_Player.saveData.maxCombo = s_Game.instance.combo;
                            s_Awards.CheckForNewAwards();
                        }

                        s_Game.instance.sGui.comboCaption.text = s_Game.instance.combo.ToString();

                        InstantKill();
                        Match(true, false, true);
                        result = true;
                    }
                    else
                    if (s_Game.instance.CompareCards(this, topCard))
                    {
                        // A frozen card that matches does not leave: a copy with its ice hidden
                        // flies to the deck while this card stays in place with the freeze
                        // cleared, so it has to be matched a second time.
                        if (cardInfo.freezed)
                        {
                            // The copy takes this card's parent and name, so it stays in the same
                            // hierarchy and IUndoLevelCard can later find its group with
                            // GetComponentInParent.
                            GameObject crd = Instantiate(gameObject, transform.position, transform.rotation);
                            crd.name = name;
                            crd.transform.parent = transform.parent;

                            s_LevelCard levelCard = crd.GetComponent<s_LevelCard>();
                            levelCard.freezedRend_front.gameObject.SetActive(false);
                            levelCard.freezedRend_back.gameObject.SetActive(false);
                            levelCard.isLightingOn = true;
                            StartCoroutine(levelCard.IMatchLevelCard());
                            // Clear the freeze only after the copy exists, so the copy is made
                            // while the card still shows its ice.
                            cardInfo.freezed = false;

                            s_Player.saveData.data[s_Player.saveData.difficulty].cardsUnfreezed++;
                            s_Awards.CheckForNewAwards();
                            UpdateCard();
                        }
                        else
                        {
                            StartCoroutine(IMatchLevelCard());
                        }
                        result = true;
                        // Called after the match coroutine has started, so the card's new status
                        // is taken into account when deciding which cards can now be clicked.
                        s_Level.instance.RecalculateClickableObjects();
                    }
                    else
                    {
                        // A card that does not match the deck top only shakes; the combo and the
                        // undo history stay as they are.
                        StartCoroutine(IFailAnim());
                    }
                }
            }
        }
        else if
        (
            (cardInfo.blocked > 0 || cardInfo.tied > 0 || cardInfo.wall > 0 || cardInfo.locked > 0
            || cardInfo.wrapped || cardInfo.rooted > 0 || cardInfo.misted > 0 || cardInfo.burned ||
            s_Cursor.instance.picked != TPickedObject.None
            )
        )
        {
            // Third case, a card with an obstacle or a cursor that holds a tool. The asteroid only
            // lands on an available plain, axe or scissors card; any other target leaves the
            // asteroid on the cursor.
            if (s_Cursor.instance.picked == TPickedObject.Asteroid)
            {
                // isAvaliable rejects cards that are animating, covered, armored or that carry any
                // obstacle counter, so the asteroid only hits a free face-up card.
                if (isAvaliable())
                    if (cardInfo.kind == TCardKind.None || cardInfo.kind == TCardKind.Axe || cardInfo.kind == TCardKind.Scissors)
                    {
                        GameObject asteroidObj = Instantiate(s_Prefabs.instance.pEffects.pAsteroid);
                        asteroidObj.name = "asteroid";
                        s_Asteroid asteroid = asteroidObj.GetComponent<s_Asteroid>();
                        asteroid.StartFlying(this);

                        s_Cursor.instance.UnPick();
                        s_Game.instance.sGui.bonuses[3].ResetProgress();
                        result = true;
                    }
            }
            else if (cardInfo.locked > 0 && s_Cursor.instance.picked == TPickedObject.Key && !isAnimating)
            {
                // A key opens only a locked card that is not already animating; UnLock records the
                // undo entry and releases the key itself.
                UnLock();
                s_Cursor.instance.UnPick();
                result = true;
            }
            else if (cardInfo.burned && s_Cursor.instance.picked == TPickedObject.Water)
            {
                // Water only helps a burned card; BlowOut plays the animation and counts the
                // statistic.
                BlowOut();
                s_Cursor.instance.UnPick();
                result = true;
            }
            else
            {
                // Any other mix of card and tool is a miss: the card shakes (unless it is already
                // moving) and the tool drops from the cursor, except during a tutorial, where it
                // stays picked.
                if (!isAnimating)
                {
                    StartCoroutine(IFailAnim());
                }
                if (
                    s_Cursor.instance.picked != TPickedObject.None &&
                    !s_Common.isTutorialNow
                   )
                {
                    s_Cursor.instance.UnPick(true);
                }
            }
        }
        return result;
    }
    #endregion

    #region Blocked
    /// <summary>
    /// Removes destroyed or cleared entries in place. After a removal, i is decreased so the item
    /// that moved into the freed slot is checked next: for [A, null, null, B] the index stays at 1
    /// until both nulls are gone.
    /// </summary>
    public void RemoveNullLinks()
    {
        for (int i = 0; i < blockLinks.Count; i++)
        {
            if (blockLinks[i] == null)
            {
                blockLinks.Remove(blockLinks[i]);
                i--;
            }
        }
    }

    /// <summary>
    /// Prunes first so the list does not collect dead entries as links are added.
    /// </summary>
    public void AddBlockLink(s_LevelCard iBlockLink)
    {
        RemoveNullLinks();
        blockLinks.Add(iBlockLink);
    }

    /// <summary>
    /// Returns the first link that is still active and in the Opened or None state, meaning it
    /// still lies on this card; returns null when no link does.
    /// </summary>
    public s_LevelCard GetBlockLink()
    {
        s_LevelCard result = null;
        RemoveNullLinks();
        for (int i = 0; i < blockLinks.Count; i++)
        {
            // The null check also guards links destroyed after the prune above.
            if (blockLinks[i] != null)
                if (blockLinks[i].gameObject.activeSelf)
                    if (blockLinks[i].status == TCardStatus.Opened || blockLinks[i].status == TCardStatus.None)
                    {
                        result = blockLinks[i];
                        break;
                    }
        }
        return result;
    }

    /// <summary>
    /// A card counts as blocked as long as any of its covering links is still on the table.
    /// </summary>
    public bool isBlocked()
    {
        return GetBlockLink() != null;
    }
    #endregion

    /// <summary>
    /// True only while the armor object is shown and at least one suit flag is still set; FreeArmor
    /// clears those flags one by one.
    /// </summary>
    public bool isArmored()
    {
        if (armorObj != null)
            if ((armorObj.activeSelf) && (cardInfo.armor.spades || cardInfo.armor.clubs || cardInfo.armor.diamonds || cardInfo.armor.hearts))
            {
                return true;
            }
        return false;
    }

    /// <summary>
    /// Checks every condition a card needs before a tool can act on it, including being turned face
    /// up. With excludeLock set, a locked card still counts as available.
    /// </summary>
    public bool isAvaliable(bool excludeLock = false)
    {
        return (!isAnimating && !isBlocked() && !isRotating && cardInfo.blocked <= 0 && cardInfo.tied <= 0 && cardInfo.wall <= 0 &&
                (cardInfo.locked <= 0 || excludeLock) &&
                !isArmored() && !cardInfo.wrapped && cardInfo.rooted <= 0 && cardInfo.misted <= 0 && !cardInfo.burned && isTurnedOver);
    }

    #region Actions
    /// <summary>
    /// Creates the coin and mana pickups under this card, but only if the save data shows this card
    /// was never matched in this level, so replays do not give rewards again. The lists are always
    /// reset, even when nothing is added.
    /// </summary>
    public void CreateResources()
    {
        Transform tr = transform;
        coins = new List<s_Coin>();
        manaBottles = new List<s_Mana>();
        // The key is the level number plus groupIndex and index, the same key that
        // SaveMatchedCardGroupMaxCompleted writes when the card is matched.
        if (!s_Player.ThisCardWasMatched(s_Level.instance.level, groupIndex, index))
        {
            for (int i = 0; i < money; i++)
            {
                GameObject coinObj = Instantiate(s_Prefabs.instance.pCoin, tr.position, Quaternion.Euler(0, 0, 0));
                coinObj.name = "coin";
                coinObj.transform.parent = tr;
                s_Coin coin = coinObj.GetComponent<s_Coin>();
                // Staggered delays: three coins get 0, 0.25 and 0.5 seconds.
                coin.delay = i * 0.25f;
                // One sorting step below the card, so the pickups draw behind it until collected.
                coin.sortGroup.sortingOrder = z - 1;
                coinObj.SetActive(false);
                coins.Add(coin);
            }

            for (int i = 0; i < mana; i++)
            {
                GameObject manaObj = Instantiate(s_Prefabs.instance.pMana, tr.position, Quaternion.Euler(0, 0, tr.rotation.eulerAngles.z));
                manaObj.name = "mana";
                manaObj.transform.parent = tr;
                s_Mana mana = manaObj.GetComponent<s_Mana>();
                // Mana starts after the coins: bottles get 0.5, 0.75, 1.0 seconds and so on.
                mana.delay = 0.5f + i * 0.25f;
                mana.sortGroup.sortingOrder = z - 1;
                manaObj.SetActive(false);
                manaBottles.Add(mana);
            }
            // Shows the back glow now that the rewards exist.
            UpdateBackFx();
        }
    }

    /// <summary>
    /// Tells every pickup to collect itself, then clears the lists so a second call, for example
    /// from another match path, does nothing more.
    /// </summary>
    void CollectResources()
    {
        if (coins != null)
        {
            int cnt = coins.Count;
            for (int i = 0; i < cnt; i++)
            {
                coins[i].Collect();
            }
            coins.Clear();
        }

        if (manaBottles != null)
        {
            int cnt = manaBottles.Count;
            for (int i = 0; i < cnt; i++)
            {
                manaBottles[i].Collect();
            }
            manaBottles.Clear();
        }
    }

    /// <summary>
    /// Shows the glow behind the card when it carries mana or money. In the editor that alone
    /// decides; in play mode the card must also not have been matched before. Mana sets the glow
    /// colour before coins do.
    /// </summary>
    public void UpdateBackFx()
    {
        if (backLightFx != null)
        {
            // In the editor the level singleton may not exist, so the saved-match check is skipped
            // here.
            if (!Application.isPlaying)
            {
                backLightFx.gameObject.SetActive(mana > 0 || money > 0);
            }
            else
            {
                // While playing without a level instance, the glow keeps its current visibility
                // and only its colour below is updated.
                if (s_Level.instance != null)
                {
                    backLightFx.gameObject.SetActive(!s_Player.ThisCardWasMatched(s_Level.instance.level, groupIndex, index) && (mana > 0 || money > 0));
                }
            }
            // Mana wins: a card with both mana and money gets the mana colour.
            if (mana > 0)
            {
                backLightFx.color = backManaLight;
            }
            else if (money > 0)
            {
                backLightFx.color = backCoinsLight;
            }
        }
    }

    /// <summary>
    /// Removes one plank. The current count picks the plank: with blocked 2, plank index 1 explodes
    /// and is hidden, and the count drops to 1. The statistic is counted only when the last plank
    /// goes. Inactive cards are skipped.
    /// </summary>
    public void UnBlock()
    {
        if (gameObject.activeSelf)
        {
            // The count is read before it is decreased, so id - 1 is the top plank still showing.
            int id = cardInfo.blocked;
            if (id > 0)
            {
                // A null plank slot still lowers the count, with no sound or effect.
                if (blockedPlanks[id - 1] != null)
                {
                    s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_plank_destroy);
                    Transform plankTr = blockedPlanks[id - 1].GetComponent<Transform>();
                    Instantiate(s_Prefabs.instance.pEffects.pPlankExplosion, plankTr.position, plankTr.rotation);
                    blockedPlanks[id - 1].SetActive(false);
                }
                cardInfo.blocked--;
                // Counted once, on the step that brings the counter to zero.
                if (cardInfo.blocked <= 0)
                {
                    s_Player.saveData.data[s_Player.saveData.difficulty].cardsUnblocked++;
                    s_Awards.CheckForNewAwards();
                }
            }
        }
    }

    /// <summary>
    /// Removes one rope in the same top-down order as UnBlock, playing the clip named after the
    /// rope index. With tied 3 it plays card_untied_2 and the count drops to 2.
    /// </summary>
    public void UnTied()
    {
        if (gameObject.activeSelf)
        {
            int id = cardInfo.tied;
            if (id > 0)
            {
                if (tiedWithRopes[id - 1] != null)
                {
                    s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_card_unTied);
                    Animation anim = tiedWithRopes[id - 1].GetComponent<Animation>();
                    // The clip name depends on the index, so each rope object must hold a clip
                    // named card_untied_0, card_untied_1 and so on.
                    anim.Play(string.Format("card_untied_{0}", id - 1));
                    // This method never clears the flag; the card stays blocked for clicks until
                    // something else resets it.
                    isAnimating = true;
                }
                cardInfo.tied--;
                if (cardInfo.tied <= 0)
                {
                    s_Player.saveData.data[s_Player.saveData.difficulty].cardsUntied++;
                    s_Awards.CheckForNewAwards();
                }
            }
        }
    }

    /// <summary>
    /// One hit on the wall. Each hit plays an impulse effect and lowers the counter; at zero the
    /// card is removed as a Hummer-style instant match, with no suit progress and no combo check.
    /// </summary>
    public void WallAttack()
    {
        if (gameObject.activeSelf)
            if (cardInfo.wall > 0)
            {
                s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_wall_hit);

                Instantiate(s_Prefabs.instance.pEffects.pHummerImpulse_exp, transform.position, Quaternion.identity);
                cardInfo.wall--;
                // The break effect is chosen by the new counter value: going from 3 to 2 spawns
                // pWallDestroy[2]. The length check skips walls with more stages than effects.
                if ((s_Prefabs.instance.pEffects.pWallDestroy.Length > cardInfo.wall) && (s_Prefabs.instance.pEffects.pWallDestroy[cardInfo.wall] != null))
                {
                    Instantiate(s_Prefabs.instance.pEffects.pWallDestroy[cardInfo.wall], transform.position, Quaternion.identity);
                }
                // Only the final hit removes the card; earlier hits just redraw it with
                // UpdateCard.
                if (cardInfo.wall <= 0)
                {
                    s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_wall_explosion);

                    InstantKill();
                    Match(true, false, false);

                    s_Player.saveData.data[s_Player.saveData.difficulty].wallsDestroyed++;
                    s_Awards.CheckForNewAwards();
                }
                else
                {
                    UpdateCard();
                }
            }
    }

    /// <summary>
    /// Takes the card off the table at once with no flight animation. The order matters: the match
    /// is saved and rewards collected first, then the card leaves its group, is marked DeckOpened
    /// and hidden, and only after that are clickability, wild cards, deck order and the game end
    /// worked out again, so those checks no longer see it.
    /// </summary>
    public void InstantKill()
    {
        s_Player.SaveMatchedCardGroupMaxCompleted(s_Level.instance.level, groupIndex, index);
        CollectResources();
        // Removing it from the groups before RecalculateClickableObjects lets the cards it covered
        // become clickable in the same pass.
        s_Level.instance.RemoveFromGroups(this);
        status = TCardStatus.DeckOpened;
        gameObject.SetActive(false);
        s_Level.instance.RecalculateClickableObjects();
        s_Level.instance.CollectAllOpenedWildCards();
        s_Game.instance.sDeck.SortTopDeck();
        s_Game.instance.CheckForFinishGame();
    }

    /// <summary>
    /// Breaks the armor suit given by iSuit: 0 spades, 1 clubs, 2 diamonds, 3 hearts. Any other
    /// value, or a suit already broken, does nothing. When the last suit breaks, the whole armor
    /// explodes and the shield statistic is counted.
    /// </summary>
    public void FreeArmor(int iSuit)
    {
        bool result = false;
        if (armorObj != null)
            if (armorObj.activeSelf)
            {

                // result stays false unless the chosen suit was still present, so effects and
                // sound play only for a real change.
                switch (iSuit)
                {
                    case 0:
                        if (cardInfo.armor.spades)
                        {
                            result = true;
                            cardInfo.armor.spades = false;
                            armorSuits[0].SetActive(cardInfo.armor.spades);
                        }
                        break;
                    case 1:
                        if (cardInfo.armor.clubs)
                        {
                            result = true;
                            cardInfo.armor.clubs = false;
                            armorSuits[1].SetActive(cardInfo.armor.clubs);
                        }
                        break;
                    case 2:
                        if (cardInfo.armor.diamonds)
                        {
                            result = true;
                            cardInfo.armor.diamonds = false;
                            armorSuits[2].SetActive(cardInfo.armor.diamonds);
                        }
                        break;
                    case 3:
                        if (cardInfo.armor.hearts)
                        {
                            result = true;
                            cardInfo.armor.hearts = false;
                            armorSuits[3].SetActive(cardInfo.armor.hearts);
                        }
                        break;
                }
            }
        // The effects are sorted 500 above the card so they draw over it and its neighbours.
        if (result)
        {
            s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_armor_suiteExp);
            Transform sTr = armorSuits[iSuit].GetComponent<Transform>();
            GameObject armorSuiteExplosion = Instantiate(s_Prefabs.instance.pEffects.pArmorSuitesExplosion[iSuit], sTr.position, sTr.rotation);
            UnityEngine.Rendering.SortingGroup sGroup = armorSuiteExplosion.GetComponent<UnityEngine.Rendering.SortingGroup>();
            sGroup.sortingOrder = sortingGroup.sortingOrder + 500;

            // All four flags clear means the armor is gone; from now on isArmored returns false
            // and isAvaliable can accept the card.
            if (!cardInfo.armor.spades && !cardInfo.armor.clubs && !cardInfo.armor.diamonds && !cardInfo.armor.hearts)
            {
                s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_armor_explosion);
                Transform aTr = armorObj.GetComponent<Transform>();
                GameObject armorExplosion = Instantiate(s_Prefabs.instance.pEffects.pArmorExplosion, aTr.position, aTr.rotation);
                UnityEngine.Rendering.SortingGroup aGroup = armorExplosion.GetComponent<UnityEngine.Rendering.SortingGroup>();
                aGroup.sortingOrder = sortingGroup.sortingOrder + 500;

                s_Player.saveData.data[s_Player.saveData.difficulty].shieldsDestroyed++;
                s_Awards.CheckForNewAwards();
            }
            UpdateCard();
        }

    }

    /// <summary>
    /// Starts the unlock clip of the current lock layer (index locked - 1) and records an undo
    /// entry that pairs this card with the cursor's saved key card, so an undo can give the key
    /// back. Nothing happens when no lock is left or the slot is empty.
    /// </summary>
    public void UnLock()
    {
        int id = cardInfo.locked;
        if (id > 0)
            if (lockedObjs[id - 1] != null)
            {
                Animation anim = lockedObjs[id - 1].GetComponent<Animation>();
                anim.Play(string.Format("card_locked_unlock_{0}", id - 1));
                // The undo entry must be recorded before the key is released from the cursor,
                // while savedCard still refers to it.
                s_Game.instance.sUndo.Add(this, s_Cursor.instance.savedCard);
                s_Cursor.instance.ReleasePickedKey();
                isAnimating = true;
                s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_card_unlock);
            }
    }

    /// <summary>
    /// Puts out a burned card with the water on the cursor: plays the clip, records undo with the
    /// saved water card, releases the water and counts the statistic. isAnimating is set and is not
    /// cleared in this method.
    /// </summary>
    public void BlowOut()
    {
        if (cardInfo.burned)
        {
            s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_fire_blowOut);
            Animation anim = burnedObj.GetComponent<Animation>();
            anim.Play("burned_card_blowout_0");
            // As in UnLock, the undo is recorded before releasing, so savedCard is still the water
            // card.
            s_Game.instance.sUndo.Add(this, s_Cursor.instance.savedCard);
            isAnimating = true;
            s_Cursor.instance.ReleasePickedWater();
            s_Player.saveData.data[s_Player.saveData.difficulty].burnedCardsBlowOuts++;
            s_Awards.CheckForNewAwards();
        }
    }

    /// <summary>
    /// Removes the web only when its renderer is shown and the card is still wrapped, so a second
    /// call does nothing. The burst is sorted 500 above the card.
    /// </summary>
    public void UnwrapWeb()
    {
        if (webRend.gameObject.activeSelf)
            if (cardInfo.wrapped)
            {
                Transform tr = transform;
                GameObject webExplosion = Instantiate(s_Prefabs.instance.pEffects.pUnwarapWeb, tr.position, tr.rotation);
                UnityEngine.Rendering.SortingGroup sGroup = webExplosion.GetComponent<UnityEngine.Rendering.SortingGroup>();
                sGroup.sortingOrder = sortingGroup.sortingOrder + 500;
                cardInfo.wrapped = false;
                UpdateCard();
            }
    }

    /// <summary>
    /// Each call removes one root layer; only the call that reaches zero starts the uproot
    /// coroutine, and only if the root overlay is still visible.
    /// </summary>
    public void UnrootCard()
    {
        if (cardInfo.rooted > 0)
        {
            s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_rootsHit);
            cardInfo.rooted--;
            // With rooted 2, the first call only lowers it to 1 and plays the hit sound; the
            // second starts IUnRoot.
            if (cardInfo.rooted <= 0)
                if (rootedRend != null)
        if (rootedRend.gameObject.activeSelf)
                    StartCoroutine(IUnRoot());
        }
    }

    /// <summary>
    /// Each call thins the mist by one; when it reaches zero and an overlay is visible, the
    /// fade-out coroutine runs.
    /// </summary>
    public void UnmistCard()
    {
        if (cardInfo.misted > 0)
        {
            cardInfo.misted--;
            if (cardInfo.misted <= 0)
                if ((mistRend_front != null) && (mistRend_back != null))
                    if (mistRend_front.gameObject.activeSelf || mistRend_back.gameObject.activeSelf)
                    {
                        // Stops any mist coroutine still running, so two of them never drive the
                        // same renderers at once.
                        if (mistAnimCoroutine != null)
                            StopCoroutine(mistAnimCoroutine);
                        mistAnimCoroutine = StartCoroutine(IUnMist());
                    }
        }
    }

    /// <summary>
    /// Must run before IStartAnimation or IStartDeckAnim, which fly the card to these saved
    /// positions; without it they land at the zero vector.
    /// </summary>
    public void SaveStartPos()
    {
        startPos = transform.position;
        startLocalPos = transform.localPosition;
    }

    /// <summary>
    /// Must run before any wild-card hover, because OnOverWild and Update place cardTr relative to
    /// this saved rest position.
    /// </summary>
    public void SaveCardTrStartPosLocal()
    {
        cardTr_startPosLocal = cardTr.localPosition;
    }

    /// <summary>
    /// Shared bookkeeping for every kind of match. lastCard tells whether the card has already left
    /// the level count: with lastCard false, a count of 1 means this is the last card; with true,
    /// the end is reached at 0. A frozen card never triggers the end, because it stays on the
    /// table.
    /// </summary>
    public void Match(bool lastCard, bool doProgressSuit, bool checkCombo)
    {
        // Special cards act on the whole level: an axe removes planks, a hammer hits walls,
        // scissors cut ropes.
        if (cardInfo.kind == TCardKind.Axe)
        {
            s_Level.instance.UnBlockCards();
        }
        else if (cardInfo.kind == TCardKind.Hummer)
        {
            s_Level.instance.AttackWallCards(this);
        }
        else if (cardInfo.kind == TCardKind.Scissors)
        {
            s_Level.instance.UnTiedCards();
        }

        // Example: IMatchLevelCard calls this before removing the card, so with one card left, 1
        // <= 1 with lastCard false starts the end sequence and input stops.
        if (((s_Level.instance.GetLevelCardsLeft() <= 1 && !lastCard) || (s_Level.instance.GetLevelCardsLeft() <= 0 && lastCard)) &&
            !cardInfo.freezed)
        {
            s_Game.instance.updateInput = false;
            s_Game.instance.CheckForCombo(TEventName.onDeckStartOpening);
        }
        else if (checkCombo)
        {
            s_Game.instance.CheckForCombo(TEventName.onLevelCardStartMatching);
        }

        s_Game.instance.cardsMatched++;
        // Disabled so the leaving card cannot be clicked again during its flight.
        collide.enabled = false;

        // Only plain cards, and only when the caller asks for it, add to the suit progress; a
        // Hummer or a wall break does not.
        if (cardInfo.kind == TCardKind.None && doProgressSuit)
            s_Game.instance.ProgressSuit(cardInfo.suit);
    }

    //==============================================================================
    public IEnumerator IMatchLevelCard()
    {
        // Resets the move timer for the player's turn, then does the match bookkeeping before the
        // card moves, so the combo, save data and end check happen at click time and not after the
        // flight.
        s_Player.time = s_Const.moveTime;
        s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_card_match);

        // A frozen card (here the copy made in OnClick) does not write the saved-match record,
        // since the card on the table is still there.
        if (!cardInfo.freezed)
        {
            s_Player.SaveMatchedCardGroupMaxCompleted(s_Level.instance.level, groupIndex, index);
        }

        // The undo entry is taken before the card changes parent, status or z, so it records where
        // the card sat on the table.
        s_Game.instance.sUndo.Add(this);

        CollectResources();

        s_Game.instance.combo++;

        if (s_Game.instance.combo > s_Player.saveData.maxCombo)
        {
            s_Player.saveData.maxCombo = s_Game.instance.combo;
            s_Awards.CheckForNewAwards();
        }

        s_Game.instance.sGui.comboCaption.text = s_Game.instance.combo.ToString();

        // Called while the card still counts as on the level, hence lastCard false.
        Match(false, true, true);

        isAnimating = true;

        // Read before AddToTop, so topCard is the card that was on top before this one.
        s_LevelCard topCard = s_Game.instance.sDeck.GetTopCard();
        if (topCard != null)
        {
            // Drawn 500 above the old top card during the flight so it passes over the deck; after
            // landing it drops to one above that card.
            UpdateZ(topCard.z + 500);
        }

        Shadow = false;

        // Status, group removal, deck add and reparenting happen before the flight starts, so
        // other checks running during the animation already treat the card as part of the deck.
        status = TCardStatus.DeckOpened;
        s_Level.instance.RemoveFromGroups(this);
        s_Game.instance.sDeck.AddToTop(this);
        transform.parent = s_Game.instance.sDeck.deckTr;
        backObj.SetActive(false);

        Transform tr = transform;

        Vector3 vA = tr.position;
        Vector3 vC = s_Game.instance.sDeck.topCardPlace.position;

        // Random control point 2.5 to 3.5 units above the start and up to 1 unit to either side,
        // so each card flies along a slightly different arc.
        float rndX = Random.Range(-1f, 1f);
        float rndY = Random.Range(2.5f, 3.5f);

        Vector3 vB = vA + new Vector3(rndX, rndY, 0);

        Vector3 sA = tr.localScale;
        Vector3 sB = new Vector3(0.5f, 0.5f, 1);

        // A frozen card first plays the ice burst, drawn one step above it, and waits a quarter
        // second before flying.
        if (cardInfo.freezed)
        {
            s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_freezedCard_destroy);

            GameObject freezedFxObj = Instantiate(s_Prefabs.instance.pEffects.pFreezedExplosion, transform.position, transform.rotation);
            UnityEngine.Rendering.SortingGroup tGroup = freezedFxObj.GetComponent<UnityEngine.Rendering.SortingGroup>();
            tGroup.sortingOrder = z + 1;

            yield return new WaitForSeconds(0.25f);
        }

        float t = 0;

        // Each frame t grows by a small linear step and then moves a fixed share of the way to 1.
        // With speed 10 and a 0.02 s frame: 0 goes to 0.02, then to 0.216. The linear step makes
        // sure t reaches 1 and the loop ends, which easing alone would not do.
        while (t < 1)
        {
            // Read each frame so the card follows the landing spot if it moves during the flight.
            vC = s_Game.instance.sDeck.topCardPlace.position;
            t += Time.deltaTime * s_Const.matchLevelCardSpeed * 0.1f;
            t = Mathf.Lerp(t, 1, Time.deltaTime * s_Const.matchLevelCardSpeed);
            if (t > 1)
                t = 1;

            // Adds one full turn over the flight; at t = 1 the extra rotation is 360 degrees, so
            // the card ends with its start angle.
            tr.position = F.AS_BezierCurve(vA, vB, vC, t);
            float rZ = t * 360;
            tr.rotation = Quaternion.Euler(tr.rotation.x, tr.rotation.y, tr.rotation.z + rZ);

            // cos(1.57 - 3.14t) is about 0 at both ends and 1 at t = 0.5, so the card swells by
            // matchLevelCardScale in mid-flight while it shrinks towards half size.
            float s = Mathf.Cos(1.57f - t * 3.14f) * s_Const.matchLevelCardScale;
            tr.localScale = Vector3.Lerp(sA, sB, t) + new Vector3(s, s, 0);

            yield return new WaitForEndOfFrame();
        }

        // The final depth sits one above the previous top card, so SortTopDeck sees a proper
        // stack.
        if (topCard != null)
            UpdateZ(topCard.z + 1);

        // The end checks run only after landing, so a finish screen cannot appear while the card
        // is still in the air.
        s_Level.instance.CollectAllOpenedWildCards();
        isAnimating = false;
        s_Game.instance.sDeck.SortTopDeck();
        Shadow = false;

        s_Game.instance.CheckForFinishGame();
        s_Tutorial.CheckForTutorialAction(TTutorialAction.WaitForMatchCard);
        s_Player.saveData.data[s_Player.saveData.difficulty].cardsCollected++;
        s_Awards.CheckForNewAwards();
    }

    public IEnumerator IMatchWildCard()
    {
        // Moves a matched level card into the wild-card row instead of onto the deck.
        // isWildAnimationNow stays set for the whole motion.
        s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_card_matchWild);

        s_Game.instance.sWildCards.isWildAnimationNow = true;
        s_Player.SaveMatchedCardGroupMaxCompleted(s_Level.instance.level, groupIndex, index);
        // The combo is not raised here; the caption is only refreshed.
        s_Game.instance.sGui.comboCaption.text = s_Game.instance.combo.ToString();

        // Called before the card leaves its group, so a count of 1 means this is the last level
        // card and the end sequence starts.
        if (s_Level.instance.GetLevelCardsLeft() <= 1)
        {
            s_Game.instance.updateInput = false;
            s_Game.instance.CheckForCombo(TEventName.onDeckStartOpening);
        }

        CollectResources();

        s_Game.instance.cardsMatched++;

        isAnimating = true;

        Shadow = false;

        collide.enabled = false;

        Transform tr = transform;

        Vector3 qA = tr.eulerAngles;
        // The landing rotation and position are read before AddToDeck adds this card, and the
        // final index is read only after the flight.
        Vector3 qB = s_Game.instance.sWildCards.GetLastRotation();

        Vector3 vA = tr.position;
        Vector3 vC = s_Game.instance.sWildCards.GetLastPosition();

        // Status and row membership change before the flight, so other code treats the card as a
        // wild card at once.
        status = TCardStatus.WildInDeck;

        s_Level.instance.RemoveFromGroups(this);
        s_Game.instance.sWildCards.AddToDeck(this);

        transform.parent = s_Game.instance.sWildCards.transform;
        backObj.SetActive(false);

        float rndX = Random.Range(-1f, 1f);
        float rndY = Random.Range(2.5f, 3.5f);

        Vector3 vB = vA + new Vector3(rndX, rndY, 0);

        Vector3 sA = tr.localScale;
        Vector3 sB = new Vector3(0.5f, 0.5f, 1);

        float t = 0;

        #region Rotate card in wild round
        float newRot = qA.z;
        // Curve 0 drives the straightening and curve 1 a scale pulse of up to 0.1; at 1.5 per
        // second this phase takes about 0.67 seconds.
        AnimationCurve rotCurve = s_Common.instance.curves[0];
        AnimationCurve scaleCurve = s_Common.instance.curves[1];

        while (t < 1)
        {
            t += Time.deltaTime * 1.5f;
            if (t > 1) t = 1;

            float k = rotCurve.Evaluate(t);
            float s = scaleCurve.Evaluate(t) * 0.1f;

            // LerpAngle takes the short way round: from 350 degrees the card turns 10 degrees to
            // 0, not 350 the other way.
            newRot = Mathf.LerpAngle(qA.z, 0, k);

            tr.eulerAngles = new Vector3(0, 0, newRot);
            tr.localScale = sA + new Vector3(s, s, 0f);

            yield return new WaitForEndOfFrame();
        }
        #endregion

        // The flight starts from the straightened angle, not from the one saved before phase one.
        qA = tr.eulerAngles;
        // A fixed high depth keeps the flying card above the table cards.
        UpdateZ(500);

        t = 0;

        // Same easing and arc as IMatchLevelCard, but the card rotates towards the row slot's
        // angle and lands at half scale.
        while (t < 1)
        {
            t += Time.deltaTime * s_Const.matchLevelCardSpeed * 0.1f;
            t = Mathf.Lerp(t, 1, Time.deltaTime * s_Const.matchLevelCardSpeed);
            if (t > 1)
                t = 1;

            tr.position = F.AS_BezierCurve(vA, vB, vC, t);
            float rZ = t * 360;
            // The angle is first blended towards the slot rotation, and then the flight spin is
            // added on top of it.
            tr.eulerAngles = Vector3.Lerp(qA, qB, t);
            tr.rotation = Quaternion.Euler(tr.rotation.eulerAngles.x, tr.rotation.eulerAngles.y, tr.rotation.eulerAngles.z + rZ);

            float s = Mathf.Cos(1.57f - t * 3.14f) * s_Const.matchLevelCardScale;
            tr.localScale = Vector3.Lerp(sA, sB, t) + new Vector3(s, s, 0);

            yield return new WaitForEndOfFrame();
        }

        isAnimating = false;
        // Only after landing does the card take its row index and become clickable, so it cannot
        // be played while in flight.
        UpdateWildIndex(s_Game.instance.sWildCards.GetLastIndex());
        Clickable = true;

        s_Game.instance.sWildCards.isWildAnimationNow = false;

        Shadow = false;

        s_Game.instance.CheckForFinishGame();

        s_Tutorial.CheckForTutorialAction(TTutorialAction.WaitForWildCardMatched);
    }

    public IEnumerator IMatchFromAsteroid()
    {
        // Handles a card hit by an asteroid. A frozen card only loses its ice and stays; any other
        // card is removed like InstantKill. In both cases the undo history drops one entry of this
        // card's kind and Match runs with suit progress on and combo check off.
        isAnimating = true;
        // The ice burst is drawn one step above the card.
        if (cardInfo.freezed)
        {
            cardInfo.freezed = false;

            s_Player.saveData.data[s_Player.saveData.difficulty].cardsUnfreezed++;
            s_Awards.CheckForNewAwards();
            UpdateCard();

            s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_freezedCard_destroy);

            GameObject freezedFxObj = Instantiate(s_Prefabs.instance.pEffects.pFreezedExplosion, transform.position, transform.rotation);
            UnityEngine.Rendering.SortingGroup tGroup = freezedFxObj.GetComponent<UnityEngine.Rendering.SortingGroup>();
            tGroup.sortingOrder = z + 1;
        }
        else
        {
            // Same removal order as InstantKill, but the clickability, wild-card and end checks
            // wait until after the short pause below.
            s_Player.SaveMatchedCardGroupMaxCompleted(s_Level.instance.level, groupIndex, index);
            CollectResources();
            gameObject.SetActive(false);
            s_Level.instance.RemoveFromGroups(this);
            status = TCardStatus.DeckOpened;
        }

        // DecreaseByKind is keyed on the card's kind, so it is called with the kind read here.
        s_Game.instance.sUndo.DecreaseByKind(cardInfo.kind);
        Match(true, true, false);

        float t = 0;
        // About a third of a second pause (3 per second) so the hit effect plays before the table
        // is worked out again.
        while (t < 1)
        {
            t += Time.deltaTime * 3;
            if (t > 1) t = 1;
            yield return new WaitForEndOfFrame();
        }
        s_Level.instance.RecalculateClickableObjects();
        s_Level.instance.CollectAllOpenedWildCards();
        isAnimating = false;
        s_Game.instance.sDeck.SortTopDeck();
        s_Game.instance.CheckForFinishGame();
    }

    public IEnumerator IMatchFromLightning()
    {
        // Same outcome as IMatchFromAsteroid, but first the card shakes for about 0.4 seconds (2.5
        // per second) with random tilts of up to 4 degrees around its start angle.
        isAnimating = true;
        Transform tr = transform;
        Vector3 startRot = tr.eulerAngles;

        float t = 0;
        while (t < 1)
        {
            t += Time.deltaTime * 2.5f;
            if (t > 1)
                t = 1;

            // A fresh random angle each frame, always relative to startRot, so the shake never
            // drifts.
            float rnd = Random.Range(-4f, 4f);
            tr.eulerAngles = startRot + new Vector3(0, 0, rnd);

            yield return new WaitForEndOfFrame();
        }

        // From here it follows the asteroid path: thaw a frozen card, or remove any other card,
        // then Match and a one-third-second pause.
        if (cardInfo.freezed)
        {
            cardInfo.freezed = false;

            s_Player.saveData.data[s_Player.saveData.difficulty].cardsUnfreezed++;
            s_Awards.CheckForNewAwards();
            UpdateCard();

            s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_freezedCard_destroy);

            GameObject freezedFxObj = Instantiate(s_Prefabs.instance.pEffects.pFreezedExplosion, transform.position, transform.rotation);
            UnityEngine.Rendering.SortingGroup tGroup = freezedFxObj.GetComponent<UnityEngine.Rendering.SortingGroup>();
            tGroup.sortingOrder = z + 1;
        }
        else
        {
            s_Player.SaveMatchedCardGroupMaxCompleted(s_Level.instance.level, groupIndex, index);
            CollectResources();
            gameObject.SetActive(false);
            s_Level.instance.RemoveFromGroups(this);
            status = TCardStatus.DeckOpened;
        }

        s_Game.instance.sUndo.DecreaseByKind(cardInfo.kind);
        Match(true, true, false);
        t = 0;
        while (t < 1)
        {
            t += Time.deltaTime * 3;
            if (t > 1) t = 1;
            yield return new WaitForEndOfFrame();
        }
        s_Level.instance.RecalculateClickableObjects();
        s_Level.instance.CollectAllOpenedWildCards();
        isAnimating = false;
        s_Game.instance.sDeck.SortTopDeck();
        s_Game.instance.CheckForFinishGame();
    }

    //==============================================================================
    public void OpenFromDeckInstant()
    {
        // Puts the card on the open deck pile at once, face up and unrotated, with no animation,
        // and clears the deck's open-animation flag so a normal open can start at once.
        s_Game.instance.sDeck.ReplaceFromDeckToTop(this);
        Transform tr = transform;
        tr.localRotation = Quaternion.Euler(0, 0, 0);
        tr.position = s_Game.instance.sDeck.topCardPlace.position;
        status = TCardStatus.DeckOpened;
        Shadow = false;
        backObj.SetActive(false);
        frontObj.SetActive(true);
        frontFxObj.SetActive(true);
        s_Game.instance.sDeck.isOpenFromDeckAnimationNow = false;
        s_Game.instance.sDeck.SortTopDeck();
    }

    public IEnumerator IOpenFromDeck()
    {
        // Only one deck flip at a time: if another open is still playing, the coroutine ends right
        // away and does nothing, and nothing is recorded.
        if (!s_Game.instance.sDeck.isOpenFromDeckAnimationNow)
        {
            s_Player.time = s_Const.moveTime;
            s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_card_pickDeck);
            s_Game.instance.sUndo.Add(this);
            // Turning a deck card ends the combo: the combo event fires first with the old value,
            // then the counter goes back to zero.
            s_Game.instance.CheckForCombo(TEventName.onDeckStartOpening);
            s_Game.instance.combo = 0;
            s_Game.instance.sGui.comboCaption.text = s_Game.instance.combo.ToString();
            s_Level.instance.CheckForSkipedMove();

            isAnimating = true;

            // Read before ReplaceFromDeckToTop, so the card is drawn one step above the previous
            // top card.
            s_LevelCard topCard = s_Game.instance.sDeck.GetTopCard();
            if (topCard != null)
            {
                UpdateZ(topCard.z + 1);
            }

            // When at most one card is left in the draw pile, the finish button fades in.
            if (s_Game.instance.sDeck.GetCardsLeft() <= 1)
            {
                s_Game.instance.sGui.ButtonFade(s_Game.instance.sGui.finishButton, true, 1.5f);
            }

            // The deck bookkeeping changes before the animation, so the cards-left caption already
            // shows the new count.
            s_Game.instance.sDeck.ReplaceFromDeckToTop(this);
            s_Game.instance.sDeck.isOpenFromDeckAnimationNow = true;
            s_Game.instance.sGui.cardsLeftCaption.text = s_Game.instance.sDeck.GetCardsLeft().ToString();

            Shadow = true;
            backObj.SetActive(true);
            // The back is shown with sortingOrder 100 during the first half of the flip.
            backRend.sortingOrder = 100;

            Transform tr = transform;

            // The card turns from 180 degrees about Y (back facing) to 0 (front facing).
            Quaternion qA = Quaternion.Euler(0, 180, 0);
            Quaternion qB = Quaternion.Euler(0, 0, 0);

            Vector3 vA = tr.position;
            Vector3 vB = s_Game.instance.sDeck.topCardPlace.position;

            Vector3 sA = tr.localScale;
            // The card grows by 0.1 up to the midpoint and shrinks back to its first scale in the
            // second half.
            Vector3 sM = tr.localScale + new Vector3(0.1f, 0.1f, 0);

            float offsetY = 0;
            float t = 0;
            // Phase one uses easing alone and is capped at 0.5; easing towards 1 always passes
            // 0.5, so the loop ends.
            while (t < 0.5f)
            {
                t = Mathf.Lerp(t, 1, Time.deltaTime * s_Const.openFromDeckSpeed);
                if (t > 0.5f) t = 0.5f;

                vB = s_Game.instance.sDeck.topCardPlace.position;
                // A vertical hop that peaks at t = 0.5 with height openFromDeckOffset.
                offsetY = Mathf.Cos(1.57f - t * 3.14f) * s_Const.openFromDeckOffset;
                cardTr.localRotation = Quaternion.Lerp(qA, qB, t);
                tr.position = Vector3.Lerp(vA, vB, t) + new Vector3(0, offsetY, 0);
                tr.localScale = Vector3.Lerp(sA, sM, t * 2);
                yield return new WaitForEndOfFrame();
            }
            // Snaps to the exact phase values in case the last frame stopped short.
            cardTr.localRotation = qB;
            tr.position = vB + new Vector3(0, offsetY, 0);
            tr.localScale = sM;

            // The back is swapped for the front here, at the midpoint, where the rotation is
            // halfway between 180 and 0 degrees and the card is seen edge-on, so the swap cannot
            // be seen.
            status = TCardStatus.DeckOpened;
            Shadow = false;
            backObj.SetActive(false);
            frontObj.SetActive(true);
            frontFxObj.SetActive(true);

            // Phase two adds a small linear step (0.05 times the speed) so t is sure to reach 1.
            while (t < 1)
            {
                vB = s_Game.instance.sDeck.topCardPlace.position;
                // The linear step keeps the loop from stalling near 1, since easing alone only
                // gets closer to 1 without reaching it.
                t += Time.deltaTime * s_Const.openFromDeckSpeed * 0.05f;
                t = Mathf.Lerp(t, 1, Time.deltaTime * s_Const.openFromDeckSpeed);
                if (t > 1) t = 1;

                offsetY = Mathf.Cos(1.57f - t * 3.14f) * s_Const.openFromDeckOffset;
                cardTr.localRotation = Quaternion.Lerp(qA, qB, t);
                tr.position = Vector3.Lerp(vA, vB, t) + new Vector3(0, offsetY, 0);
                // Vector3.Lerp clamps its factor, so (t - 0.5) * 2 goes from 0 at the midpoint to
                // 1 at the end and the scale shrinks from sM back to sA.
                tr.localScale = Vector3.Lerp(sM, sA, (t - 0.5f) * 2);
                yield return new WaitForEndOfFrame();
            }
            cardTr.localRotation = qB;
            tr.position = vB + new Vector3(0, offsetY, 0);
            tr.localScale = sA;

            isAnimating = false;
            s_Game.instance.sDeck.isOpenFromDeckAnimationNow = false;
            s_Game.instance.sDeck.SortTopDeck();

            s_Tutorial.CheckForTutorialAction(TTutorialAction.WaitForTurnDeckCard);
            // Counted only after a completed open; IUndoDeckCard lowers it again.
            s_Game.instance.deckUsing++;
        }
    }

    public IEnumerator IUndoDeckCard(TUndoMove iUndo)
    {
        // Reverses IOpenFromDeck: the card flips from face up back to face down and flies to the
        // position stored in the undo entry. undosAnimCount holds off new clicks in OnClick until
        // it finishes.
        s_Player.time = s_Const.moveTime;
        s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_card_undokDeck);

        // Raised at the start and lowered at the end, so OnClick stays closed for the whole undo.
        s_Game.instance.undosAnimCount++;
        isAnimating = true;
        collide.enabled = false;
        // Set so IOpenFromDeck will not start a new flip during the undo.
        s_Game.instance.sDeck.isOpenFromDeckAnimationNow = true;

        backObj.SetActive(false);

        Transform tr = transform;

        Quaternion qA = Quaternion.Euler(0, 0, 0);
        Quaternion qB = Quaternion.Euler(0, 180, 0);

        Vector3 vA = tr.position;
        Vector3 vB = iUndo.position;

        Vector3 sA = tr.localScale;
        Vector3 sM = tr.localScale + new Vector3(0.1f, 0.1f, 0);

        float offsetY = 0;
        float t = 0;
        // Unlike the open, phase one has no cap at 0.5, so t may end slightly past the midpoint;
        // phase two simply continues from that value.
        while (t < 0.5f)
        {
            // Easing alone: t moves a fixed share of the way to 1 each frame, so it passes 0.5
            // within a few frames.
            t = Mathf.Lerp(t, 1, Time.deltaTime * s_Const.openFromDeckSpeed);
            offsetY = Mathf.Cos(1.57f - t * 3.14f) * s_Const.openFromDeckOffset;
            cardTr.localRotation = Quaternion.Lerp(qA, qB, t);
            tr.position = Vector3.Lerp(vA, vB, t) + new Vector3(0, offsetY, 0);
            tr.localScale = Vector3.Lerp(sA, sM, t * 2);
            yield return new WaitForEndOfFrame();
        }

        // The card returns to the closed pile at the edge-on moment of the flip.
        status = TCardStatus.DeckClosed;
        // Whatever card GetTopCard returns once this card's status has changed is marked
        // DeckOpened, so the card below becomes the visible top card again.
        s_LevelCard prevTopCard = s_Game.instance.sDeck.GetTopCard();
        if (prevTopCard != null)
        {
            prevTopCard.status = TCardStatus.DeckOpened;
        }
        backObj.SetActive(true);
        backRend.sortingOrder = 100;
 
        frontObj.SetActive(false);
        frontFxObj.SetActive(false);

        // The depth stored in the undo entry puts the card back at its old place in the pile.
        UpdateZ(iUndo.z);
        // Only cards with z up to 8 cast a shadow in the closed pile.
        Shadow = z <= 8;

        // Phase two is the same as in IOpenFromDeck, so t reaches 1.
        while (t < 1)
        {
            t += Time.deltaTime * s_Const.openFromDeckSpeed * 0.05f;
            t = Mathf.Lerp(t, 1, Time.deltaTime * s_Const.openFromDeckSpeed);
            if (t > 1) t = 1;

            offsetY = Mathf.Cos(1.57f - t * 3.14f) * s_Const.openFromDeckOffset;
            cardTr.localRotation = Quaternion.Lerp(qA, qB, t);
            tr.position = Vector3.Lerp(vA, vB, t) + new Vector3(0, offsetY, 0);
            // Clamped Lerp: the scale stays at sM until t passes 0.5, then shrinks to sA.
            tr.localScale = Vector3.Lerp(sM, sA, (t - 0.5f) * 2);
            yield return new WaitForEndOfFrame();
        }

        isAnimating = false;
        s_Game.instance.undosAnimCount--;
        s_Game.instance.sDeck.isOpenFromDeckAnimationNow = false;
        s_Game.instance.sDeck.SortTopDeck();
        // Both the open pile and the closed pile are reordered, since a card moved from one to the
        // other.
        s_Game.instance.sDeck.SortDeckCards();
        // Cancels the count added when this card was opened.
        s_Game.instance.deckUsing--;
    }

    //==============================================================================
    public IEnumerator IUndoLevelCard(TUndoMove iUndo)
    {
        // Flies a matched card from the deck back to its table position, rotation and scale from
        // the undo entry, and undoes the match count. A frozen card's ice fades back in during the
        // flight.
        s_Player.time = s_Const.moveTime;
        s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_card_undoMatch);

        s_Game.instance.undosAnimCount++;
        // Lowered at once, so an end check started in the meantime sees the card as back on the
        // table.
        s_Game.instance.cardsMatched--;

        isAnimating = true;

        collide.enabled = false;

        Shadow = true;

        backObj.SetActive(false);

        // Drawn 500 above the deck top for the flight, then set to its stored depth on landing.
        s_LevelCard topCard = s_Game.instance.sDeck.GetTopCard();
        if (topCard != null)
        {
            UpdateZ(topCard.z + 500);
        }

        Transform tr = transform;

        Quaternion qA = Quaternion.Euler(0, 0, 0);
        // The target rotation comes from the undo entry; the same 360 degree spin as the match
        // flight is added on top of it.
        Quaternion qB = iUndo.rotation;

        Vector3 vA = tr.position;
        Vector3 vC = iUndo.position;

        float rndX = Random.Range(-1f, 1f);
        float rndY = Random.Range(2.5f, 3.5f);

        Vector3 vB = vA + new Vector3(rndX, rndY, 0);

        Vector3 sA = tr.localScale;
        Vector3 sB = iUndo.scale;

        Color fCol = new Color(1, 1, 1, 1);
        Color bCol = new Color(1, 1, 1, 1);
        // The ice overlays are turned on with their current colours, and their alpha rises from 0
        // to the stored value with t.
        if (cardInfo.freezed)
        {
            freezedRend_front.gameObject.SetActive(true);
            freezedRend_back.gameObject.SetActive(true);

            fCol = freezedRend_front.color;
            bCol = freezedRend_back.color;
        }

        // Shows the reward glow again if the card still carries mana or money and has no saved
        // match.
        UpdateBackFx();

        float t = 0;

        while (t < 1)
        {
            t += Time.deltaTime * s_Const.matchLevelCardSpeed * 0.1f;
            t = Mathf.Lerp(t, 1, Time.deltaTime * s_Const.matchLevelCardSpeed);
            if (t > 1)
                t = 1;

            tr.position = F.AS_BezierCurve(vA, vB, vC, t);
            float rZ = t * 360;
            tr.rotation = Quaternion.Lerp(qA, qB, t);
            tr.rotation = Quaternion.Euler(tr.rotation.eulerAngles.x, tr.rotation.eulerAngles.y, tr.rotation.eulerAngles.z + rZ);

            float s = Mathf.Cos(1.57f - t * 3.14f) * s_Const.matchLevelCardScale;
            tr.localScale = Vector3.Lerp(sA, sB, t) + new Vector3(s, s, 0);

            // With a stored alpha of 0.8 and t = 0.5, the ice is drawn at alpha 0.4.
            if (cardInfo.freezed)
            {
                freezedRend_front.color = new Color(fCol.r, fCol.g, fCol.b, fCol.a * t);
                freezedRend_back.color = new Color(bCol.r, bCol.g, bCol.b, bCol.a * t);
            }

            yield return new WaitForEndOfFrame();
        }

        isAnimating = false;

        // The depth is set back to the stored value only after landing, so the card is not hidden
        // under others during the flight.
        UpdateZ(iUndo.z);
        // A frozen card coming back is the copy made when a frozen card was matched. The card that
        // stayed in the group gets its freeze back, and this copy leaves the groups and is
        // destroyed.
        if (cardInfo.freezed)
        {
            // Found through the parent s_Group, which is why the copy was given the original
            // card's parent.
            s_Group group = tr.GetComponentInParent<s_Group>();
            int nIndexInGroup = group.GetIndexFromIndexInGroup(indexInGroup);
            s_LevelCard topLevelCard = group.cards[nIndexInGroup];

            topLevelCard.cardInfo.freezed = true;
            topLevelCard.UpdateCard();
            s_Level.instance.RemoveFromGroups(this);
            tr.localScale = new Vector3(2, 1, 1);
            Destroy(gameObject);
        }
        s_Game.instance.undosAnimCount--;
    }

    public IEnumerator IUndoWildCard(TUndoMove iUndo, Vector3 lastPos, Vector3 lastRot)
    {
        // Sends a wild card from the deck back to the row. The caller gives the slot position and
        // rotation; the scale comes from the undo entry.
        s_Player.time = s_Const.moveTime;
        s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_card_undoWild);

        s_Game.instance.undosAnimCount++;
        s_Game.instance.sWildCards.isWildAnimationNow = true;
        // Lowers the jokerUsed statistic that IClickWildCard raised for a card with number 15.
        if (cardInfo.number == 15)
        {
            s_Player.saveData.data[s_Player.saveData.difficulty].jokerUsed--;
        }
        isAnimating = true;
        collide.enabled = false;
        Shadow = false;
        backObj.SetActive(false);
        Transform tr = transform;

        // The card starts from zero rotation and lands at lastRot, with one extra turn added along
        // the way.
        Vector3 qA = new Vector3(0, 0, 0);
        Vector3 qB = lastRot;

        Vector3 vA = tr.position;
        Vector3 vC = lastPos;

        float rndX = Random.Range(-1f, 1f);
        float rndY = Random.Range(2.5f, 3.5f);

        Vector3 vB = vA + new Vector3(rndX, rndY, 0);

        Vector3 sA = tr.localScale;
        Vector3 sB = iUndo.scale;

        float t = 0;

        while (t < 1)
        {
            t += Time.deltaTime * s_Const.matchLevelCardSpeed * 0.1f;
            t = Mathf.Lerp(t, 1, Time.deltaTime * s_Const.matchLevelCardSpeed);
            if (t > 1)
                t = 1;

            tr.position = F.AS_BezierCurve(vA, vB, vC, t);
            float rZ = t * 360;
            // Euler angles are blended as a plain vector and then the flight spin is added on top.
            tr.eulerAngles = Vector3.Lerp(qA, qB, t);
            tr.rotation = Quaternion.Euler(tr.rotation.eulerAngles.x, tr.rotation.eulerAngles.y, tr.rotation.eulerAngles.z + rZ);

            float s = Mathf.Cos(1.57f - t * 3.14f) * s_Const.matchLevelCardScale;
            tr.localScale = Vector3.Lerp(sA, sB, t) + new Vector3(s, s, 0);

            yield return new WaitForEndOfFrame();
        }

        isAnimating = false;

        // Only after landing does the card take its row index and become clickable again.
        UpdateWildIndex(s_Game.instance.sWildCards.GetLastIndex());
        Clickable = true;

        s_Game.instance.sWildCards.isWildAnimationNow = false;
        s_Game.instance.undosAnimCount--;
    }

    //==============================================================================
    public IEnumerator IStartAnimation(float iDelay, Vector3 startFrom)
    {
        // Flies the card in from around startFrom to its saved world position when the level
        // starts. startAnimCardsCount counts cards still in flight, and s_Game lowers it at the
        // end.
        s_Level.instance.startAnimCardsCount++;

        isAnimating = true;
        Transform tr = transform;

        // With whole-number bounds Random.Range returns an int from -7 to 6; the same offset moves
        // both the start and the control point sideways.
        float rndX = Random.Range(-7, 7);
        float rndY = Random.Range(-1.5f, -5f);
        Vector3 vA = startFrom + new Vector3(rndX, 0, 0);
        Vector3 vC = startPos;
        // The control point sits between start and end, shifted by the same random amount, which
        // bends the arc.
        Vector3 vB = (vA + vC) / 2 + new Vector3(rndX, rndY, 0);
        tr.position = vA;

        // The card starts tumbled by -360 to -180 degrees on X and Z and turns towards its saved
        // rotation.
        float aRotX = Random.Range(-360f, -180f);
        float aRotY = 0;
        float aRotZ = Random.Range(-360f, -180f);

        float rotX = tr.rotation.eulerAngles.x;
        float rotY = tr.rotation.eulerAngles.y;
        float rotZ = tr.rotation.eulerAngles.z;

        // The target angles are read before the card moves, so they are its layout rotation.
        Vector3 qB = tr.rotation.eulerAngles;

        float d = 0;
        // Waits iDelay seconds in place first, which spreads the cards' arrival over time.
        while (d < iDelay)
        {
            d += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        float t = 0;

        while (t < 1)
        {
            // The linear step is only 0.025 times the speed, so the easing does most of the work;
            // the step just makes sure the loop ends.
            t += Time.deltaTime * s_Const.startAnimCardSpeed * 0.025f;
            t = Mathf.Lerp(t, 1, Time.deltaTime * s_Const.startAnimCardSpeed);
            if (t > 1)
                t = 1;

            tr.position = F.AS_BezierCurve(vA, vB, vC, t);

            rotX = Mathf.Lerp(aRotX, qB.x, t);
            rotY = Mathf.Lerp(aRotY, qB.y, t);
            rotZ = Mathf.Lerp(aRotZ, qB.z, t);

            tr.rotation = Quaternion.Euler(rotX, rotY, rotZ);

            // Shading is refreshed each frame while the card moves over others.
            UpdateShadowed();

            yield return new WaitForEndOfFrame();
        }

        isAnimating = false;
        // Lowered only after landing, so s_Game knows when every intro card is in place.
        s_Game.instance.DecreaseStartAnimCardsCount();
    }

    public IEnumerator IStartDeckAnim(float iDelay, Vector3 startFrom, float iSpeed)
    {
        // Deals a deck card into place in local space from startFrom, with random arc and tumble,
        // after a delay. The caller sets the speed with iSpeed.
        s_Game gm = s_Game.instance;
        gm.sLevel.startAnimCardsCount++;

        isAnimating = true;

        // Sets the face-up or face-down state at once for the card's current status before it
        // moves.
        RotateInstant(status, false);

        Transform tr = transform;

        Vector3 vA = startFrom;
        // Local coordinates are used because the card moves inside the deck's transform.
        Vector3 vC = startLocalPos;

        float rndX = Random.Range(3f, 6f);
        float rndY = Random.Range(1.5f, 4);

        // The arc is always pushed 3 to 6 units to the side and 1.5 to 4 units up from the
        // midpoint.
        Vector3 vB = (vA + vC) / 2 + new Vector3(rndX, rndY, 0);
        tr.localPosition = vA;

        float aRotX = Random.Range(-360f, -180f);
        float aRotY = 0;
        float aRotZ = Random.Range(-360f, -180f);

        float rotX = tr.rotation.eulerAngles.x;
        float rotY = tr.rotation.eulerAngles.y;
        float rotZ = tr.rotation.eulerAngles.z;

        Vector3 qB = tr.rotation.eulerAngles;

        // Waits iDelay seconds in place first, spacing out the dealt cards.
        float d = 0;
        while (d < iDelay)
        {
            d += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        float t = 0;

        while (t < 1)
        {
            // The same easing as the other flights, with iSpeed in place of a constant.
            t += Time.deltaTime * iSpeed * 0.025f;
            t = Mathf.Lerp(t, 1, Time.deltaTime * iSpeed);
            if (t > 1)
                t = 1;

            tr.localPosition = F.AS_BezierCurve(vA, vB, vC, t);

            rotX = Mathf.Lerp(aRotX, qB.x, t);
            rotY = Mathf.Lerp(aRotY, qB.y, t);
            rotZ = Mathf.Lerp(aRotZ, qB.z, t);

            tr.rotation = Quaternion.Euler(rotX, rotY, rotZ);

            yield return new WaitForEndOfFrame();
        }

        isAnimating = false;
        gm.DecreaseStartAnimCardsCount();
        // The caption counts up as cards land, independent of the real deck count.
        gm.sDeck.startCardsLeftCount++;
        gm.sGui.cardsLeftCaption.text = gm.sDeck.startCardsLeftCount.ToString();
        // Only the pile's top cards stay active, plus the cards at z equal to the cards-left count
        // or one less. With 20 cards left, z 5, 19 and 20 stay active and z 12 is hidden.
        int currCardsLeft = s_Game.instance.sDeck.GetCardsLeft();
        gameObject.SetActive(z <= 8 || z == currCardsLeft || z == currCardsLeft - 1);
    }

    public IEnumerator IStartWildAnim(Vector3 startPos, Vector3 newPos)
    {
        // Brings a wild card into the row in two phases of about 0.67 seconds each (1.5 per
        // second): first it turns from edge-on (90 degrees about Y) to face-on while tilted to 30
        // degrees, then it tilts to its own angle while sliding from startPos to newPos. The
        // startPos parameter hides the field of the same name.
        isAnimating = true;
        Transform tr = transform;
        float t = 0;
        float k = 0;

        float rotZ = 30;
        float rotY = 90;

        float speed = 1.5f;

        // Euler Z comes back from 0 to 360; above 180 it is made negative, so 350 becomes -10 and
        // the lerp turns 40 degrees from 30 down to -10 instead of 320 the other way.
        float savedZ = tr.eulerAngles.z;
        if (savedZ > 180)
        {
            savedZ = -(360 - savedZ);
        }

        // The card starts edge-on at the start position, so the Y turn reveals it.
        tr.eulerAngles = new Vector3(tr.eulerAngles.x, rotY, rotZ);
        tr.localPosition = startPos;

        // SmoothStep eases the start and end of the turn.
        while (t < 1)
        {
            t += Time.deltaTime * speed;
            k = Mathf.SmoothStep(0, 1, t);
            if (k > 1) k = 1;

            rotY = Mathf.Lerp(90, 0, k);

            tr.eulerAngles = new Vector3(tr.eulerAngles.x, rotY, tr.eulerAngles.z);
            yield return new WaitForEndOfFrame();
        }

        t = 0;

        // Phase two moves and tilts together with the same easing k, so the angle and position
        // arrive together.
        while (t < 1)
        {
            t += Time.deltaTime * speed * 1;
            k = Mathf.SmoothStep(0, 1, t);
            if (k > 1) k = 1;

            rotZ = Mathf.Lerp(30, savedZ, k);

            tr.eulerAngles = new Vector3(tr.eulerAngles.x, tr.eulerAngles.y, rotZ);
            // The position uses the same eased factor as the tilt.
            tr.localPosition = Vector3.Lerp(startPos, newPos, k);
            yield return new WaitForEndOfFrame();
        }

        // The card becomes clickable only after both phases.
        Clickable = true;

        isAnimating = false;
    }

    public IEnumerator IGroupWildAnim(Vector3 newPos, Vector3 newRot)
    {
        // Slides a row card to a new slot and angle over about 0.67 seconds while its clicks are
        // off.
        Clickable = false;
        isAnimating = true;
        Transform tr = transform;
        Vector3 prevPos = tr.localPosition;
        float t = 0;
        float k = 0;
        float speed = 1.5f;
        float rotZ = 0;
        // Both angles are brought into the -180 to 180 range, so the lerp takes the short way: 350
        // to 10 becomes -10 to 10, a 20 degree turn.
        float prevZ = tr.eulerAngles.z;
        if (prevZ > 180)
        {
            prevZ = -(360 - prevZ);
        }

        // Only the Z part of newRot is used; X and Y stay as they are.
        float newZ = newRot.z;
        if (newZ > 180)
        {
            newZ = -(360 - newZ);
        }

        // SmoothStep easing, with position and angle driven by the same factor.
        while (t < 1)
        {
            t += Time.deltaTime * speed * 1;
            k = Mathf.SmoothStep(0, 1, t);
            if (k > 1) k = 1;

            rotZ = Mathf.Lerp(prevZ, newZ, k);

            tr.eulerAngles = new Vector3(tr.eulerAngles.x, tr.eulerAngles.y, rotZ);
            tr.localPosition = Vector3.Lerp(prevPos, newPos, k);
            yield return new WaitForEndOfFrame();
        }

        // Clicks come back once the card has reached its slot.
        Clickable = true;

        isAnimating = false;
    }

    public IEnumerator ISkipedAnim(bool doSound)
    {
        // Shakes the card in place; the caller can turn off the sound when several cards shake
        // together.
        if (doSound)
            s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_skipedMove);

        isAnimating = true;
        Transform tr = transform;
        Vector3 rA = tr.localRotation.eulerAngles;
        float t = 0;
        // The speed eases from 4 down to 0.1 as t grows, so the swings slow down towards the end.
        float startSpeed = 4;
        float tSpeed = startSpeed;
        float tRange = 3.4f;
        float len = 12.566f;
        while (t < 1)
        {
            // With t near 1 the speed is close to 0.1, which stretches the final swings.
            tSpeed = Mathf.Lerp(startSpeed, 0.1f, t);
            t += Time.deltaTime * tSpeed;
            if (t >= 1) t = 1;
            // sin(t * len) times 3.4 degrees around the start angle; sin(12.566) is about 0, so
            // the card ends almost where it began.
            float k = Mathf.Sin(t * len) * tRange;
            tr.localRotation = Quaternion.Euler(rA.x, rA.y, rA.z + k);
            yield return new WaitForEndOfFrame();
        }
        isAnimating = false;
    }

    public IEnumerator IFailAnim()
    {
        // Same decaying wobble as ISkipedAnim with a faster 4.5 start and a fail sound; OnClick
        // plays it for a wrong card or a wrong tool.
        s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_card_fail);

        isAnimating = true;
        Transform tr = transform;
        Vector3 rA = tr.localRotation.eulerAngles;
        float t = 0;
        // The higher start speed makes the fail shake slightly shorter than the skipped-move
        // shake.
        float startSpeed = 4.5f;
        float tSpeed = startSpeed;
        float tRange = 3.4f;
        float len = 12.566f;
        while (t < 1)
        {
            tSpeed = Mathf.Lerp(startSpeed, 0.1f, t);
            t += Time.deltaTime * tSpeed;
            if (t >= 1) t = 1;
            float k = Mathf.Sin(t * len) * tRange;
            tr.localRotation = Quaternion.Euler(rA.x, rA.y, rA.z + k);
            yield return new WaitForEndOfFrame();
        }

        isAnimating = false;
    }

    public IEnumerator IFinishAnim(float iDelay)
    {
        // Drops the card off screen after iDelay: it arcs up 5 to 7 units, then falls to y = -10
        // up to 2 units to either side, spinning at 150 degrees per second.
        isAnimating = true;

        Transform tr = transform;

        Vector3 vA = tr.position;

        float rndX = Random.Range(-2f, 2f);
        // The end point is fixed at y = -10 whatever the start, so every card leaves along the
        // same vertical range.
        Vector3 vC = new Vector3(vA.x + rndX, -10, vA.z);

        float rndY = Random.Range(5f, 7);

        // The control point is halfway across and 5 to 7 units above the start, which gives the
        // upward hop before the fall.
        Vector3 vB = new Vector3((vA.x + vC.x) / 2, vA.y + rndY, 0);

        float d = 0;
        while (d < iDelay)
        {
            d += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        float t = 0;
        float speed = 1;
        while (t < 1)
        {
            // The speed factor rises from 1 to 2 over the first second and then stays at 2, so the
            // fall speeds up.
            if (speed < 2)
            {
                speed += Time.deltaTime;
            }
            else speed = 2f;
            t += Time.deltaTime * s_Const.finishAnimCardSpeed * speed;
            if (t > 1) t = 1;
            tr.position = F.AS_BezierCurve(vA, vB, vC, t);
            // The spin is per frame time, not tied to t, so it keeps a steady rate.
            tr.Rotate(new Vector3(0, 0, Time.deltaTime * 150));
            UpdateShadowed();
            yield return new WaitForEndOfFrame();
        }

        isAnimating = false;
    }

    public IEnumerator IClickWildCard()
    {
        // Plays a wild card from the row onto the deck top: records undo, counts a card with
        // number 15 in jokerUsed, then flies it along the same arc as a level-card match.
        s_Player.time = s_Const.moveTime;
        s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_card_pickWild);

        s_Game.instance.sUndo.Add(this);
        // IUndoWildCard lowers this statistic again on undo.
        if (cardInfo.number == 15)
        {
            s_Player.saveData.data[s_Player.saveData.difficulty].jokerUsed++;
            s_Awards.CheckForNewAwards();
        }

        isAnimating = true;

        // Read before AddToTop, so the card goes one step above the previous top card.
        s_LevelCard topCard = s_Game.instance.sDeck.GetTopCard();
        if (topCard != null)
        {
            UpdateZ(topCard.z + 1);
        }

        Shadow = false;

        collide.enabled = false;

        // The card changes status, leaves the row and joins the deck before the flight, so other
        // code sees the new layout at once.
        status = TCardStatus.DeckOpened;

        // Removed from the row before OnClick calls GroupCardsLeft right after, so the regrouping
        // leaves this card out.
        s_Game.instance.sWildCards.RemoveCard(this);
        s_Game.instance.sDeck.AddToTop(this);

        transform.parent = s_Game.instance.sDeck.deckTr;
        backObj.SetActive(false);

        Transform tr = transform;

        Vector3 vA = tr.position;
        Vector3 vC = s_Game.instance.sDeck.topCardPlace.position;

        float rndX = Random.Range(-1f, 1f);
        float rndY = Random.Range(2.5f, 3.5f);

        Vector3 vB = vA + new Vector3(rndX, rndY, 0);

        Vector3 sA = tr.localScale;
        Vector3 sB = new Vector3(0.5f, 0.5f, 1);

        float t = 0;
        while (t < 1)
        {
            // The landing spot is read again each frame so the card follows it if it moves.
            vC = s_Game.instance.sDeck.topCardPlace.position;
            t += Time.deltaTime * s_Const.matchLevelCardSpeed * 0.1f;
            t = Mathf.Lerp(t, 1, Time.deltaTime * s_Const.matchLevelCardSpeed);
            if (t > 1)
                t = 1;

            tr.position = F.AS_BezierCurve(vA, vB, vC, t);
            float rZ = t * 360;
            tr.rotation = Quaternion.Euler(tr.rotation.x, tr.rotation.y, tr.rotation.z + rZ);

            float s = Mathf.Cos(1.57f - t * 3.14f) * s_Const.matchLevelCardScale;
            tr.localScale = Vector3.Lerp(sA, sB, t) + new Vector3(s, s, 0);

            yield return new WaitForEndOfFrame();
        }

        isAnimating = false;

        s_Game.instance.sDeck.SortTopDeck();
        Shadow = false;

        // The tutorial is told only after the card has landed.
        s_Tutorial.CheckForTutorialAction(TTutorialAction.WaitForWildCardOpened);
    }
    #endregion
}
