/*
 * Keeps a stack of TUndoMove snapshots and rolls back the newest one. Add captures the card's
 * status, transform, lock, armor and burn state, the game's combo and multiplier, and the level's
 * blocked, tied, armored, wrapped and misted cards plus active mist clouds. Undo acts only when
 * undos remain and no spider, roots, mist or card animation runs. It chooses a restore path by
 * bonus index, by a group parent, by a closed-deck status or by the wild-card row. DecreaseByKind
 * lowers stored blocked or tied counters for Axe or Scissors kinds.
 */
using UnityEngine;
using System.Collections.Generic;

public class s_Undo : MonoBehaviour
{
	private List<TUndoMove> undo = new List<TUndoMove>();
	
	/// <summary>
	/// Must run before the move changes the card, because status, transform and cardInfo are read
	/// now. iBonusIndex 0 marks a bonus-0 move, and -1 a normal one.
	/// </summary>
	public void Add(s_LevelCard iCard, s_LevelCard iSavedCard = null, int iBonusIndex = -1)
	{
		TUndoMove move = new TUndoMove();
		
		move.bonusIndex = iBonusIndex;
		move.sLevCard = iCard;
		move.status = iCard.status;
		move.blockedCards = s_Level.instance.GetBlockedCards();
		move.tiedCards = s_Level.instance.GetTiedCards();
		move.armoredCards = s_Level.instance.GetArmoredCards();
		move.wrappedCards = s_Level.instance.GetWrappedCards();
		move.mistedCards = s_Level.instance.GetMistedCards();
		move.savedMists = s_Mists.GetActiveClouds();
		move.locked = iCard.cardInfo.locked;
		move.armor = iCard.cardInfo.armor;
		move.burned = iCard.cardInfo.burned;
		move.savedCard = iSavedCard;
		move.parent = iCard.transform.parent;
		move.position = iCard.transform.position;
		move.rotation = iCard.transform.rotation;
		move.scale = iCard.transform.localScale;
		move.z = iCard.z;
		move.combo = s_Game.instance.combo;
		move.multiplier = s_Game.instance.multiplier;
		move.cc_number = iCard.cardInfo.number;
		move.cc_suit = iCard.cardInfo.suit;
		
		undo.Add(move);
	}
	
