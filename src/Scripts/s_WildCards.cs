/*
 * Lays out wild cards in a fanned row under this transform and mirrors their numbers into the save
 * data for the current difficulty. Slots 0 to 6 come from fixed position and rotation tables, and
 * higher indices continue the last step. CreateCard spawns a card and animates it into its slot.
 * Undo uses RemoveCard and AddToDeck, and GroupCardsLeft re-packs the listed cards into slots 0 to
 * n-1.
 */
using UnityEngine;
using System.Collections.Generic;

public class s_WildCards : MonoBehaviour
{
	public bool isWildAnimationNow;
	
	private Vector3[] positions = new Vector3[] {
		new Vector3(0.29f, -0.01f, 0.0f),
		new Vector3(0.47f, -0.02f, -0.01f),
		new Vector3(0.64f, -0.06f, -0.02f),
		new Vector3(0.80f, -0.15f, -0.03f),
		new Vector3(0.95f, -0.25f, -0.04f),
		new Vector3(1.08f, -0.38f, -0.05f),
		new Vector3(1.19f, -0.54f, -0.06f),
	};
	
	private Vector3[] rotations = new Vector3[] {
		new Vector3(0.0f, 0.0f, 30.0f),
		new Vector3(0.0f, 0.0f, 20.0f),
		new Vector3(0.0f, 0.0f, 10.0f),
		new Vector3(0.0f, 0.0f, 0.0f),
		new Vector3(0.0f, 0.0f, -10.0f),
		new Vector3(0.0f, 0.0f, -20.0f),
		new Vector3(0.0f, 0.0f, -30.0f),
	};
	
	private List<s_LevelCard> wildCards = new List<s_LevelCard>();
	
	public void CreateCard(TCardInfo iCardInfo, int iIndex)
	{
		Vector3 position = GetPositionFor(iIndex);
		Vector3 rotation = GetRotationFor(iIndex);
		s_Prefabs prefabs = s_Prefabs.instance;
		
		GameObject card = Instantiate(prefabs.pDeckCard, transform.position, Quaternion.identity);
			
		s_LevelCard levelCard = card.GetComponent<s_LevelCard>();
		card.transform.parent = transform;
		card.transform.localPosition = position;
		
		// Y is fixed at 90 degrees; x is 0 in every table entry, so only the z tilt varies per
		// slot.
		card.transform.eulerAngles = new Vector3(rotation.x, 90.0f, rotation.z);
		card.name = "wildCard";
		
		if (levelCard != null)
		{
			levelCard.SaveCardTrStartPosLocal();
			levelCard.UpdateWildIndex(iIndex);
			levelCard.AssignCardInfo(iCardInfo);
			levelCard.RotateInstant(TCardStatus.WildInDeck, false);
			
			// The new card animates from slot 0's position to its own slot.
			StartCoroutine(levelCard.IStartWildAnim(positions[0], position));
		}
		
		wildCards.Add(levelCard);
	}
	
	private Vector3 GetPositionFor(int iIndex)
	{
		Vector3 position = new Vector3();
		
		if (iIndex < 7)
		{
			position = positions[iIndex];
		}
		else
		{
			// Past slot 6 the last gap repeats. For index 8, add is 2, so the position is
			// positions[6] + 2*(0.11, -0.16, -0.01) = (1.41, -0.86, -0.08).
			int add = iIndex - 6;
			
			int last = positions.Length - 1;
			Vector3 dif = positions[last] - positions[last-1];
			position = positions[last] + dif*add;
		}
		
		return position;
	}
	
	private Vector3 GetRotationFor(int iIndex)
	{
		Vector3 rotation = new Vector3();
		
		if (iIndex < 7)
		{
			rotation = rotations[iIndex];
		}
		else
		{
			// Index 8 gives rotation z = -30 + 2*(-10) = -50.
			int add = iIndex - 6;
			
			int last = rotations.Length - 1;
			Vector3 dif = rotations[last] - rotations[last-1];
			rotation = rotations[last] + dif*add;
		}
		
		return rotation;
	}
	
	/// <summary>
	/// The count is the next free index, so this is the world position of the slot the next card
	/// would take; the local offset is added without applying this transform's rotation or scale.
	/// </summary>
	public Vector3 GetLastPosition()
	{
		int count = wildCards.Count;
		return transform.position + GetPositionFor(count);
	}
	
	public Vector3 GetLastRotation()
	{
		int count = wildCards.Count;
		return transform.eulerAngles + GetRotationFor(count);
	}
	
	public int GetLastIndex()
	{
		int count = wildCards.Count;
		return count;
	}
	
	public void RemoveCard(s_LevelCard iLevCard)
	{
		// The save-list index comes from the card's sibling index under its parent.
		int index = iLevCard.transform.GetSiblingIndex();
		s_Player.saveData.data[s_Player.saveData.difficulty].wildCards.RemoveAt(index);
		
		wildCards.Remove(iLevCard);
	}
	
	public void AddToDeck(s_LevelCard iCard)
	{
		s_Player.saveData.data[s_Player.saveData.difficulty].wildCards.Add(iCard.cardInfo.number);
		wildCards.Add(iCard);
	}
	
	public void GroupCardsLeft()
	{
		int count = wildCards.Count;
		for (int i=0; i<count; i++)
		{
			wildCards[i].UpdateWildIndex(i);
			
			Vector3 position = GetPositionFor(i);
			Vector3 rotation = GetRotationFor(i);
			
			StartCoroutine(wildCards[i].IGroupWildAnim(position, rotation));
		}
	}
	
	/// <summary>
	/// Rebuilds the save list from scratch in the current row order.
	/// </summary>
	public void SaveWildCardsToData()
	{
		int count = wildCards.Count;
		s_Player.saveData.data[s_Player.saveData.difficulty].wildCards.Clear();
		for (int i=0; i<count; i++)
		{
			s_Player.saveData.data[s_Player.saveData.difficulty].wildCards.Add(wildCards[i].cardInfo.number);
		}
	}
}
