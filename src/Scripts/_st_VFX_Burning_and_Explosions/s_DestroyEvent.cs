/*
 * Destroys its own GameObject whenever OnFinishEvent is invoked.
 */
using UnityEngine;

public class s_DestroyEvent : MonoBehaviour {
	
	public void OnFinishEvent () {
		Destroy(gameObject);
	}
}
