/*
 * Ends a card's unlock step: it clears isAnimating, removes one lock and refreshes the card, and
 * on the last lock counts the unlock in save data and checks awards.
 */
using UnityEngine;

public class s_UnlockCardAnim : MonoBehaviour
{
	public s_LevelCard parentCard;
	
	public void FinishAnim()
	{
		parentCard.isAnimating = false;
		parentCard.cardInfo.locked--;
		parentCard.UpdateCard();
		
		s_Tutorial.CheckForTutorialAction(TTutorialAction.WaitForCardUnlock);
		
		if (parentCard.cardInfo.locked <= 0) {
			s_Player.saveData.data[s_Player.saveData.difficulty].cardsUnlocked++;
			
			s_Awards.CheckForNewAwards(null);
		}
	}
} //endOfClass s_UnlockCardAnim
