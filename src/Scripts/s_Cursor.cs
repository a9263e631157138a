/*
 * Moves a cursor object to the mouse's world position and holds one picked item at a time (key,
 * torch, fire, burning torch, asteroid, water, scythe or lamp) as a visible object. Pick hides the
 * clicked level card, keeps it in savedCard, places the matching object on the card icon and sets
 * picked. The Release methods finish a use and recalculate clickable objects. UnPick hides every
 * picked object, clears picked and can put saved cards back as Opened. The static instance is
 * assigned in Start, and the static helpers fall back to doing nothing or returning None while it
 * is null.
 */
using UnityEngine;

public class s_Cursor : MonoBehaviour
{
	public static s_Cursor instance;
	public Transform tr;
	public GameObject cursorObj;
	public GameObject pickedObjects;
	
	public Transform pickedKeyTr;
	public Transform pickedTorchTr;
	public Transform pickedFireTr;
	public Transform pickedBurningTorch;
	public Transform pickedAsteroid;
	public Transform pickedWaterTr;
	public Transform pickedScytheTr;
	public Transform pickedLampTr;
	
	/// <summary>
	/// Pick and PickBonus start a new pick only while this is None; joining a torch and a fire is
	/// the one case that replaces a held item.
	/// </summary>
	public TPickedObject picked = TPickedObject.None;
	/// <summary>
	/// Card whose item is held; when torch and fire are joined, the earlier card moves into
	/// savedCard_additional so both can be released or restored together.
	/// </summary>
	public s_LevelCard savedCard;
	public s_LevelCard savedCard_additional;
	
	private Vector2 mPos = new Vector2();
	
	public static void SetPickedObjectsVisibility(bool value)
	{
		if (instance != null && instance.pickedObjects != null)
		{
			instance.pickedObjects.SetActive(value);
		}
	}
	
	/// <summary>
	/// Returns None when no cursor exists yet, so callers need no null check.
	/// </summary>
	public static TPickedObject GetPickedObjectStatus()
	{
		TPickedObject status = TPickedObject.None;
		if (instance != null)
		{
			status = instance.picked;
		}
		return status;
	}
	
	void Start()
	{
		instance = this;
		SetVisible(s_SaveData.cursor);
	}
	
	public void UpdatePosition(Vector3 v)
	{
		tr.position = v;
	}
	
	public void SetVisible(bool value)
	{
		cursorObj.SetActive(value);
	}
	
	void Update()
	{
		// ScreenToWorldPoint gives a Vector3; storing it in a Vector2 drops z, so the cursor
		// transform ends up at world z 0.
		mPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		UpdatePosition(mPos);
	}
	
	public void PickBonus(int iKind)
	{
		// Only bonus kind 3 has an effect here: it shows the asteroid when nothing is held.
		if (iKind == 3)
		{
			if (picked == TPickedObject.None)
			{
				pickedAsteroid.gameObject.SetActive(true);
				picked = TPickedObject.Asteroid;
			}
		}
	}
	
	public void Pick(s_LevelCard iCard)
	{
		if (iCard.cardInfo.kind == TCardKind.Key)
		{
			if (picked == TPickedObject.None)
			{
				s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_card_pickKey);
				
				savedCard = iCard;
				pickedKeyTr.gameObject.SetActive(true);

				// The picked object starts at the card icon's position and rotation.
				Transform icon = iCard.iconRend.transform;
				pickedKeyTr.position = icon.position;
				pickedKeyTr.rotation = icon.rotation;

				picked = TPickedObject.Key;

				iCard.gameObject.SetActive(false);
			}
		}
		else if (isConnectingTorchAndFire(iCard))
		{
			s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_card_moveBurnedTorch);
			
			// The earlier card is kept in savedCard_additional so ReleaseBurningTorch and UnPick
			// handle both cards.
			savedCard_additional = savedCard;
			savedCard = iCard;
			
			pickedBurningTorch.gameObject.SetActive(true);
			s_CursorLight.instance.BurnedLight(true);
			
