/*
 * Plays the reveal effect for a building on the level map in one of two ways. For the Animation
 * type, DoBuild activates the object, stores the callback and plays the clip; AnimationFinish,
 * called later, lowers the displacement counter and runs that callback. For every other type,
 * DoBuild initializes the mask map and runs Build. Build sweeps across the mask rows, emitting
 * particles along the current row, moving the displacement object, fading sprites in and out and
 * cropping the texture. It then fades and grows the displacement sprites, waits finishDelay,
 * re-enables the listed animations and calls back. Each path raises the shared displacement
 * counter and lowers it once finished.
 */
using UnityEngine;
using System.Collections;

public class s_BuildEffect : MonoBehaviour {
    public TBuildType buildType = TBuildType.Fade;
    public ParticleSystem[] fxs;
 
    public s_ArrayFromImage sArrayFromImg;
    public Sprite maskImage;
    public float zoom = 0.25f;
    public s_CropedTexture sCropedTex;
    public Transform dispTr;
    public AudioSource animSoundPlayer;

    Transform[] fxsTr;
    public int spreading = 5;
    public SpriteRenderer[] dispRends;
    public Animation anim;
    public Animation[] stopAnimationsOnStart;
    public Animation[] startAnimationsOnFinish;
    public float finishDelay = 0.25f;
    public Vector3 maskOffSet = new Vector3(0,0,0);
    public bool hideOnFinish = true;

    // ************************************************
    public delegate void CallBack();
    /// <summary>
    /// Holds the Animation-mode callback between DoBuild and AnimationFinish; a second DoBuild
    /// before the animation ends replaces it.
    /// </summary>
    CallBack tempAnimCallback;
    public void DoBuild(CallBack iCallBack, s_BuildingFadeObject[] fadeInObjects, s_BuildingFadeObject[] fadeOutObjects) {
        if (buildType == TBuildType.Animation) {
            tempAnimCallback = iCallBack;
            
            if (gameObject != null) {
                gameObject.SetActive(true);
            }

            // The counter is raised only when there are displacement renderers, which matches the
            // same check in AnimationFinish and keeps the count balanced.
            if (dispRends.Length > 0) {
                s_DisplacementCamera.instance.displacementsCount++;
            }
            anim.Play();
        } else {
            gameObject.SetActive(true);
            // The mask map must be built before Build reads sArrayFromImg.map.
            sArrayFromImg.Initialize();
            StartCoroutine(Build(iCallBack, fadeInObjects, fadeOutObjects));
        }        
    }
    IEnumerator Build(CallBack iCallBack, s_BuildingFadeObject[] fadeInObjects, s_BuildingFadeObject[] fadeOutObjects) {
        // Disables the configured animations for the whole build; StartAnimations enables the
        // other list at the end.
        StopAnimations();

        if (animSoundPlayer == null) {
            s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_build_0);
        } else {
            animSoundPlayer.Play();
        }

        
        int fxsCount = fxs.Length;
        fxsTr = new Transform[fxsCount];
        for (int i = 0; i < fxsCount; i++) {
            fxsTr[i] = fxs[i].transform;
        }
        // Each row of map holds the x pixel positions of the mask at that row, and GetLength(0)
        // gives the number of rows.
        int iMapHeight = sArrayFromImg.map.GetLength(0);
        // Converts pixels to world units; for example, at 100 pixels per unit one pixel is 0.01
        // units before zoom.
        float pixelSize = 1 / maskImage.pixelsPerUnit;
        Vector2 tImgSize = maskImage.rect.size;
        // The offset centers the scaled mask on the object: a 200x100 sprite at 100 pixels per
        // unit is 2x1 units, which zoom 0.25 scales to 0.5x0.25, giving an offset of (-0.25,
        // -0.125).
        Vector2 offset = -((tImgSize / maskImage.pixelsPerUnit) * zoom) / 2;
        s_DisplacementCamera.instance.displacementsCount++;
        
        // Sweep speed, in units of t per second; Burn and BurnIverted use their own constants.
        float speed = s_Const.buildEffect_speed;
        if (buildType == TBuildType.Burn) {
            speed = s_Const.burnEffect_speed;
        }
        if (buildType == TBuildType.BurnIverted) {
            speed = s_Const.burnInvertedEffect_speed;
        }

