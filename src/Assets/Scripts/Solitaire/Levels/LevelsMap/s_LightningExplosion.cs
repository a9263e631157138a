/*
 * The card's lightning match runs as a coroutine on this object, so it stops when the object is
 * destroyed after lifeTime seconds.
 */
using UnityEngine;
using System.Collections;

// удар цепной молнии по карте
public class s_LightningExplosion : MonoBehaviour {
    public float lifeTime = 1.5f;

    public void Explode(s_LevelCard iCard) {
        StartCoroutine(IExplode(iCard));
    }

    private IEnumerator IExplode(s_LevelCard iCard) {
        StartCoroutine(iCard.IMatchFromLightning());
        yield return new WaitForSeconds(lifeTime);
        Destroy(gameObject);
    }
}
