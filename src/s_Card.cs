/*
 * Turns a card's data record (cardInfo) and its face-up/face-down status into what the player
 * sees. That covers corner suit and number sprites, the pip layout or centre icon, the paper,
 * obstacle overlays (planks, ropes, locks, wall, armor, web, roots, mist, burn, freeze), the draw
 * order and the flip rotation. UpdateCard is the central refresh: AssignCardInfo calls it, and so
 * do the un-root and un-mist coroutines once their fade ends. The flip coroutines turn the card
 * between 180 degrees (back showing) and 0 degrees (front showing) and swap the front and back
 * objects halfway through. They share status, isTurnedOver, isRotating and forceRotated with
 * RotateInstant. All card sprites come from card set 0 of s_Prefabs.instance, and UpdateSuit and
 * UpdateNumber clamp suit and number by writing the corrected values back into cardInfo.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Rendering;

[Serializable]
public class s_Card : MonoBehaviour
{
    /// <summary>
    /// Backing field for Shadow; starts true. Only the Shadow setter changes it, and that setter
    /// also shows or hides shadowRend.
    /// </summary>
    private bool shadow = true;

    /// <summary>
    /// Sorting order that UpdateZ copies into sortingGroup, so a higher z draws the whole card
    /// above lower ones.
    /// </summary>
    public int z;
    [SerializeField] public TCardInfo cardInfo;
    public TCardStatus status;
    /// <summary>
    /// This class only ever sets this to true. Once it is set, RotateInstant shows the front
    /// whatever the status, and iRotate and iBackRotate skip their animation.
    /// </summary>
    public bool forceRotated;
    public int money;
    public int mana;
    public SortingGroup sortingGroup;
    public Transform cardTr;
    public SpriteRenderer paper;
    public SpriteRenderer cornerTop_suit;
    public SpriteRenderer cornerTop_num;
    public SpriteRenderer cornerBottom_suit;
    public SpriteRenderer cornerBottom_num;
    /// <summary>
    /// UpdateNumber indexes entries 0 to 9 here, so the array needs at least ten pip renderers.
    /// </summary>
    public SpriteRenderer[] suitsBigRend;
    public GameObject frontObj;
    public GameObject backObj;
    public GameObject frontFxObj;
    public SpriteRenderer backRend;
    public SpriteRenderer shadowRend;
    public SpriteRenderer iconRend;
    public SpriteRenderer lightOnRend;
    public SpriteRenderer backLightFx;
    public Color backManaLight;
    public Color backCoinsLight;
    public SpriteRenderer freezedRend_front;
    public SpriteRenderer freezedRend_back;
    /// <summary>
    /// Planks, ropes and locks are shown as counters: the first N objects are active, where N is
    /// the matching count in cardInfo.
    /// </summary>
    public GameObject[] blockedPlanks;
    public GameObject[] tiedWithRopes;
    public GameObject[] lockedObjs;
    /// <summary>
    /// Only one wall object is shown at a time, picked by cardInfo.wall as a 1-based index.
    /// </summary>
    public GameObject[] wallObjs;
    public GameObject burnedObj;
    public GameObject burnedObj_back;
    public GameObject armorObj;
    /// <summary>
    /// UpdateCard reads this array in the order spades, clubs, diamonds, hearts (indices 0 to 3).
    /// </summary>
    public GameObject[] armorSuits;
    /// <summary>
    /// Pool of sprites that RandomizeWall picks from for each wall piece.
    /// </summary>
    public Sprite[] wallsSprites;
    public SpriteRenderer webRend;
    public SpriteRenderer rootedRend;
    public SpriteRenderer mistRend_front;
    public SpriteRenderer mistRend_back;

    public bool isRotating;
    public bool isTurnedOver;
    /// <summary>
    /// When set, AssignCardInfo keeps the current suit and number and takes only the kind.
    /// </summary>
    public bool fixedCard;

    [HideInInspector]
    public Coroutine mistAnimCoroutine;

    public delegate void CallBack();

    public bool Shadow
    {
        get
        {
            return shadow;
        }
        set
        {
            shadow = value;
            // The null check lets cards without a shadow renderer still store the flag.
            if (shadowRend != null)
            {
                shadowRend.gameObject.SetActive(value);
            }
        }
    }

    /// <summary>
    /// Copies only suit, number (unless fixedCard) and kind. Overlay fields such as blocked, wall
    /// or freezed keep whatever cardInfo already holds. It then redraws everything through
    /// UpdateCard.
    /// </summary>
    public void AssignCardInfo(TCardInfo iCardInfo)
    {
        if (!fixedCard)
        {
            cardInfo.suit = iCardInfo.suit;
            cardInfo.number = iCardInfo.number;
        }
        cardInfo.kind = iCardInfo.kind;
        UpdateCard();
    }

    /// <summary>
    /// UpdateSuit must run before UpdateNumber. It clamps the suit to 0 to 3 and forces Wild cards
    /// to suit 0, and UpdateNumber then uses that suit to pick black or red numbers and to index
    /// the suit sprite arrays.
    /// </summary>
    public void UpdateCard()
    {
        UpdateZ();
        UpdateSuit();
        UpdateNumber();

        if (s_Prefabs.instance != null)
        {
            // The card back follows the back style saved for the player, used as an index into
            // pBacks.
            backRend.sprite = s_Prefabs.instance.pBacks[s_Player.saveData.backKind];
        }

        s_LevelCard levelCard = GetComponent<s_LevelCard>();
        if (levelCard != null)
        {
            levelCard.UpdateBackFx();
        }

        // While the card sits opened in the deck, the freeze overlays are left as they were
        // instead of being updated.
        if (freezedRend_front != null && freezedRend_back != null && status != TCardStatus.DeckOpened)
        {
            freezedRend_front.gameObject.SetActive(cardInfo.freezed);
            freezedRend_back.gameObject.SetActive(cardInfo.freezed);
        }

        int i;
        int iCount;

        // Example: blocked = 2 activates planks 0 and 1 and hides the rest; blocked = 0 hides all
        // of them.
        iCount = blockedPlanks.Length;
        for (i = 0; i < iCount; i++)
        {
            blockedPlanks[i].SetActive(i < cardInfo.blocked);
        }

        iCount = tiedWithRopes.Length;
        for (i = 0; i < iCount; i++)
        {
            tiedWithRopes[i].SetActive(i < cardInfo.tied);
        }

        iCount = lockedObjs.Length;
        for (i = 0; i < iCount; i++)
        {
            lockedObjs[i].SetActive(i < cardInfo.locked);
        }

        // Example: wall = 2 shows wallObjs[1] only, and wall = 0 hides every wall object.
        iCount = wallObjs.Length;
        for (i = 0; i < iCount; i++)
        {
            if (i == cardInfo.wall - 1)
            {
                // The look is randomized only when the wall object turns on, so later refreshes
                // keep the same pieces and tilts.
                if (!wallObjs[i].activeSelf)
                {
                    RandomizeWall(wallObjs[i]);
                }
                wallObjs[i].SetActive(true);
            }
            else
            {
                wallObjs[i].SetActive(false);
            }
        }

        // Passing forceRotated keeps a forced card face up. Otherwise the card's face follows the
        // current status.
        if (forceRotated)
        {
            RotateInstant(status, true);
        }
        else
        {
            RotateInstant(status, false);
        }

        // The armor frame shows if any one suit is armored; each suit badge then follows its own
        // flag.
        if (cardInfo.armor.hearts == true || cardInfo.armor.clubs == true || cardInfo.armor.spades == true || cardInfo.armor.diamonds == true)
        {
            armorObj.SetActive(true);
            armorSuits[0].SetActive(cardInfo.armor.spades);
            armorSuits[1].SetActive(cardInfo.armor.clubs);
            armorSuits[2].SetActive(cardInfo.armor.diamonds);
            armorSuits[3].SetActive(cardInfo.armor.hearts);
        }
        else
        {
            armorObj.SetActive(false);
        }

        if (webRend != null)
        {
            webRend.gameObject.SetActive(cardInfo.wrapped);
        }

        if (rootedRend != null)
        {
            rootedRend.gameObject.SetActive(cardInfo.rooted > 0);
        }

        // Same rule as the freeze overlays: mist is left unchanged while the status is DeckOpened.
        if (mistRend_front != null && mistRend_back != null && status != TCardStatus.DeckOpened)
        {
            mistRend_front.gameObject.SetActive(cardInfo.misted > 0);
            mistRend_back.gameObject.SetActive(cardInfo.misted > 0);
        }

        if (burnedObj != null)
        {
            burnedObj.SetActive(cardInfo.burned);
        }

        if (burnedObj_back != null)
        {
            burnedObj_back.SetActive(cardInfo.burned);
        }
    }

    public void UpdateZ()
    {
        // Setting the sorting group's order moves all child renderers together, keeping their
        // order relative to each other.
        sortingGroup.sortingOrder = z;
    }

    public void UpdateZ(int iZ)
    {
        z = iZ;
        UpdateZ();
    }

    /// <summary>
    /// Example: index 3 gives z = -197, so each wild index is one step above the previous one,
    /// starting from -200.
    /// </summary>
    public void UpdateWildIndex(int iIndex)
    {
        UpdateZ(-200 + iIndex);
    }

    /// <summary>
    /// True only for cards with no wall that are not one of the tool kinds. These are the same tool
    /// kinds for which UpdateSuit hides every corner.
    /// </summary>
    public bool ForNumberGeneration()
    {
        return (cardInfo.wall <= 0 && cardInfo.kind != TCardKind.BurningTorch && cardInfo.kind != TCardKind.Fire && cardInfo.kind != TCardKind.Hummer && cardInfo.kind != TCardKind.Key && cardInfo.kind != TCardKind.Torch && cardInfo.kind != TCardKind.Water && cardInfo.kind != TCardKind.Scythe && cardInfo.kind != TCardKind.Lamp);
    }

    private void UpdateSuit()
    {
        s_Prefabs prefabs = s_Prefabs.instance;

        if (prefabs != null)
        {
            // Clamping writes back into cardInfo, so a suit of 5 becomes 3 permanently and is safe
            // to use as an array index.
            if (cardInfo.suit < 0)
            {
                cardInfo.suit = 0;
            }
            else if (cardInfo.suit > 3)
            {
                cardInfo.suit = 3;
            }

            if (cardInfo.kind == TCardKind.Wild)
            {
                cardInfo.suit = 0;
            }

            // Sprite arrays are indexed by suit 0 to 3, which is why the clamp above is needed.
            cornerTop_suit.sprite = prefabs.pCardsSet[0].suitsTop[cardInfo.suit];
            cornerBottom_suit.sprite = prefabs.pCardsSet[0].suitsBottom[cardInfo.suit];

            Transform tr = cornerTop_suit.transform;
            // Ranks 11 to 13 get a slightly larger corner suit (0.6 rather than 0.5).
            if (cardInfo.number >= 11 && cardInfo.number <= 13)
            {
                tr.localScale = new Vector3(0.6f, 0.6f, 1f);
            }
            else
            {
                tr.localScale = new Vector3(0.5f, 0.5f, 1f);
            }

            // Normal cards show suit and number, Wild, Axe and Scissors show only the number, and
            // every other kind hides all four corners.
            if (cardInfo.kind == TCardKind.Normal)
            {
                cornerTop_suit.gameObject.SetActive(true);
                cornerBottom_suit.gameObject.SetActive(true);
                cornerTop_num.gameObject.SetActive(true);
                cornerBottom_num.gameObject.SetActive(true);
            }
            else if (cardInfo.kind == TCardKind.Wild || cardInfo.kind == TCardKind.Axe || cardInfo.kind == TCardKind.Scissors)
            {
                cornerTop_suit.gameObject.SetActive(false);
                cornerBottom_suit.gameObject.SetActive(false);
                cornerTop_num.gameObject.SetActive(true);
                cornerBottom_num.gameObject.SetActive(true);
            }
            else if (cardInfo.kind == TCardKind.Key || cardInfo.kind == TCardKind.Torch || cardInfo.kind == TCardKind.Fire || cardInfo.kind == TCardKind.Hummer || cardInfo.kind == TCardKind.Water || cardInfo.kind == TCardKind.Scythe || cardInfo.kind == TCardKind.Lamp)
            {
                cornerTop_suit.gameObject.SetActive(false);
                cornerBottom_suit.gameObject.SetActive(false);
                cornerTop_num.gameObject.SetActive(false);
                cornerBottom_num.gameObject.SetActive(false);
            }
            else
            {
                cornerTop_suit.gameObject.SetActive(false);
                cornerBottom_suit.gameObject.SetActive(false);
                cornerTop_num.gameObject.SetActive(false);
                cornerBottom_num.gameObject.SetActive(false);
            }

            // Kinds not named in any branch keep the paper sprite they already had.
            if (cardInfo.kind == TCardKind.Normal)
            {
                paper.sprite = prefabs.pCardsSet[0].paperDefault;
            }
            else if (cardInfo.kind == TCardKind.Wild)
            {
                // A Wild card with number 15 gets its own paper; all other Wild numbers share
                // paperWild_0.
                if (cardInfo.number == 15)
                {
                    paper.sprite = prefabs.pCardsSet[0].paperWild_1;
                }
                else
                {
                    paper.sprite = prefabs.pCardsSet[0].paperWild_0;
                }
            }
            else if (cardInfo.kind == TCardKind.Axe || cardInfo.kind == TCardKind.Scissors)
            {
                paper.sprite = prefabs.pCardsSet[0].paperSpecial_0;
            }
            else if (cardInfo.kind == TCardKind.Key || cardInfo.kind == TCardKind.Torch || cardInfo.kind == TCardKind.Fire || cardInfo.kind == TCardKind.Hummer || cardInfo.kind == TCardKind.Water || cardInfo.kind == TCardKind.Scythe || cardInfo.kind == TCardKind.Lamp)
            {
                paper.sprite = prefabs.pCardsSet[0].paperSpecial_1;
            }
        }
    }

    private void UpdateNumber()
    {
        s_Prefabs prefabs = s_Prefabs.instance;

        if (prefabs == null)
        {
            return;
        }

        // The icon is hidden first and turned on again only by the branches below that need it.
        iconRend.gameObject.SetActive(false);

        // The number is clamped to 2 to 15, so index runs 0 to 13. Example: 1 becomes 2 (index 0)
        // and 20 becomes 15 (index 13), so the number arrays need 14 entries.
        int MaxNumber = 14;
        if (cardInfo.number < 2)
        {
            cardInfo.number = 2;
        }
        else if (cardInfo.number > MaxNumber + 1)
        {
            cardInfo.number = MaxNumber + 1;
        }

        int index = cardInfo.number - 2;
        // Suits 0 and 1 use the black number sprites, and suits 2 and 3 use the red ones.
        if (cardInfo.suit == 0 || cardInfo.suit == 1)
        {
            cornerTop_num.sprite = prefabs.pCardsSet[0].numbersBlackTop[index];
            cornerBottom_num.sprite = prefabs.pCardsSet[0].numbersBlackBottom[index];
        }
        else
        {
            cornerTop_num.sprite = prefabs.pCardsSet[0].numbersRedTop[index];
            cornerBottom_num.sprite = prefabs.pCardsSet[0].numbersRedBottom[index];
        }

        int countSuits;
        int i;

        if (cardInfo.kind == TCardKind.Normal)
        {
            // Example: number 7 activates pips 0 to 6 and places them at cardsSuitsPos[5, i]; the
            // unused pips up to index 9 are hidden.
            if (cardInfo.number <= 10)
            {
                countSuits = 10;
                for (i = 0; i < countSuits; i++)
                {
                    suitsBigRend[i].gameObject.SetActive(i < cardInfo.number);
                    if (i < cardInfo.number)
                    {
                        suitsBigRend[i].transform.localPosition = (Vector3)s_Const.cardsSuitsPos[index, i];

                        // Pips at or above the centre line use the top suit sprite, and pips below
                        // it use the bottom sprite.
                        if (s_Const.cardsSuitsPos[index, i].y >= 0)
                        {
                            suitsBigRend[i].sprite = prefabs.pCardsSet[0].suitsTop[cardInfo.suit];
                        }
                        else
                        {
                            suitsBigRend[i].sprite = prefabs.pCardsSet[0].suitsBottom[cardInfo.suit];
                        }
                    }
                }
            }
            else if (cardInfo.number <= 15)
            {
                countSuits = 10;
                for (i = 0; i < countSuits; i++)
                {
                    suitsBigRend[i].gameObject.SetActive(false);
                }

                iconRend.gameObject.SetActive(true);
                iconRend.sprite = prefabs.pCardsSet[0].icons[cardInfo.number - 11].suits[cardInfo.suit];
            }
        }
        else
        {
            countSuits = 10;
            for (i = 0; i < countSuits; i++)
            {
                suitsBigRend[i].gameObject.SetActive(false);
            }

            // Tool kinds always show their icon. A Wild card shows it only at number 15, even
            // though a sprite is also assigned below for 11 to 14.
            iconRend.gameObject.SetActive(cardInfo.kind != TCardKind.Wild || cardInfo.number == 15);

            if (cardInfo.kind == TCardKind.Axe)
            {
                iconRend.sprite = prefabs.pCardsSet[0].axeIcon;
            }
            else if (cardInfo.kind == TCardKind.Key)
            {
                iconRend.sprite = prefabs.pCardsSet[0].keyIcon;
            }
            else if (cardInfo.kind == TCardKind.Torch)
            {
                iconRend.sprite = prefabs.pCardsSet[0].torchIcon;
            }
            else if (cardInfo.kind == TCardKind.Fire)
            {
                iconRend.sprite = prefabs.pCardsSet[0].fireIcon;
            }
            else if (cardInfo.kind == TCardKind.Hummer)
            {
                iconRend.sprite = prefabs.pCardsSet[0].hummerIcon;
            }
            else if (cardInfo.kind == TCardKind.Water)
            {
                iconRend.sprite = prefabs.pCardsSet[0].waterIcon;
            }
            else if (cardInfo.kind == TCardKind.Scythe)
            {
                iconRend.sprite = prefabs.pCardsSet[0].scytheIcon;
            }
            else if (cardInfo.kind == TCardKind.Wild)
            {
                if (cardInfo.number > 10 && cardInfo.number <= 15)
                {
                    iconRend.sprite = prefabs.pCardsSet[0].wildIcons[cardInfo.number - 11].suits[cardInfo.suit];
                }
            }
            else if (cardInfo.kind == TCardKind.Scissors)
            {
                iconRend.sprite = prefabs.pCardsSet[0].scissorsIcon;
            }
            else if (cardInfo.kind == TCardKind.Lamp)
            {
                iconRend.sprite = prefabs.pCardsSet[0].lampIcon;
            }
        }
    }

    /// <summary>
    /// Rotation 0 degrees shows the front and 180 degrees the back. Any status not listed in either
    /// branch is still stored, but leaves rotation and the front and back objects untouched unless
    /// forceRotated is set.
    /// </summary>
    public void RotateInstant(TCardStatus iStatus, bool iForced = false)
    {
        status = iStatus;
        if (iForced)
        {
            forceRotated = true;
        }
        if (status == TCardStatus.Opened || status == TCardStatus.DeckOpened || status == TCardStatus.WildInDeck || forceRotated)
        {
            cardTr.localRotation = Quaternion.Euler(0, 0, 0);
            backObj.SetActive(false);
            frontObj.SetActive(true);
            frontFxObj.SetActive(true);
            isTurnedOver = true;
        }
        else if (status == TCardStatus.Closed || status == TCardStatus.DeckClosed)
        {
            cardTr.localRotation = Quaternion.Euler(0, 180, 0);
            backObj.SetActive(true);
            frontObj.SetActive(false);
            frontFxObj.SetActive(false);
            isTurnedOver = false;
        }
    }

    /// <summary>
    /// Animates from back (180 degrees) to front (0 degrees). A full turn takes about 1 /
    /// cardRotateSpeed seconds.
    /// </summary>
    public IEnumerator iRotate(bool iForced)
    {
        if (!forceRotated)
        {
            if (iForced)
            {
                forceRotated = true;
            }

            backObj.SetActive(true);
            // Raises the back sprite's order within the card's sorting group for the length of the
            // flip.
            backRend.sortingOrder = 100;
            isRotating = true;

            Quaternion qA = Quaternion.Euler(0, 180, 0);
            Quaternion qB = Quaternion.Euler(0, 0, 0);

            Transform backFxTr = backLightFx.transform;
            Transform frontFxTr = frontFxObj.transform;

            float t = 0;
            // The first half runs until t reaches 0.5, when the card is edge-on, so swapping back
            // for front there is not visible. Quaternion.Lerp clamps t, so overshooting it in a
            // long frame is harmless.
            while (t < 0.5f)
            {
                t += Time.deltaTime * s_Const.cardRotateSpeed;
                cardTr.localRotation = Quaternion.Lerp(qA, qB, t);
                // The back glow always turns with the card, but the front effects turn with it
                // only while the card is burned.
                backFxTr.localRotation = cardTr.localRotation;
                if (cardInfo.burned)
                {
                    frontFxTr.localRotation = cardTr.localRotation;
                }
                yield return new WaitForEndOfFrame();
            }

            backObj.SetActive(false);
            frontObj.SetActive(true);
            frontFxObj.SetActive(true);

            while (t < 1)
            {
                t += Time.deltaTime * s_Const.cardRotateSpeed;
                if (t > 1)
                {
                    t = 1;
                }
                cardTr.localRotation = Quaternion.Lerp(qA, qB, t);
                backFxTr.localRotation = cardTr.localRotation;
                if (cardInfo.burned)
                {
                    frontFxTr.localRotation = cardTr.localRotation;
                }
                yield return new WaitForEndOfFrame();
            }

            isRotating = false;
        }

        // These lines also run when forceRotated skipped the animation, so the card is always
        // marked opened and the level re-collects opened wild cards.
        isTurnedOver = true;
        status = TCardStatus.Opened;

        s_Level.instance.CollectAllOpenedWildCards();

        // Only a forced flip asks the level to recalculate which objects can be clicked.
        if (iForced)
        {
            s_Level.instance.RecalculateClickableObjects(true);
        }
    }

    /// <summary>
    /// Mirror of iRotate, turning from 0 degrees to 180. If forceRotated is set, nothing animates
    /// and isTurnedOver stays true, but the status below still becomes Closed.
    /// </summary>
    public IEnumerator iBackRotate()
    {
        if (!forceRotated)
        {
            // The back is hidden for the first half and shown again at the edge-on point, just as
            // the front is hidden there.
            backObj.SetActive(false);
            isRotating = true;

            Quaternion qA = Quaternion.Euler(0, 0, 0);
            Quaternion qB = Quaternion.Euler(0, 180, 0);

            Transform backFxTr = backLightFx.transform;
            Transform frontFxTr = frontFxObj.transform;

            float t = 0;
            while (t < 0.5f)
            {
                t += Time.deltaTime * s_Const.cardRotateSpeed;
                cardTr.localRotation = Quaternion.Lerp(qA, qB, t);
                backFxTr.localRotation = cardTr.localRotation;
                if (cardInfo.burned)
                {
                    frontFxTr.localRotation = cardTr.localRotation;
                }
                yield return new WaitForEndOfFrame();
            }

            backObj.SetActive(true);
            backRend.sortingOrder = 100;
            frontObj.SetActive(false);
            frontFxObj.SetActive(false);

            while (t < 1)
            {
                t += Time.deltaTime * s_Const.cardRotateSpeed;
                if (t > 1)
                {
                    t = 1;
                }
                cardTr.localRotation = Quaternion.Lerp(qA, qB, t);
                backFxTr.localRotation = cardTr.localRotation;
                if (cardInfo.burned)
                {
                    frontFxTr.localRotation = cardTr.localRotation;
                }
                yield return new WaitForEndOfFrame();
            }

            isRotating = false;
            isTurnedOver = false;
        }

        status = TCardStatus.Closed;
    }

    /// <summary>
    /// Fades the web in from alpha 0 to 1 while growing it from 75 percent to 100 percent of the
    /// scale it had at the start, over about 0.67 seconds. It does not turn on the web object
    /// itself; UpdateCard does that when cardInfo.wrapped is set.
    /// </summary>
    public IEnumerator IWrap()
    {
        if (webRend != null)
        {
            float t = 0;
            Transform webTr = webRend.GetComponent<Transform>();
            Vector3 s = webTr.localScale;
            float scale;

            while (t < 1)
            {
                t += Time.deltaTime * 1.5f;
                if (t > 1)
                {
                    t = 1;
                }
                webRend.color = new Color(1, 1, 1, t);

                scale = 0.75f + t * 0.25f;
                webTr.localScale = s * scale;
                yield return new WaitForEndOfFrame();
            }
        }
    }

    /// <summary>
    /// Same fade-and-grow as IWrap for the roots, but faster (about 0.5 seconds).
    /// </summary>
    public IEnumerator IRoot()
    {
        if(rootedRend != null)
        {
            float t = 0;
            Transform rootedTr = rootedRend.GetComponent<Transform>();
            Vector3 s = rootedTr.localScale;
            float scale;

            while (t < 1)
            {
                t += Time.deltaTime * 2f;
                if (t > 1)
                {
                    t = 1;
                }
                rootedRend.color = new Color(1, 1, 1, t);
                scale = 0.75f + t * 0.25f;
                rootedTr.localScale = s * scale;
                yield return new WaitForEndOfFrame();
            }
        }
    }

    /// <summary>
    /// Fades the roots out over about 0.5 seconds, then hides them, increments the unrooted counter
    /// for the current difficulty and checks for awards. UpdateCard turns the roots back on if
    /// cardInfo.rooted is still above 0, so the caller must clear it first.
    /// </summary>
    public IEnumerator IUnRoot()
    {
        if (rootedRend != null)
        {
            Transform rootedTr = rootedRend.GetComponent<Transform>();
            float t = 1;
            while (t > 0.0f)
            {
                t -= Time.deltaTime * 2f;
                if (t < 0)
                {
                    t = 0;
                }
                rootedRend.color = new Color(1, 1, 1, t);
                yield return new WaitForEndOfFrame();
            }
            // Alpha is left at 0, and IRoot sets it again from 0 upward when the card is rooted
            // later.
            rootedTr.gameObject.SetActive(false);
            s_Player.saveData.data[s_Player.saveData.difficulty].cardsUnrooted++;
            s_Awards.CheckForNewAwards(null);
            UpdateCard();
        }
    }

    /// <summary>
    /// Fades and grows the mist on both faces together over about 0.5 seconds, each scaled from its
    /// own starting size.
    /// </summary>
    public IEnumerator IMist()
    {
        if (mistRend_front != null && mistRend_back != null)
        {
            float t = 0;
            Transform mistTr_front = mistRend_front.GetComponent<Transform>();
            Transform mistTr_back = mistRend_back.GetComponent<Transform>();
            Vector3 s_front = mistTr_front.localScale;
            Vector3 s_back = mistTr_back.localScale;
            float scale;

            while (t < 1)
            {
                t += Time.deltaTime * 2f;
                if (t > 1)
                {
                    t = 1;
                }
                mistRend_front.color = new Color(1, 1, 1, t);
                mistRend_back.color = new Color(1, 1, 1, t);

                scale = 0.75f + t * 0.25f;
                mistTr_front.localScale = s_front * scale;
                mistTr_back.localScale = s_back * scale;
                yield return new WaitForEndOfFrame();
            }
        }
    }

    /// <summary>
    /// Fades both mist layers out, hides them and counts the card as unmisted before refreshing. As
    /// with IUnRoot, UpdateCard shows the mist again if cardInfo.misted is still above 0 and the
    /// status is not DeckOpened.
    /// </summary>
    public IEnumerator IUnMist()
    {
        if (mistRend_front != null && mistRend_back != null)
        {
            Transform mistTr_front = mistRend_front.GetComponent<Transform>();
            Transform mistTr_back = mistRend_back.GetComponent<Transform>();

            float t = 1;
            while (t > 0)
            {
                t -= Time.deltaTime * 2f;
                if (t < 0)
                {
                    t = 0;
                }
                mistRend_front.color = new Color(1, 1, 1, t);
                mistRend_back.color = new Color(1, 1, 1, t);
                yield return new WaitForEndOfFrame();
            }

            mistTr_front.gameObject.SetActive(false);
            mistTr_back.gameObject.SetActive(false);
            s_Player.saveData.data[s_Player.saveData.difficulty].cardsUnmisted++;
            s_Awards.CheckForNewAwards(null);
            UpdateCard();
        }
    }

    /// <summary>
    /// Darkens the paper according to the x and y parts of the world rotation quaternion, not Euler
    /// angles. Example: 90 degrees about y gives y about 0.707, so c is about 0.72; 180 degrees
    /// gives y = 1 and c = 0.6.
    /// </summary>
    public void UpdateShadowed()
    {
        float x = Math.Abs(transform.rotation.x);
        float y = Math.Abs(transform.rotation.y);

        float num = Math.Max(x, y);
        float c = (1) - num * 0.4f;
        paper.color = new Color(c, c, c, 1f);
    }

    /// <summary>
    /// Gives each piece under the child named "walls" a random tilt between -5 and 5 degrees and a
    /// random sprite. Nothing happens when wall is 0 or the child is missing.
    /// </summary>
    private void RandomizeWall(GameObject iObj)
    {
        if (cardInfo.wall > 0)
        {
            Transform iParent = iObj.transform.Find("walls");
            if(iParent != null)
            {
                Transform[] children = iParent.GetComponentsInChildren<Transform>();
                int iLength = children.Length;
                // GetComponentsInChildren includes the "walls" transform itself, and starting at 1
                // skips that first entry so only its descendants are changed.
                for (int i = 1; i < iLength; i++)
                {
                    children[i].localEulerAngles = new Vector3(0, 0, UnityEngine.Random.Range(-5f, 5f));
                    SpriteRenderer rend = children[i].GetComponent<SpriteRenderer>();
                    if(rend != null)
                    {
                        int iSpritesCount = wallsSprites.Length;
                        // The integer Range excludes its upper bound, so any index from 0 to
                        // length - 1 can be chosen; wallsSprites must not be empty when a piece
                        // has a SpriteRenderer.
                        rend.sprite = wallsSprites[UnityEngine.Random.Range(0, iSpritesCount)];
                    }
                }
            }
        }
    }
}