        // Start colors are recorded once so that each frame scales the original alpha instead of
        // compounding on the previous frame's value.
        SpriteRenderer[] fadeInSprites = null;
        Color[] fadeInStartCol = null;
        if (fadeInObjects != null)
        {

            int count = fadeInObjects.Length;
            fadeInSprites = new SpriteRenderer[count];
            fadeInStartCol = new Color[count];
            for (int i = 0; i < count; i++)
            {
                if (fadeInObjects[i] != null)
                {
                    // Only flagged objects are activated, but the sprite and color are still read
                    // for every non-null entry.
                    if (fadeInObjects[i].doFadeAnimation)
                    {
                        fadeInObjects[i].gameObject.SetActive(true);
                    }
                    fadeInSprites[i] = fadeInObjects[i].GetComponent<SpriteRenderer>();
                    if (fadeInSprites[i] != null)
                    {
                        fadeInStartCol[i] = new Color(
                            fadeInSprites[i].color.r,
                            fadeInSprites[i].color.g,
                            fadeInSprites[i].color.b,
                            fadeInSprites[i].color.a
						);
					}
				}
			}

		}
		SpriteRenderer[] fadeOutSprites = null;
		Color[] fadeOutStartCol = null;
        if (fadeOutObjects != null)
        {
            
            int count = fadeOutObjects.Length;
            fadeOutSprites = new SpriteRenderer[count];
            fadeOutStartCol = new Color[count];
            for (int i = 0; i < count; i++)
            {
                // Unlike the fade-in list, unflagged fade-out entries are skipped entirely and
                // keep null sprites.
                if (fadeOutObjects[i] != null && fadeOutObjects[i].doFadeAnimation)
                {
                    fadeOutSprites[i] = fadeOutObjects[i].GetComponent<SpriteRenderer>();
                    fadeOutStartCol[i] = new Color(
                        fadeOutSprites[i].color.r, 
                        fadeOutSprites[i].color.g,
                        fadeOutSprites[i].color.b, 
                        fadeOutSprites[i].color.a
                    );
                }
            }

        }
        
        float t = 0;        
        while (t < 1) {
            t += Time.deltaTime * speed; 
            // A test flag that finishes the sweep in a single frame.
            if (s_Common.testQuickBuilding) { t = 1; }
            if (t > 1) { t = 1; }
            // Maps progress to a mask row: with 101 rows and t = 0.5, tY is 50. Normal types walk
            // up from row 0, while BurnIverted walks down from the last row.
            int tY = (int) Mathf.Lerp(0, iMapHeight - 1, t);
            if (buildType == TBuildType.BurnIverted) {
                tY = (int) Mathf.Lerp(iMapHeight - 1, 0, t);
            }
            // Rows without mask pixels emit nothing, but the displacement and the fades still
            // update.
            int tC = sArrayFromImg.map[tY].Length;
            if (tC > 0) {
                // Guards the division below; a spreading of zero is replaced with 1 permanently.
                if (spreading == 0) {
                    spreading = 1;
                }
                // Emits once per spreading pixels in the row, each time at a random pixel; for
                // example, 40 pixels with spreading 5 gives 8 emissions. Each emission moves every
                // particle system to that spot and emits one particle.
                for (int j = 0, tCount = tC / spreading; j < tCount; j++) {
                    int it = Random.Range(0, sArrayFromImg.map[tY].Length);
                    float posX = sArrayFromImg.map[tY][it] * pixelSize * zoom + offset.x;
                    float posY = (tY     ) * pixelSize * zoom + offset.y;

                    for (int i = 0; i < fxsCount; i++) {
                        fxsTr[i].localPosition = new Vector3(posX, posY, 0) + maskOffSet;
                        fxs[i].Emit(1);
                    }
                }
            }
                        
            // The displacement object stretches vertically with progress and follows the height of
            // the current row.
            dispTr.localScale = new Vector3(1, t, 1);
            float dispY = ((tY ) * pixelSize * zoom + offset.y) / 1;
            dispTr.localPosition = new Vector3(0, dispY, 0);

            if (fadeInSprites != null)
            {
                int count = fadeInSprites.Length;
                for (int i = 0; i < count; i++)
                {
                    if (fadeInObjects[i] == null) { continue; }
                    float koeff = t;
                    // Remaps t from [startFading, 1] to [0, 1], so with startFading 0.6 and t 0.8
                    // the alpha factor is 0.5; before startFading the factor is forced to 0.
                    koeff = F.TranslatePointToInterval(t, new TLineF(fadeInObjects[i].startFading, 1), new TLineF(0, 1));
                    if (t < fadeInObjects[i].startFading) {
                        koeff = 0;
                    }
                    if (fadeInObjects[i].doFadeAnimation)
                    {
                        fadeInSprites[i].color = new Color(
                            fadeInStartCol[i].r,
                            fadeInStartCol[i].g,
                            fadeInStartCol[i].b,
                            fadeInStartCol[i].a * koeff
                        );
                    }
                }
            }
			if (fadeOutSprites != null)
			{
				int count = fadeOutSprites.Length;
				for (int i = 0; i < count; i++)
				{

                    if (fadeOutObjects[i] != null && fadeOutObjects[i].doFadeAnimation)
                    {
                        fadeOutSprites[i].color = new Color(
                            fadeOutStartCol[i].r,
                            fadeOutStartCol[i].g,
                            fadeOutStartCol[i].b,
                            fadeOutStartCol[i].a * (1 - t)
                        );
                    }
				}
			}

            // Fade grows the cropped area with t, while every other non-Animation type shrinks it
            // from full to nothing.
            if (buildType == TBuildType.Fade) {
                sCropedTex.Crop(new Vector2(1, t));    
            } else {
                sCropedTex.Crop(new Vector2(1, 1 - t));    
            }

            yield return new WaitForEndOfFrame();
        }

