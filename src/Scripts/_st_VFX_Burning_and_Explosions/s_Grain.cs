using UnityEngine;

public class s_Grain : MonoBehaviour {

	public Material material;	
	public float delay;
	public float min = -1f;
	public float max = 1f;
	float TimeCounter;

	/// <summary>
	/// Writes to the assigned material itself, so every renderer sharing it gets the same offset.
	/// </summary>
	void LateUpdate()
	{
		if (TimeCounter < delay) {TimeCounter += Time.deltaTime;
		} else {
			TimeCounter = 0;
			float ra = 0;
			ra = Random.Range (min, max);
			float rb = 0;
			rb = Random.Range (min, max);

			material.mainTextureOffset = new Vector2 (ra, rb);
		}
	}

}
