/*
 * Clears the parent card's animating and burned flags, then redraws it.
 */
using UnityEngine;

/// <summary>Анимация выдувания огня</summary>
public class s_BlowOutCardAnim : MonoBehaviour {
	public s_LevelCard parentCard;
	
	public void FinishAnim() {
		parentCard.isAnimating = false;
		parentCard.cardInfo.burned = false;
		parentCard.UpdateCard();
	}
}
