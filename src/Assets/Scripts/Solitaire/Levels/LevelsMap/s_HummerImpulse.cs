/*
 * Plays the hammer attack sound and grows the object's scale until t reaches 1. It then calls
 * WallAttack on each wall card the level returns and destroys itself.
 */
using UnityEngine;
using System.Collections;

// волна молота: расходится и бьёт по всем стенам
public class s_HummerImpulse : MonoBehaviour {
    public float speed = 2f;
    public float growth = 3f;

    public void StartImpulse() {
        s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_card_hummerAttack);
        StartCoroutine(IImpulse());
    }

    private IEnumerator IImpulse() {
        Vector3 startScale = transform.localScale;
        float t = 0;
        while (t < 1) {
            t += Time.deltaTime * speed;
            if (t > 1) { t = 1; }
            // With speed 2 the growth takes about half a second and ends at startScale * (1 +
            // growth), four times the start size for growth 3.
            transform.localScale = startScale * (1 + t * growth);
            yield return new WaitForEndOfFrame();
        }
        foreach (s_LevelCard card in s_Level.instance.GetWallCards()) {
            card.WallAttack();
        }
        Destroy(gameObject);
    }
}
