/*
 * Horizontal slider handle for one volume setting, picked by dragIndex: 0 is music, 1 is sfx, 2 is
 * ambience. Init places the handle from the saved 0..1 value. UpdateMouse receives a world-space
 * point; a press starts the drag, and later calls move the handle while this bar is the one being
 * dragged. Update ends the drag on mouse release. UpdateDrag turns the handle's local x back into
 * the saved value and refreshes the audio volume.
 */
using UnityEngine;

public class s_HorizontalTrackBar : MonoBehaviour
{
	/// <summary>
	/// The default length is 3.62. A value of 0.5 gives x = -1.48 + 0.5 * 3.62 = 0.33.
	/// </summary>
	public TRange dragRange = new TRange(-1.48f, 2.14f);
	private float dragLength;
	public int dragIndex;
	/// <summary>
	/// Shared by all track bars, so only one is dragged at a time. -1 means none.
	/// </summary>
	public static int draged_object = -1;	
	public GameObject drag;
	public s_Options sOptions;
	
	private Transform trDrag;
		
	/*==============================*/
	
	void Start()
	{
		Init();
	}
	
	public void Init()
	{
		trDrag = drag.transform;
		dragLength = dragRange.Max - dragRange.Min;
		
		switch (dragIndex)
		{
		case 0:
			float newPosX0 = dragRange.Min + s_SaveData.music * dragLength;
			trDrag.localPosition = new Vector3(newPosX0, trDrag.localPosition.y, trDrag.localPosition.z);
			break;
		case 1:
			float newPosX1 = dragRange.Min + s_SaveData.sfx * dragLength;
			trDrag.localPosition = new Vector3(newPosX1, trDrag.localPosition.y, trDrag.localPosition.z);
			break;
		case 2:
			float newPosX2 = dragRange.Min + s_SaveData.ambience * dragLength;
			trDrag.localPosition = new Vector3(newPosX2, trDrag.localPosition.y, trDrag.localPosition.z);
			break;
		}
		// Writes the value back from the placed handle and applies the volume.
		UpdateDrag();
	}
	
	public void UpdateMouse(Vector3 v)
	{
		// A press marks this bar as dragged, shrinks the handle and plays a click sound.
		if (Input.GetMouseButtonDown(0))
		{
			draged_object = dragIndex;
			trDrag.localScale = new Vector3(0.9f, 0.9f, 1.0f);
			s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_button_click);
		}
		else if (draged_object == dragIndex)
		{
			UpdatePos(v);
		}
	}
	
	void Update() 
	{
		// Every bar clears the shared drag state on release.
		if (Input.GetMouseButtonUp(0))
		{
			trDrag.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			draged_object = -1;
		}
	}
 
	void UpdatePos(Vector3 pos)
	{		
		// Only world x follows the pointer. The local x is then clamped to the range.
		trDrag.position = new Vector3(pos.x, trDrag.position.y, trDrag.position.z);
		
		Vector3 trDragLocalPos = trDrag.localPosition;
		if (trDragLocalPos.x < dragRange.Min)
		{
			trDrag.localPosition = new Vector3(dragRange.Min, trDrag.localPosition.y, trDrag.localPosition.z);
		}
		else if (trDragLocalPos.x > dragRange.Max)
		{
			trDrag.localPosition = new Vector3(dragRange.Max, trDrag.localPosition.y, trDrag.localPosition.z);
		}
		
		UpdateDrag();
	}
	
	void UpdateDrag()
	{
		switch (dragIndex)
		{
		case 0:			
			// Example: x = 2.14 gives (2.14 + 1.48) / 3.62 = 1. The clamp keeps dragged values
			// within 0..1.
			float musicValue = (trDrag.localPosition.x - dragRange.Min) / dragLength;
			s_SaveData.music = musicValue;
			s_Audio.instance.UpdateVolume();
			break;
		case 1:
			float sfxValue = (trDrag.localPosition.x - dragRange.Min) / dragLength;
			s_SaveData.sfx = sfxValue;
			s_Audio.instance.UpdateVolume();
			break;
		case 2:
			float ambienceValue = (trDrag.localPosition.x - dragRange.Min) / dragLength;
			s_SaveData.ambience = ambienceValue;
			s_Audio.instance.UpdateVolume();
			break;
		}
	}
}
