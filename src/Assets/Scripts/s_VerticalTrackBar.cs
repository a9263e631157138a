using UnityEngine;
using UnityEngine.UI;

public class s_VerticalTrackBar : MonoBehaviour
{

	public static int draged_object = -1;

	private float dragLength;

	public int dragIndex;

	public TRange dragRange = new TRange(-1.48f,2.14f);

	public GameObject drag;

	public s_ChoosePlayer sCP;

	private Transform trDrag;

    // Start is called before the first frame update
    void Start()
    {
		Init ();
    }

	public void Init() {
		trDrag = drag.transform;
		// With the default range, the length is 2.14 - (-1.48) = 3.62.
		dragLength = dragRange.Max - dragRange.Min;
		switch (dragIndex) {
		case 0:
			trDrag.localPosition = new Vector3 (trDrag.localPosition.x, dragRange.Max, trDrag.localPosition.z);
			break;
		case 1:
			trDrag.localPosition = new Vector3 (trDrag.localPosition.x, dragRange.Max, trDrag.localPosition.z);
			break;
		}
		UpdateDrag ();
	}

	public void UpdateMouse(Vector3 v) {
		// A press claims the drag, shrinks the handle to 0.9 and plays a click, but does not move
		// it until the next call.
		if (Input.GetMouseButtonDown (0)) {
			draged_object = dragIndex;
			trDrag.localScale = new Vector3 (0.9f,0.9f,1);
			s_Audio.instance.PlaySfx (s_Audio.instance.sfx.sfx_button_click);
			return;
		}
		if (draged_object == dragIndex) {
			UpdatePos (v);
		}
	}

	void Update() {
		// Any release, from any slider, frees the drag and restores the scale.
		if (Input.GetMouseButtonUp (0)) {
			trDrag.localScale = new Vector3 (1,1,1);
			draged_object = -1;
		}
		if (draged_object == -1) {
			// проверяем скролл колеса мыши
			float sc = Input.GetAxis("Mouse ScrollWheel");
			if (sc > 0.1f) {
				ScrollUp ();
			}
			if (sc < -0.1f) {
				ScrollDown ();
			}
		}
	}

	private void UpdatePos(Vector3 pos) {
		// The handle follows the pointer's world y, then is clamped to the range in local space
		// before the list is updated.
		trDrag.position = new Vector3 (trDrag.position.x, pos.y, trDrag.position.z);
		Vector3 v = trDrag.localPosition;
		if (v.y < dragRange.Min) {
			trDrag.localPosition = new Vector3 (trDrag.localPosition.x, dragRange.Min,trDrag.localPosition.z);
		} else {
			if (v.y > dragRange.Max) {
				trDrag.localPosition = new Vector3 (trDrag.localPosition.x, dragRange.Max,trDrag.localPosition.z);
			}
		}
		UpdateDrag ();
	}

	private void ScrollDown() {
		switch (dragIndex) {
		case 0:
			// скроллим список
			if (s_ChoosePlayer.instance != null) {
				// есть ли что скроллить
				int scrollSize = sCP.names.Count;
				int scrollWindow = s_ChoosePlayer.instance.count;
				if (scrollSize > scrollWindow) {
					// работаем со списком
					int minLine = sCP.GetMinLine();
					minLine++;
					if (minLine > scrollSize-scrollWindow) {
						minLine = scrollSize-scrollWindow;
					}
					sCP.UpdatePageLines (minLine);
					// обновляем ползунок
					float f = ((float)minLine) / ((float)(scrollSize-scrollWindow));
					float y = dragRange.Min + dragLength * (1.0f-f);
					trDrag.localPosition = new Vector3 (trDrag.localPosition.x, y, trDrag.localPosition.z);
				}
			}
			break;
		case 1:
			break;
		}
	}

	private void ScrollUp() {
		switch (dragIndex) {
		case 0:
			// скроллим список
			if (s_ChoosePlayer.instance != null) {
				// есть ли что скроллить
				int scrollSize = sCP.names.Count;
				int scrollWindow = s_ChoosePlayer.instance.count;
				if (scrollSize > scrollWindow) {
					// работаем со списком
					int minLine = sCP.GetMinLine();
					minLine--;
					// Moves one line earlier, floored at 0, and places the handle with the same
					// formula.
					if (minLine < 0) {
						minLine = 0;
					}
					sCP.UpdatePageLines (minLine);
					// обновляем ползунок
					float f = ((float)minLine) / ((float)(scrollSize-scrollWindow));
					float y = dragRange.Min + dragLength * (1.0f-f);
					trDrag.localPosition = new Vector3 (trDrag.localPosition.x, y, trDrag.localPosition.z);
				}
			}
			break;
		case 1:
			break;
		}
	}

	private void UpdateDrag() {
		switch (dragIndex) {
		case 0:
			// скроллим список
			if (s_ChoosePlayer.instance != null) {
				// есть ли что скроллить
				int scrollSize = sCP.names.Count;
				int scrollWindow = s_ChoosePlayer.instance.count;
				if (scrollSize > scrollWindow) {
					// работаем со списком
					float f = 1.0f - (trDrag.localPosition.y - dragRange.Min) / dragLength;
					int minLine = Mathf.RoundToInt(f * (scrollSize-scrollWindow));
					if (minLine < 0) {
						minLine = 0;
					}
					if (minLine > scrollSize-scrollWindow) {
						minLine = scrollSize-scrollWindow;
					}
					sCP.UpdatePageLines (minLine);
				}
			}
			break;
		case 1:
			break;
		}
	}

}
