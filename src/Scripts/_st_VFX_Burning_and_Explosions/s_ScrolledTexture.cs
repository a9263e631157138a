/*
 * Scrolls this renderer's material instance each frame. The offset grows by Speed × SpeedX per
 * second (0.02 UV per second with SpeedX 1) on top of the fixed offSet values.
 */
using UnityEngine;

public class s_ScrolledTexture : MonoBehaviour {
	
	public float Speed = 0.02f;

	float timeCounter = 0;
	public float SpeedX = 0f;
	public float SpeedY;
	public float offSetX;
	public float offSetY;
	Material mat;

	void Start () {
		mat = GetComponent<Renderer>().material;
	}

	void LateUpdate () {
		timeCounter += (Time.deltaTime*Speed);
		mat.mainTextureOffset = new Vector2 (timeCounter * SpeedX + offSetX, timeCounter * SpeedY + offSetY);
	}
}
