/*
 * Keeps one group's ordered list of level cards and sets which of them can be clicked. Blocked
 * cards are turned closed and free cards opened, either at once or through coroutines started on
 * this component. Lookups scan the list by position or by each card's indexInGroup.
 */
using System.Collections.Generic;
using UnityEngine;

public class s_Group : MonoBehaviour {
	
    public List<s_LevelCard> cards = new List<s_LevelCard>();

    public s_LevelCard GetLastCard(int offSet) {
        s_LevelCard res = new s_LevelCard();
        // Only the first Count minus offSet entries are scanned. With 5 cards and offSet 1,
        // indexes 0 to 3 are checked. If none of them is non-null, the newly created card is
        // returned instead of a list entry.
        int count = cards.Count - offSet;
        for (int i = 0; i < count; i++) {
            if (cards[i] != null) {
                res = cards[i];
            }
        }

        return res;
    }

    public s_LevelCard GetCardByIndexInGroup(int value) {
        s_LevelCard res = new s_LevelCard();
        int count = cards.Count;
        for (int i = 0; i < count; i++) {
            if (cards[i] != null) {
                // Later matches overwrite earlier ones, so the last card holding that indexInGroup
                // is returned.
                if (cards[i].indexInGroup == value) {
                    res = cards[i];
                }
            }
        }

        return res;
    }

    public int GetIndexFromIndexInGroup(int iIndexInGroup) {
        int i = 0;
        foreach(s_LevelCard card in cards) {
            if (card.indexInGroup == iIndexInGroup) {
                return i;
            }
            i++;
        }
        // A miss returns 0, the same result as a match at the first position.
        return 0;
    }

	public void RecalculateClickableObjects(bool iInstant) {
        int length = cards.Count;
        for (int i = 0; i < length; i++) {
            if (cards[i] != null) {
                bool blocked = cards[i].isBlocked();
                

                if (blocked) {
                    cards[i].Clickable = false;

                    if (iInstant) {
                        cards[i].RotateInstant(TCardStatus.Closed);    
                    }
                    else {
                        // The animated path starts a coroutine only for a card that still needs to
                        // turn and is not already rotating, so repeated calls do not stack
                        // coroutines.
                        if (cards[i].isTurnedOver) {
                            if (! cards[i].isRotating) {
                                StartCoroutine(cards[i].iBackRotate());
                            }
                        }
                    }
                }
                else {
                    cards[i].Clickable = true;

                    if (iInstant) {
                        cards[i].RotateInstant(TCardStatus.Opened);    
                    }
                    else {
                        if (cards[i].status == TCardStatus.Closed) {
                            if (! cards[i].isRotating) {
                                StartCoroutine(cards[i].iRotate(false));
                            }
                        }
                    }
                }

                
            }
        }
    }

    public void RemoveCard(s_LevelCard iLevCard) {
        cards.Remove(iLevCard);
    }

    public void AddCard(s_LevelCard iLevCard) {
        cards.Add(iLevCard);
    }

}
