/*
 * Plays an asteroid hit on a level card. Explode starts the card's own match coroutine alongside
 * an animation that grows, raises and fades the displacement transform and its sprites, then
 * destroys this object. The displacement camera's counter is raised while the animation runs and
 * lowered in Kill, so the two must stay paired.
 */
using UnityEngine;
using System.Collections;

public class s_AsteroidExplosion : MonoBehaviour {
    public Transform dispTr;
    public SpriteRenderer[] dispRend;

    public void Explode(s_LevelCard iCard) {
        StartCoroutine(IExplode(iCard));
    }

    private IEnumerator IExplode(s_LevelCard iCard) {

        StartCoroutine(iCard.IMatchFromAsteroid());
        AnimationCurve sizeCurve = s_Common.instance.curves[2];
        AnimationCurve alphaCurve = s_Common.instance.curves[3];
        Vector3 dispStartScale = dispTr.localScale;
        Vector3 dispStartPos = dispTr.position;
        // The starting colors are cached so each frame scales the original alpha instead of
        // compounding the fade.
        int tCount = dispRend.Length;
        Color[] dispCol = new Color[tCount];
        for (int j = 0; j < tCount; j++) {
            dispCol[j] = dispRend[j].color;
        }
        s_DisplacementCamera.instance.displacementsCount++;
        float t = 0;
        while (t < 1) {
            // At 0.35 per second the animation runs about 2.9 seconds.
            t += Time.deltaTime * 0.35f;
            if (t > 1) { t = 1; }

            float k1 = sizeCurve.Evaluate(t);

            // Alpha uses doubled time, so the fade curve reaches its end halfway through and then
            // holds its last value.
            float t2 = t * 2;
            if (t2 > 1) { t2 = 1; }
            float k2 = alphaCurve.Evaluate(t2);            
            
            dispTr.localScale = dispStartScale + new Vector3(k1,k1,0);
            dispTr.position = dispStartPos + new Vector3(0,t * 4,0);
            
            for (int j = 0; j < tCount; j++) {
                dispRend[j].color = new Color(dispCol[j].r, dispCol[j].g, dispCol[j].b, dispCol[j].a * k2);
            }

            yield return new WaitForEndOfFrame();
        }
        Kill();
    }

    private void Kill() {
        Destroy(gameObject);
        s_DisplacementCamera.instance.displacementsCount--;
    }
}
