/*
 * One-shot version of the mask emitter. Start maps the mask's lit pixels to local positions the
 * way s_BurnFx does. IAnimation then waits emissionDelay seconds, jumps the emitter between random
 * mask points for splashDuration seconds, stops every child particle system and waits until their
 * particles are gone.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class s_TimedMaskFx : MonoBehaviour {

	public float emissionDelay;
	public float splashDuration = 1;
	float emissionTimer;
	bool manualEmit;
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

	void Start () {
		sArrayFromImg.Initialize();
		count = sArrayFromImg.list.Count;

		k = 1 / maskImage.pixelsPerUnit;

		tImgSize = maskImage.rect.size;
		offset = -((tImgSize / maskImage.pixelsPerUnit) * zoom) * 0.5f;

		fxs = tr.GetComponentsInChildren<ParticleSystem>();
		fxsCount = fxs.Length;

		StartCoroutine(IAnimation());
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

	IEnumerator IAnimation () {
		//Wait for show time
		float t = emissionDelay;
		while (t > 0)
		{
			t -= Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}

		//Emit
		t = splashDuration;
		while (t > 0)
		{
			t -= Time.deltaTime;
			// The same emissionDelay also spaces the jumps during the splash, since EmitFxs resets
			// emissionTimer to 0.
			if (emissionTimer < emissionDelay) {emissionTimer += Time.deltaTime;
			} else  {EmitFxs();}
			yield return new WaitForEndOfFrame();
		}

		Stop();

		//Wait parts die
		float fc = 777;
		float crashTimer = 33;
		while (fc > 0 && crashTimer > 0)
		{
			fc = GetParticlesAlive();
			crashTimer -= Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}

		yield return new WaitForEndOfFrame();
	}

	void Stop () {
		for (int i = 0; i < fxsCount; i++)
		{
			fxs[i].Stop();
		}
	}

	int GetParticlesAlive () {
		int count = 0;
		for (int i = 0; i < fxsCount; i++)
		{
			// Destroyed systems are skipped rather than counted.
			if (fxs[i] != null) {count += fxs[i].particleCount; 
			} 
		}

		return count;
	}

}