	/// <summary>
	/// Each early return leaves the stack and undosLeft untouched.
	/// </summary>
	public void Undo()
	{
		if (s_Game.instance.undosLeft <= 0)
		{
			return;
		}
		
		if (s_Spider.isSpiderAnimNow()
		|| s_Roots.isRootsAnimNow()
		|| s_Mists.isMistAnimNow())
		{
			return;
		}
		
		int count = undo.Count;
		if (count <= 0) {
			return;
		}
		
		s_LevelCard card = undo[count-1].sLevCard;
		if (card == null) {
			return;
		}
		if (card.isAnimating) {
			return;
		}
		
		s_Game.instance.combo = undo[count-1].combo;
		s_Game.instance.sGui.comboCaption.text = s_Game.instance.combo.ToString();
		s_Game.instance.multiplier = undo[count-1].multiplier;
		// N1 shows one decimal place, e.g. a multiplier of 2 displays as 2.0.
		s_Game.instance.sGui.multiplierCaption.text = s_Game.instance.multiplier.ToString("N1");
		
		card.status = undo[count-1].status;
		card.transform.parent = undo[count-1].parent;
		card.cardInfo.locked = undo[count-1].locked;
		card.cardInfo.armor = undo[count-1].armor;
		// locked counts remaining locks. Level i plays the idle clip of lockedObjs[i-1]; for
		// example, locked 2 uses lockedObjs[1] and card_locked_idle_1.
		if (card.cardInfo.locked > 0)
		{
			int i = card.cardInfo.locked;
			
			Animation anim = card.lockedObjs[i-1].GetComponent<Animation>();
			anim.Play(string.Format("card_locked_idle_{0}", i-1));
		}
		
		card.cardInfo.burned = undo[count-1].burned;
		if (card.cardInfo.burned)
		{
			Animation anim = card.burnedObj.GetComponent<Animation>();
			anim.Play("burned_card_idle_0");
		}
		
		// The parent restored above selects the path: a group parent means the card came from the
		// level layout.
		s_Group oldGroup = card.transform.parent.GetComponent<s_Group>();
		
		// Bonus 0 had rewritten the top deck card. Its saved number and suit go back onto the
		// current top card as a Default card, with freezed cleared only around UpdateCard, and
		// bonus 0 progress refills to 1.
		if (undo[count-1].bonusIndex == 0)
		{
			s_LevelCard topCard = s_Game.instance.sDeck.GetTopCard();
			if (topCard != null)
			{
				
				bool saveFreezed = topCard.cardInfo.freezed;
				topCard.cardInfo.freezed = false;
				topCard.cardInfo.number = undo[count-1].cc_number;
				topCard.cardInfo.suit = undo[count-1].cc_suit;
				topCard.cardInfo.kind = TCardKind.Default;
				topCard.UpdateCard();
				topCard.cardInfo.freezed = saveFreezed;
				undo.RemoveAt(count-1);
				
				s_Player.saveData.data[s_Player.saveData.difficulty].bonuses[0] = 1.0f;
				s_Game.instance.sGui.bonuses[0].SetProgressInstant(1.0f);
				s_Game.instance.undosLeft--;
				s_Game.instance.sGui.SetUndoButtonCaption(s_Game.instance.undosLeft);
				s_Game.instance.CheckForCombo(TEventName.onUndo);
				s_Game.instance.sGui.cardsLeftCaption.text = s_Game.instance.sDeck.GetCardsLeft().ToString();
			}
		}
		else if (oldGroup != null)
		{
			// The card rejoins its group only if it was neither locked nor burned in the snapshot
			// and is not blocked now.
			if (undo[count-1].locked <= 0 && !card.isBlocked())
			{
				if (!undo[count-1].burned)
				{
					oldGroup.AddCard(card);
				}
			}
			s_Level.instance.RestoreBlockedCards(undo[count-1].blockedCards);
			s_Level.instance.RestoreTiedCards(undo[count-1].tiedCards);
			s_Level.instance.RestoreArmoredCards(undo[count-1].armoredCards);
			s_Level.instance.RestoreWrappedCards(undo[count-1].wrappedCards);
			s_Level.instance.RestoreMistedCards(undo[count-1].mistedCards);
			s_Mists.RestoreUndoClouds(undo[count-1].savedMists);
			
			// Plain moves animate back through IUndoLevelCard. Lock or burn hits, torch/fire and
			// lamp uses refresh in place and reopen the partner savedCard instead.
			if (undo[count-1].locked <= 0 && !undo[count-1].burned
			&& card.cardInfo.kind != TCardKind.Torch
			&& card.cardInfo.kind != TCardKind.Fire
			&& card.cardInfo.kind != TCardKind.Lamp
			&& undo[count-1].bonusIndex == -1)
			{
				StartCoroutine(card.IUndoLevelCard(undo[count-1]));
			}
			else if (undo[count-1].locked > 0 || undo[count-1].burned)
			{
				card.UpdateCard();
				
				if (undo[count-1].savedCard != null)
				{
					undo[count-1].savedCard.gameObject.SetActive(true);
					undo[count-1].savedCard.status = TCardStatus.Opened;
				}
			}
			else if (card.cardInfo.kind == TCardKind.Torch
			|| card.cardInfo.kind == TCardKind.Fire)
			{
				card.gameObject.SetActive(true);
				card.status = TCardStatus.Opened;
				
				card.UpdateCard();
				
				if (undo[count-1].savedCard != null)
				{
					undo[count-1].savedCard.gameObject.SetActive(true);
					undo[count-1].savedCard.status = TCardStatus.Opened;
				}
				
				if (s_Spider.instance != null)
				{
					s_Spider.instance.gameObject.SetActive(true);
					s_Spider.instance.InstantShow();
				}
			}
			else if (card.cardInfo.kind == TCardKind.Lamp)
			{
				card.gameObject.SetActive(true);
				card.status = TCardStatus.Opened;
				
				card.UpdateCard();
				
				if (undo[count-1].savedCard != null)
				{
					undo[count-1].savedCard.gameObject.SetActive(true);
					undo[count-1].savedCard.status = TCardStatus.Opened;
				}
			}
			
			// Wild cards get z 500 and leave the wild row; other cards come off the top deck pile,
			// which is then re-sorted.
			if (card.cardInfo.kind == TCardKind.Wild)
			{
				card.UpdateZ(500);
				s_Game.instance.sWildCards.RemoveCard(card);
			}
			else
			{
				s_Game.instance.sDeck.RemoveFromTop(card);
				s_Game.instance.sDeck.SortTopDeck();
			}
			
			// Whatever card is now on top becomes the active DeckOpened card.
			s_LevelCard topCard = s_Game.instance.sDeck.GetTopCard();
			if (topCard != null)
			{
				topCard.status = TCardStatus.DeckOpened;
			}
			
			s_Level.instance.RecalculateClickableObjects(false);
			
			undo.RemoveAt(count-1);
			s_Game.instance.undosLeft--;
			s_Game.instance.sGui.SetUndoButtonCaption(s_Game.instance.undosLeft);
			s_Game.instance.CheckForCombo(TEventName.onUndo);
			
			s_Game.instance.sGui.comboCaption.text = s_Game.instance.combo.ToString();
		}
		else if (card.status == TCardStatus.DeckClosed)
		{
			if (s_Game.instance.sDeck.GetCardsLeft() <= 0)
			{
				s_Game.instance.sGui.ButtonFade(s_Game.instance.sGui.finishButton, false, 1.5f);
			}
			
			s_Game.instance.sDeck.AddToDeck(card);
			StartCoroutine(card.IUndoDeckCard(undo[count-1]));
			s_Game.instance.sDeck.RemoveFromTop(card);
			s_Level.instance.RecalculateClickableObjects(false);
			s_Game.instance.sDeck.SortTopDeck();
			
			
			undo.RemoveAt(count-1);
			s_Game.instance.undosLeft--;
			s_Game.instance.sGui.SetUndoButtonCaption(s_Game.instance.undosLeft);
			s_Game.instance.CheckForCombo(TEventName.onUndo);
			s_Game.instance.sGui.cardsLeftCaption.text = s_Game.instance.sDeck.GetCardsLeft().ToString();
		}
		else if (card.status == TCardStatus.WildInDeck && !s_Game.instance.sWildCards.isWildAnimationNow)
		{
			StartCoroutine(card.IUndoWildCard(undo[count-1],
				s_Game.instance.sWildCards.GetLastPosition(),
				s_Game.instance.sWildCards.GetLastRotation()));
			s_Game.instance.sWildCards.AddToDeck(card);
			
			s_Game.instance.sDeck.RemoveFromTop(card);
			
			s_LevelCard topCard = s_Game.instance.sDeck.GetTopCard();
			if (topCard != null)
			{
				topCard.status = TCardStatus.DeckOpened;
			}
			
			s_Level.instance.RecalculateClickableObjects(false);
			s_Game.instance.sDeck.SortTopDeck();
			
			undo.RemoveAt(count-1);
			s_Game.instance.undosLeft--;
			s_Game.instance.sGui.SetUndoButtonCaption(s_Game.instance.undosLeft);
			s_Game.instance.CheckForCombo(TEventName.onUndo);
		}
	}
	
