/*
 * Moves the game window through Win32. SetPosition finds the window by the title in
 * s_Const.appWindowName and places it, and CenteringWindow centres it on the current display
 * resolution.
 */
using System.Runtime.InteropServices;
using UnityEngine;

public class s_WinApi_Window : MonoBehaviour {

    [DllImport ("user32.dll")]
	 private static extern bool SetWindowPos(System.IntPtr hwnd, int hWndInsertAfter, int x, int Y, int cx, int cy, int wFlags);

    [DllImport("user32.dll")]
    public static extern System.IntPtr FindWindow(string className, string windowName);
    
    public static void SetPosition (int x, int y, int resX = 0, int resY = 0) {
		System.IntPtr window = FindWindow(null, s_Const.appWindowName);

		// When either size is 0, flag 1 (SWP_NOSIZE) keeps the window's current size.
		SetWindowPos (window, 0, x, y, resX, resY, resX*resY == 0 ? 1 : 0);
	}

	public static void CenteringWindow () {
		int twidth = Screen.currentResolution.width;
		int theight = Screen.currentResolution.height;

		int wWidth = Screen.width;
		int wHeight = Screen.height;

		// Example: a 1920×1080 display and a 1280×720 window give 320, 180.
		int wx = Mathf.Abs((twidth - wWidth)/2);
		int wy = Mathf.Abs((theight  -wHeight)/2);
		SetPosition (wx, wy);
	}
}
