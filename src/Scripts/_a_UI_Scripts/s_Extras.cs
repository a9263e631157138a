/*
 * Global entry point for the extras menu; Awake publishes the instance. Each Open_ method closes
 * the main extras panel, passing false rather than the true that Close passes, and then opens one
 * sub-section.
 */
using UnityEngine;

public class s_Extras : MonoBehaviour {
	
	public static s_Extras instance;
	public s_Extras_panel extrasPanel;
	public s_Extras_OST extrasOST;
	public s_Extras_Wallpapers extrasWallpapers;
	public s_Extras_characters extrasCharacters;

	void Awake () {
		instance = this;
	}

	

	public void Open () {
		extrasPanel.Open();
	}

	public void Close () {
		extrasPanel.Close(true);
	}

	public void Open_OST () {
		extrasPanel.Close(false);
		extrasOST.Open();
	}

	public void Open_Wallpapers () {
		extrasPanel.Close(false);
		extrasWallpapers.Open();
	}

	public void Open_Characters () {
		extrasPanel.Close(false);
		extrasCharacters.Open();
	}
}