	public void ClearAll()
	{
		undo.Clear();
	}
	
	/// <summary>
	/// Only Axe and Scissors change stored data; other kinds are ignored.
	/// </summary>
	public void DecreaseByKind(TCardKind iKind)
	{
		if (iKind == TCardKind.Axe)
		{
			DecreaseAllBlockedCards();
		}
		else if (iKind == TCardKind.Scissors)
		{
			DecreaseAllTiedCards();
		}
	}
	
	/// <summary>
	/// Lowers every positive blocked counter in every stored snapshot by one, never below zero.
	/// Each element is read into a local, decremented and written back at index j.
	/// </summary>
	public void DecreaseAllBlockedCards()
	{
		int count = undo.Count;
		if (count > 0) {
			for (int i=0; i<count; i++) {
				if (undo[i].blockedCards != null) {
					int count2 = undo[i].blockedCards.Count;
					for (int j=0; j<count2; j++) {
						if (undo[i].blockedCards[j].blocked > 0) {
							TUndoBlocked blocked = undo[i].blockedCards[j];
							blocked.blocked--;
							undo[i].blockedCards[j] = blocked;
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Same walk as DecreaseAllBlockedCards, applied to tied counters.
	/// </summary>
	public void DecreaseAllTiedCards()
	{
		int count = undo.Count;
		if (count > 0) {
			for (int i=0; i<count; i++) {
				if (undo[i].tiedCards != null) {
					int count2 = undo[i].tiedCards.Count;
					for (int j=0; j<count2; j++) {
						if (undo[i].tiedCards[j].tied > 0) {
							TUndoTied tied = undo[i].tiedCards[j];
							tied.tied--;
							undo[i].tiedCards[j] = tied;
						}
					}
				}
			}
		}
	}
}
