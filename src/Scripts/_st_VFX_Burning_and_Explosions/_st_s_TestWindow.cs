using UnityEngine;

public class s_TestWindow : MonoBehaviour {
	
	public s_Caption string_0;

 public static s_TestWindow instance = null;

	void Awake () {
		instance = this;
	}

}