        // In the second phase the displacement sprites fade out over about 1.2 seconds (0.85 per
        // second) while growing to 1.65 times their scale.
        t = 0;
        int dispCount = dispRends.Length;
        Color[] dispStartCols = new Color[dispCount];
        for (int i = 0; i < dispCount; i++) {
            dispStartCols[i] = dispRends[i].color;
        }
        while (t < 1) {
            t += Time.deltaTime * 0.85f;
            if (t > 1) { t = 1; }
            for (int i = 0; i < dispCount; i++) {
                dispRends[i].color = new Color(
                    dispStartCols[i].r, 
                    dispStartCols[i].g, 
                    dispStartCols[i].b, 
                    dispStartCols[i].a * (1 - t)
                );
            }

            dispTr.localScale = new Vector3(1 + t * 0.65f, 1 + t * 0.65f, 1);

            yield return new WaitForEndOfFrame();
        }
        
        
        // Holds for finishDelay seconds before re-enabling animations and releasing the
        // displacement counter.
        t = 0;
        while (t < finishDelay) {
            t += Time.deltaTime; 
            yield return new WaitForEndOfFrame();
        }
        
        StartAnimations();

        s_DisplacementCamera.instance.displacementsCount--;
        // iCallBack is invoked without a null check, so Build needs a non-null callback.
        iCallBack();
    }

    /// <summary>
    /// Ends an Animation-mode build by balancing the counter raised in DoBuild and running the
    /// stored callback; it does nothing for other build types.
    /// </summary>
    public void AnimationFinish() {
        if (buildType == TBuildType.Animation) {
            if (dispRends.Length > 0) {
                s_DisplacementCamera.instance.displacementsCount--;
            }
            if (tempAnimCallback != null) {
                tempAnimCallback();
            }
        }
    }
    public void HideIfNeeded() {
        if (hideOnFinish) {
            gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Plays the given clip on animSoundPlayer, or replays the player's current clip when iClip is
    /// null; it is silent when no player is assigned.
    /// </summary>
    public void PlaySound(AudioClip iClip) {
        if (animSoundPlayer != null) {
            if (iClip != null)
            {
                animSoundPlayer.clip = iClip;
            }
            animSoundPlayer.Play();
        }
    }

    public void StartAnimations() {
        if (startAnimationsOnFinish != null) {
            for (int i = 0, tCount = startAnimationsOnFinish.Length; i < tCount; i++) {
                if (startAnimationsOnFinish[i] != null) {
                    startAnimationsOnFinish[i].enabled = true;
                }
            }
        }
    }
    public void StopAnimations() {
        if (stopAnimationsOnStart != null) {
            for (int i = 0, tCount = stopAnimationsOnStart.Length; i < tCount; i++) {
                if (stopAnimationsOnStart[i] != null) {
                    stopAnimationsOnStart[i].enabled = false;
                }
            }
        }
    }
}
