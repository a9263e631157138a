/*
 * Holds the level's draw pile, the face-up pile that drawn cards go to, and a separate special
 * list, each a list of level cards whose last element counts as the top. CreateCard builds
 * draw-pile cards from a prefab and offsets them by their z value. Moving a card between piles
 * only changes which list holds it. SortDeckCards and SortTopDeck decide which card objects stay
 * active. StartAnim launches the staggered intro animations, and UpdateAllDeckCards refreshes
 * every card in all three lists.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class s_Deck : MonoBehaviour {

    /// <summary>
    /// Draw pile: the first element is the bottom card and the last is the one s_Game hands to a
    /// draw.
    /// </summary>
    [SerializeField]
    private List<s_LevelCard> deckCards = new List<s_LevelCard>();
    /// <summary>
    /// Face-up pile: its last element is the top card that GetTopCard returns.
    /// </summary>
    [SerializeField]
    private List<s_LevelCard> topCards = new List<s_LevelCard>();
    /// <summary>
    /// Cards kept outside both piles; in this class they are only added, removed and refreshed.
    /// </summary>
    [SerializeField]
    private List<s_LevelCard> specialCards = new List<s_LevelCard>();

    public Transform deckTr;

    /// <summary>
    /// s_Game.DeckClick refuses to start a new draw while this is true.
    /// </summary>
    public bool isOpenFromDeckAnimationNow = false;
    public Transform topCardPlace;

    public AnimationCurve finalCurve_x;
    public AnimationCurve finalCurve_y;

    public int startCardsLeftCount = 0;

    /// <summary>
    /// Instantiates a deck card under deckTr and shifts it left by its depth. Below 8 the offset is
    /// 0.5 plus 2/(0.3·z+1), so z 0 lands at x −2.5 and z 5 at −1.3; from 8 up a fixed offset is
    /// used. Cards up to depth 8 get a shadow. Each card is appended, so the most recently created
    /// card is the next one drawn.
    /// </summary>
    public void CreateCard(TCardInfo iCardInfo, int iZ) {
        s_Prefabs pr = s_Prefabs.instance;
        GameObject go = Instantiate(pr.pDeckCard, deckTr.position, Quaternion.identity);
        s_LevelCard card = go.GetComponent<s_LevelCard>();
        go.transform.parent = deckTr;
        float delta = -0.5f;
        if (iZ >= 8) {
            go.transform.localPosition = new Vector3(delta - 0.5405405f, 0, 0);
        }
        else {
            go.transform.localPosition = new Vector3(delta - 2/(iZ * 0.3f + 1), 0, 0);
        }

        card.Shadow = iZ <= 8;
        card.z = iZ;
        card.AssignCardInfo(iCardInfo);

        deckCards.Add(card);
    }

    public List<s_LevelCard> GetDeckCards() {
        return deckCards;
    }

    /// <summary>
    /// Returns null on an empty pile, which s_Game checks before hovering or drawing.
    /// </summary>
    public s_LevelCard GetLastDeckCard() {
        s_LevelCard res = null;
        int count = deckCards.Count;
        if (deckCards.Count > 0) {
            res = deckCards[count - 1];
        }

        return res;
    }

    public s_LevelCard GetFirstDeckCard() {
        s_LevelCard res = null;
        if (deckCards.Count > 0) {
            res = deckCards[0];
        }

        return res;
    }

	public s_LevelCard GetTopCard() {
		s_LevelCard res = null;
        int count = topCards.Count;
        if (topCards.Count > 0) {
            res = topCards[count-1];
        }

        return res;
    }

    public int GetCardsLeft() {
        return deckCards.Count;
    }

    /// <summary>
    /// Gives the midpoint between the bottom and top draw-pile cards, where s_Game puts combo
    /// effects. When the pile is empty both lookups are null and the fixed fallback point is
    /// returned instead.
    /// </summary>
    public Vector3 GetAverageDeckPosition() {
        Vector3 res = new Vector3(-0.9f, -4.18f, 0);
        s_LevelCard last = GetLastDeckCard();
        s_LevelCard first = GetFirstDeckCard();
        if ((last != null) && (first != null)) {
            res = (last.transform.position + first.transform.position) / 2;
        }

        return res;
    }

    /// <summary>
    /// Only moves list membership; the card's transform and active state are left untouched.
    /// </summary>
    public void ReplaceFromDeckToTop(s_LevelCard iCard) {
        deckCards.Remove(iCard);
        AddToTop(iCard);
    }

    public void AddToTop(s_LevelCard iCard) {
        topCards.Add(iCard);
    }

    public void AddToDeck(s_LevelCard iCard) {
        deckCards.Add(iCard);
    }

    public void RemoveFromTop(s_LevelCard iCard) {
        topCards.Remove(iCard);
    }

    /// <summary>
    /// Each face-up card under the top is marked closed and stays active only while it, or the card
    /// directly above it, is animating. The top card is then always switched on. With three cards,
    /// indexes 1 and then 0 are processed, and index 2 is activated.
    /// </summary>
    public void SortTopDeck() {

        int count = topCards.Count;

        if (count > 1) {
            for (int i = count - 2; i >= 0; i--)
                if (topCards[i] != null) {
                    topCards[i].status = TCardStatus.DeckClosed;
                    topCards[i].gameObject.SetActive(topCards[i].isAnimating);

                    s_LevelCard card = null;
                    if (i + 1 < count) {
                        card = topCards[i+1];
                        if (card != null) {
                            topCards[i].gameObject.SetActive(topCards[i].isAnimating || card.isAnimating);
                        }
                    }
                }
        }
        if (count > 0) {
            if (topCards[count - 1] != null) {
                topCards[count - 1].gameObject.SetActive(true);
            }
        }

    }

    /// <summary>
    /// Keeps active only the cards with z up to 8, cards whose z equals the pile size or one less,
    /// and cards still animating. All other draw-pile cards are hidden.
    /// </summary>
    public void SortDeckCards() {

        int count = deckCards.Count;

        foreach (s_LevelCard card in deckCards) {
            int z = card.z;
            card.gameObject.SetActive(z <= 8 || z == count || z == count - 1 || card.isAnimating);
        }
    }

    /// <summary>
    /// Resets the cards-left caption to zero, then starts one intro coroutine per card, delayed by
    /// its index over the draw-pile size. With 10 deck cards and a delay constant of 1, card 3
    /// starts after 0.3 + 0.2 = 0.5 s. Face-up cards use the same spacing with a 0.3 s base. Each
    /// card saves its resting position before its coroutine starts.
    /// </summary>
    public void StartAnim() {
        int count = deckCards.Count;
        int count2 = topCards.Count;
        startCardsLeftCount = 0;
        s_Game.instance.sGui.cardsLeftCaption.text = s_Game.instance.sDeck.startCardsLeftCount.ToString();

        int length = count;
        for (int i = 0; i < count; i++) {
            float t = (float)i / length * s_Const.startAnimDeckCardDelay;
            deckCards[i].SaveStartPos();
            StartCoroutine(deckCards[i].IStartDeckAnim(t + 0.2f, s_Const.startAnimStartPosForDeckCards, s_Const.startAnimDeckCardSpeed));
        }
        for (int i = 0; i < count2; i++) {
            float t = (float)i / length * s_Const.startAnimDeckCardDelay;
            topCards[i].SaveStartPos();
            StartCoroutine(topCards[i].IStartDeckAnim(t + 0.3f, s_Const.startAnimStartPosForDeckCards, s_Const.startAnimDeckCardSpeed));
        }
    }

    public void AddToSpecialDeck(s_LevelCard iCard) {
        specialCards.Add(iCard);
    }

    public void RemoveFromSpecialDeck(s_LevelCard iCard) {
        specialCards.Remove(iCard);
    }

    /// <summary>
    /// Calls UpdateCard on every card in the draw, face-up and special lists, in that order.
    /// </summary>
    public void UpdateAllDeckCards() {
        int count = deckCards.Count;
        for (int i = 0; i < count; i++) {
            deckCards[i].UpdateCard();
        }
        count = topCards.Count;
        for (int i = 0; i < count; i++) {
            topCards[i].UpdateCard();
        }
        count = specialCards.Count;
        for (int i = 0; i < count; i++) {
            specialCards[i].UpdateCard();
        }
    }

}
