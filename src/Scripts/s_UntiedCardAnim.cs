/*
 * Clears the parent card's isAnimating flag, which lets Undo act on it again.
 */
using UnityEngine;

public class s_UntiedCardAnim : MonoBehaviour
{
	public s_LevelCard parentCard;
	
	public void FinishAnim()
	{
		parentCard.isAnimating = false;
	}
} //endOfClass s_UntiedCardAnim
