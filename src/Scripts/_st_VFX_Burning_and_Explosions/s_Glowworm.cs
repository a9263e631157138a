/*
 * Floats an object around its start position on two independent oscillations, cosine on x and sine
 * on y. Each axis picks a new amplitude and speed after a full cycle, and z is set to 0.
 */
using UnityEngine;

public class s_Glowworm : MonoBehaviour {
	
	public float speed = 1;
	public float range = 1;

	float rangeX;
	float rangeY;
	float speedX;
	float speedY;
	Transform tr;
	float timeX;
	float timeY;
	Vector2 startPos;

	void Start () {
		tr = transform;
		startPos = tr.localPosition;

		RandomizeX ();
		RandomizeY ();
	}

	void RandomizeX () {
		rangeX = Random.Range(0.5f, 1f);
		speedX = Random.Range (0.2f,0.4f) * RandomDirection ();
	}

	void RandomizeY () {
		rangeY = Random.Range(0.5f, 1f);
		speedY = Random.Range (0.2f,0.4f) * RandomDirection ();
	}

	bool RandomBool () {
		int ind = Random.Range (1, 100);
		// Random.Range with int bounds excludes 100, so 49 of the 99 possible values give true.
		bool state = ind < 50;
		return state;
	}

	int RandomDirection () {
		bool state = RandomBool();
		int dir = 1;
		if (!state) {dir = -1;}
		return dir;
	}

	void Update () {
		timeX += Time.deltaTime * speedX * speed;
		// The x phase runs from -1.57 to 4.712, one 2π cycle between two zeros of cosine, so the
		// new amplitude takes over at the centre without a jump. The y axis does the same with
		// sine from 0 to 6.28.
		if (timeX >= 4.712f) {
			timeX = -1.57f;
			RandomizeX ();
		}
		float nextX = Mathf.Cos (timeX) * rangeX * range;

		timeY += Time.deltaTime * speedY * speed;
		if (timeY >= 6.28f) {
			timeY = 0;
			RandomizeY ();
		}
		float nextY = Mathf.Sin (timeY) * rangeY * range;

		tr.localPosition = startPos + new Vector2 (nextX, nextY);
	}
}
