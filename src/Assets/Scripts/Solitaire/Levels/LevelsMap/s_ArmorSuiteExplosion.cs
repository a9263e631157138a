/*
 * Shows fxObj on start, then destroys this game object after roughly 1/speed seconds of frame
 * time.
 */
using UnityEngine;
using System.Collections;

public class s_ArmorSuiteExplosion : MonoBehaviour {
    public GameObject fxObj;
    public float speed = 0.5f;
    void Start(){
        fxObj.SetActive(true);
        StartCoroutine(IAnimation());
    }
	
    IEnumerator IAnimation() {
        float t = 0;
        while (t < 1) {
            // With speed 0.5 the loop ends after about 2 seconds.
            t += Time.deltaTime * speed;
            if (t > 1) { t = 1; }		
            yield return new WaitForEndOfFrame();
        }
        Destroy(gameObject);
    }	
}
