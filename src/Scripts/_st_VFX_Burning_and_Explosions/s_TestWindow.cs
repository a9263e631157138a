/*
 * Publishes the latest instance in Awake so other code can reach its caption.
 */
using UnityEngine;

public class s_TestWindow : MonoBehaviour {
	
	public s_Caption caption;

 public static s_TestWindow instance = null;

	void Awake () {
		instance = this;
	}

}
