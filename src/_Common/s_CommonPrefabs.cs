using UnityEngine;

// префабы, общие для всех сцен
public class s_CommonPrefabs : MonoBehaviour
{
	public TMessages messages;
	public s_Dialog[] dialogs;
	public TTutorialsPrefabs tutorials;
	public GameObject pNewAward;
	public Sprite[] pTutorialTemplateSprites;
	public Sprite[] pDialogsTemplateSprites;
	public s_Button[] buttonTemplates = new s_Button[0];

	// шаблон кнопки по номеру (null - нет такого)
	public s_Button GetButtonTemplate(int iTemplate)
	{
		// Null entries are skipped and the first match wins. An empty array gives null.
		foreach (s_Button button in buttonTemplates)
		{
			if (button != null && button.template == iTemplate) return button;
		}
		return null;
	}
}
