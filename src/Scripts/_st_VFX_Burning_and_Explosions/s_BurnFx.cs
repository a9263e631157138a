/*
 * Makes a particle emitter jump between the lit pixels of a mask image. Start collects the pixel
 * points from s_ArrayFromImage and works out the pixel-to-local conversion. Then, each time
 * emissionDelay seconds have passed, Update moves the emitter transform to random points and, if
 * manualEmit is set, emits one particle from each child system.
 */
using UnityEngine;

public class s_BurnFx : MonoBehaviour {

	public float emissionDelay;
	float emissionTimer;
	bool initialized;
	int rnd;
	int count;

	public s_ArrayFromImage sArrayFromImg;
	public Sprite maskImage;

	float k;
	public float zoom = 2;
	public Transform tr;
	Vector2 tImgSize;
	Vector2 offset;
	public Vector3 maskOffSet = new Vector3(0,0,0);

	[HideInInspector]
	public ParticleSystem[] fxs;
	int fxsCount;
	public int multiplier = 1;

	public bool manualEmit;

	void Start () {
		sArrayFromImg.Initialize();
		count = sArrayFromImg.list.Count;

		k = 1 / maskImage.pixelsPerUnit;

		tImgSize = maskImage.rect.size;
		// This centres the mask on the origin. Example: a 256 px wide sprite at 100 px per unit
		// with zoom 2 gives offset.x = -2.56, so pixel 128 maps to x = 0.
		offset = -((tImgSize / maskImage.pixelsPerUnit) * zoom) * 0.5f;

		fxs = tr.GetComponentsInChildren<ParticleSystem>();
		fxsCount = fxs.Length;

		initialized = true;
	}
	
	// Update is called once per frame
	void Update () {
		if (initialized)
		{
			if (emissionTimer < emissionDelay) {emissionTimer += Time.deltaTime;
			} else  {EmitFxs();}
		}
	}

	void EmitFxs () {
		for (int i = 0; i < multiplier; i++)
		{
			emissionTimer = 0;
			rnd = Random.Range (0, count);
			float x = ((sArrayFromImg.list[rnd].X * k) * zoom) + offset.x;
			float y = ((sArrayFromImg.list[rnd].Y  * k) * zoom) + offset.y;

			tr.localPosition = (new Vector3 (x, y, 0)) + maskOffSet;

			if (manualEmit)
			{
				for (int j = 0; j < fxsCount; j++)
				{
					fxs[j].Emit(1);
				}
			}
		}
	}

}
