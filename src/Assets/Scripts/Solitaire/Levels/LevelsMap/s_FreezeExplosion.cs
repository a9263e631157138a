/*
 * Keeps the displacement camera's counter raised for about 1/speed seconds after start, then
 * lowers it and destroys this game object.
 */
using UnityEngine;
using System.Collections;

public class s_FreezeExplosion : MonoBehaviour {
    public float speed = 0.5f;
    void Start(){
        StartCoroutine(IAnimation());
    }
    IEnumerator IAnimation() {
        s_DisplacementCamera.instance.displacementsCount++;
        float t = 0;
        while (t < 1) {
            t += Time.deltaTime * speed;
            if (t > 1) { t = 1; }		
            yield return new WaitForEndOfFrame();
        }
        // Lowered before Destroy to balance the increment made when the animation began.
        s_DisplacementCamera.instance.displacementsCount--;
        Destroy(gameObject);
    }	
}