			Transform icon = iCard.iconRend.transform;
			pickedBurningTorch.position = icon.position;
			pickedBurningTorch.rotation = icon.rotation;

			picked = TPickedObject.BurningTorch;
	
			iCard.gameObject.SetActive(false);
			pickedTorchTr.gameObject.SetActive(false);
			pickedFireTr.gameObject.SetActive(false);
		}
		else if (iCard.cardInfo.kind == TCardKind.Torch)
		{
			if (picked == TPickedObject.None)
			{
				s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_card_pickTorch);
				
				savedCard = iCard;
				pickedTorchTr.gameObject.SetActive(true);

				Transform icon = iCard.iconRend.transform;
				pickedTorchTr.position = icon.position;
				pickedTorchTr.rotation = icon.rotation;

				picked = TPickedObject.Torch;

				iCard.gameObject.SetActive(false);
			}
		}
		else if (iCard.cardInfo.kind == TCardKind.Fire)
		{
			if (picked == TPickedObject.None)
			{
				s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_card_pickFire);
				
				savedCard = iCard;
				pickedFireTr.gameObject.SetActive(true);

				Transform icon = iCard.iconRend.transform;
				pickedFireTr.position = icon.position;
				pickedFireTr.rotation = icon.rotation;

				picked = TPickedObject.Fire;
				
				iCard.gameObject.SetActive(false);
			}
		}
		else if (iCard.cardInfo.kind == TCardKind.Water)
		{
			if (picked == TPickedObject.None)
			{
				s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_card_pickWater);
				
				savedCard = iCard;
				pickedWaterTr.gameObject.SetActive(true);

				Transform icon = iCard.iconRend.transform;
				pickedWaterTr.position = icon.position;

				picked = TPickedObject.Water;

				iCard.gameObject.SetActive(false);
			}
		}
		else if (iCard.cardInfo.kind == TCardKind.Scythe)
		{
			if (picked == TPickedObject.None)
			{
				s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_card_pickScythe);
				
				savedCard = iCard;
				pickedScytheTr.gameObject.SetActive(true);

				Transform icon = iCard.iconRend.transform;
				pickedScytheTr.position = icon.position;

				picked = TPickedObject.Scythe;

				iCard.gameObject.SetActive(false);
			}
		}
		else if (iCard.cardInfo.kind == TCardKind.Lamp)
		{
			if (picked == TPickedObject.None)
			{
				s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_card_pickLamp);
				
				savedCard = iCard;
				pickedLampTr.gameObject.SetActive(true);

				Transform icon = iCard.iconRend.transform;
				pickedLampTr.position = icon.position;

				picked = TPickedObject.Lamp;

				iCard.gameObject.SetActive(false);
			}
		}
		
		// Runs after every call, even when no branch matched or nothing was picked.
		s_Common.HideCursor();
	}
	
	private bool isConnectingTorchAndFire(s_LevelCard iCard)
	{
		// False when nothing is saved; otherwise true only for a torch/fire pair in either order.
		if (savedCard != null)
		{
			return ((iCard.cardInfo.kind == TCardKind.Torch && savedCard.cardInfo.kind == TCardKind.Fire)
				|| (iCard.cardInfo.kind == TCardKind.Fire && savedCard.cardInfo.kind == TCardKind.Torch));
		}
		else
		{
			return false;
		}
	}
	
	
	public void ReleasePickedKey()
	{
		// Each release resets the player's move timer to moveTime.
		s_Player.time = s_Const.moveTime;
		
		if (savedCard != null)
		{
			savedCard.iconRend.gameObject.SetActive(true);
		}
		
		// picked stays on the held kind here; only UnPick sets it back to None.
		picked = TPickedObject.Key;
		
		savedCard.gameObject.SetActive(false);
		
		// The used card stays hidden and is marked DeckOpened, not Opened as UnPick restores.
		savedCard.status = TCardStatus.DeckOpened;
		savedCard = null;
		
		s_Level.instance.RecalculateClickableObjects(false);
	}
	
	public void ReleaseBurningTorch()
	{
		s_Player.time = s_Const.moveTime;
		
		s_Audio.instance.StopSfx(s_Audio.instance.sfx.sfx_card_moveBurnedTorch);
		
		// The undo entry is recorded before statuses change, so it stores the clicked card's
		// pre-use status and the partner card as savedCard.
		s_Game.instance.sUndo.Add(savedCard, savedCard_additional, -1);
		
		if (savedCard != null)
		{
			savedCard.iconRend.gameObject.SetActive(true);
			savedCard.gameObject.SetActive(false);
			
			savedCard.status = TCardStatus.DeckOpened;
		}
		if (savedCard_additional != null)
		{
			savedCard_additional.iconRend.gameObject.SetActive(true);
			savedCard_additional.gameObject.SetActive(false);
			savedCard_additional.status = TCardStatus.DeckOpened;
		}
	
		savedCard = null;
		savedCard_additional = null;
		
		s_Level.instance.RecalculateClickableObjects(false);
		
		s_CursorLight.instance.BurnedLight(false);
	}
	
	public void ReleasePickedWater()
	{
		s_Player.time = s_Const.moveTime;
		
		if (savedCard != null)
		{
			savedCard.iconRend.gameObject.SetActive(true);
		}
		
		picked = TPickedObject.Water;
		
		savedCard.gameObject.SetActive(false);
		savedCard.status = TCardStatus.DeckOpened;
		savedCard = null;
		
		s_Level.instance.RecalculateClickableObjects(false);
	}
	
	public void ReleasePickedScythe()
	{
		s_Player.time = s_Const.moveTime;
		
		if (savedCard != null)
		{
			savedCard.iconRend.gameObject.SetActive(true);
		}
		
		picked = TPickedObject.Scythe;
		
		//------ kill card
		savedCard.InstantKill();
		savedCard = null;
		
		s_Level.instance.RecalculateClickableObjects(false);
	}
	
	public void ReleasePickedLamp()
	{
		s_Player.time = s_Const.moveTime;
		
		// As with the burning torch, the snapshot is taken before the card is changed.
		s_Game.instance.sUndo.Add(savedCard, savedCard_additional, -1);
		
		if (savedCard != null)
		{
			savedCard.iconRend.gameObject.SetActive(true);
		}
		
		picked = TPickedObject.Lamp;
		
		//------ kill card
		savedCard.InstantKill();
		savedCard = null;
		
		s_Level.instance.RecalculateClickableObjects(false);
	}
	
	
	/// <summary>
	/// With restoreSaved false the saved references are dropped without showing the cards again, so
	/// they remain hidden.
	/// </summary>
	public void UnPick(bool restoreSaved = true)
	{
		s_Audio.instance.StopSfx(s_Audio.instance.sfx.sfx_card_moveBurnedTorch);
		
		pickedKeyTr.gameObject.SetActive(false);
		pickedTorchTr.gameObject.SetActive(false);
		pickedFireTr.gameObject.SetActive(false);
		pickedBurningTorch.gameObject.SetActive(false);
		pickedAsteroid.gameObject.SetActive(false);
		pickedWaterTr.gameObject.SetActive(false);
		pickedScytheTr.gameObject.SetActive(false);
		pickedLampTr.gameObject.SetActive(false);
		
		// Uses the same saved cursor setting that Start passes to SetVisible.
		s_Common.ChangeCursor(s_SaveData.cursor);
		
		s_CursorLight.instance.BurnedLight(false);
		
		picked = TPickedObject.None;
		
		if (savedCard != null)
		{
			if (restoreSaved)
			{
				savedCard.status = TCardStatus.Opened;
				savedCard.gameObject.SetActive(true);
				s_Level.instance.RecalculateClickableObjects(false);
			}
			
			savedCard = null;
		}
		
		if (savedCard_additional != null)
		{
			if (restoreSaved)
			{
				savedCard_additional.status = TCardStatus.Opened;
				savedCard_additional.gameObject.SetActive(true);
				s_Level.instance.RecalculateClickableObjects(false);
			}
			
			savedCard_additional = null;
		}
	}
}
