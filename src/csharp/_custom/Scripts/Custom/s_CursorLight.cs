/*
 * Moves a light to follow the mouse in world space, clamped to the min/max rectangle. While
 * burned, it pulses the light's intensity above the level read at Start.
 */
using UnityEngine;

public class s_CursorLight : MonoBehaviour {

	public static s_CursorLight instance;
	public Transform tr;
	public Vector2 min;
	public Vector2 max;

	private float defaultIntensity;
	private Light lightObj;
	private bool isBurned;
	private float lightCounter;

	private Vector2 v = new Vector2(0f, 0f);

	void Start () {
		instance = this;
		lightObj = GetComponent<Light>();
		defaultIntensity = lightObj.intensity;
	}
	
	void Update () {
		
		v = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		
		if (v.x > max.x) {
			v.x = max.x;
		}
		else if (v.x < min.x) {
			v.x = min.x;
		}
		
		if (v.y > max.y) {
			v.y = max.y;
		}
		else if (v.y < min.y) {
			v.y = min.y;
		}
		
		tr.position = new Vector3(v.x, v.y, tr.position.z);
	
		if (isBurned) {
			// The counter wraps at about pi, so Sin stays between 0 and 1. Intensity then swings
			// between default+1.5 and default+1.83, one cycle taking about 0.27 s.
			lightCounter += Time.deltaTime * 11.5f;
			if (lightCounter >= 3.14f) {
				lightCounter = 0f;
			}
			float counter = Mathf.Sin(lightCounter);
			lightObj.intensity = defaultIntensity + 1.5f + counter*0.33f;
		}
		
	}
	
	/// <summary>
	/// Resets the pulse phase and restores the default intensity, which then stays put once burning
	/// is switched off.
	/// </summary>
	public void BurnedLight(bool iValue) {
		isBurned = iValue;
		lightCounter = 0f;
		lightObj.intensity = defaultIntensity;
	}

}
