/*
 * Gives a group of child transforms a gentle idle sway. Start picks the transforms, gives each a
 * random phase, amplitude and speed within the TRange settings, and records its start pose. Update
 * then advances each phase and applies a sine offset to the z rotation and, when doMove is set, to
 * the position.
 */
using UnityEngine;

public class s_GroupAnim : MonoBehaviour {
	
	public bool automate = true;
	public bool doRotate = true;
	public bool doMove;
	float[] rotateTimes;
	float[] moveTimes;
	public bool onlyTargetedObjects;
	public Transform[] tRs;
	float[] rotateRanges;
	float[] rotateSpeeds;
	float[] moveRangesX;
	float[] moveRangesY;
	float[] moveSpeeds;
	public TRange rotateRange = new TRange (0.1f, 0.15f);
	public TRange rotateSpeed = new TRange (1.5f, 2f);
	public TRange moveRangeX = new TRange (0.1f, 0.15f);
	public TRange moveRangeY = new TRange (0.1f, 0.15f);
	public TRange moveSpeed = new TRange (1.5f, 2f);
	Vector3[] startRotations;
	Vector3[] startPositions;
	int count;

	void Start () {

		Transform[] _tRs;

		if (onlyTargetedObjects)
		{
			targetObject[] _tgs = transform.GetComponentsInChildren<targetObject>();
			int len = _tgs.Length;
			_tRs = new Transform[len];
			for (int i = 0; i < len; i++)
			{
				_tRs[i] = _tgs[i].transform;
			}

		} else {
			// The parent's own Transform comes first in this array, which is why automate mode
			// skips index 0 below.
			_tRs = transform.GetComponentsInChildren<Transform>();
		}

		// onlyTargetedObjects uses the targeted children whatever automate says. Otherwise
		// automate uses every descendant except the parent, and with neither set, the tRs array
		// from the inspector is kept. With count 0, no arrays are created and Update does nothing.
		if (automate && !onlyTargetedObjects) {count = _tRs.Length-1;
		} else if (onlyTargetedObjects) {count = _tRs.Length;
		} else {count = tRs.Length;}
		
		
		if (count > 0)
		{

			if (automate || onlyTargetedObjects)
			{
				tRs = new Transform[count];
				for (int i = 0; i < count; i++)
				{
					if (onlyTargetedObjects) {tRs[i] = _tRs[i];}
					else {tRs[i] = _tRs[i+1];}
				}
			}
		
			rotateTimes = new float[count];
			moveTimes = new float[count];
			rotateRanges = new float[count];
			rotateSpeeds = new float[count];
			moveRangesX = new float[count];
			moveRangesY = new float[count];
			moveSpeeds = new float[count];
			startRotations = new Vector3[count];
			startPositions = new Vector3[count];

			for (int i = 0; i < count; i++)
			{
				// Random phases in [0, π] keep the objects from moving in step.
				rotateTimes[i] = Random.Range(0f, 3.141593f);
				moveTimes[i] = Random.Range(0f, 3.141593f);

				rotateRanges[i] = Random.Range (rotateRange.Min, rotateRange.Max);
				rotateSpeeds[i] = Random.Range (rotateSpeed.Min, rotateSpeed.Max);
				moveRangesX[i] = Random.Range (moveRangeX.Min, moveRangeX.Max);
				moveRangesY[i] = Random.Range (moveRangeY.Min, moveRangeY.Max);
				moveSpeeds[i] = Random.Range (moveSpeed.Min, moveSpeed.Max);

				startRotations[i] = tRs[i].localRotation.eulerAngles;
				startPositions[i] = tRs[i].localPosition;
			}
		}
	}

	void Update () {
		for (int i = 0; i < count; i++)
		{
			UpdateObject(i);
		}
	}

	void UpdateObject (int ind) {

		// Entries destroyed after Start are skipped.
		if (tRs[ind] != null)
		{

		rotateTimes[ind] += Time.deltaTime * rotateSpeeds [ind];
		if (rotateTimes[ind] >= 6.283185f) {rotateTimes[ind] = 0f;}
		float sin = Mathf.Sin(rotateTimes[ind]);
		if (doRotate) {
			// Euler angles are in degrees, so at phase π/2 with a range of 0.12 the tilt is +0.12
			// degrees.
			tRs[ind].localRotation = Quaternion.Euler(startRotations[ind].x, startRotations[ind].y, startRotations[ind].z+sin*rotateRanges[ind]);
		}

		moveTimes[ind] += Time.deltaTime * moveSpeeds[ind];
		if (moveTimes[ind] >= 6.283185f) {moveTimes[ind] = 0f;}
		sin = Mathf.Sin (moveTimes [ind]);
		if (doMove) {
			// One sine drives both axes, so each object moves back and forth along a straight
			// line.
			tRs [ind].localPosition = startPositions [ind] + new Vector3 (sin * moveRangesX [ind], sin * moveRangesY [ind], 0);
		}

		}

	}

}
