/*
 * Flies an asteroid object onto a level card, explodes it there and removes it. StartFlying resets
 * the player's move timer, blocks game input and starts a coroutine. The coroutine moves the
 * object in a straight line, stops its trail particles, spawns an explosion prefab that is given
 * the card, waits about a second, destroys the asteroid and re-enables input.
 */
using UnityEngine;
using System.Collections;

public class s_Asteroid : MonoBehaviour {
    private Transform tr;
    public ParticleSystem fx;

    public void StartFlying(s_LevelCard iCard) {
        s_Player.time = s_Const.moveTime;
        s_Game.instance.updateInput = false;
        // Cached here because the coroutine started on the next line reads it every frame.
        tr = transform;
        StartCoroutine(IFly(iCard));
    }
    private IEnumerator IFly(s_LevelCard iCard) {
        s_Game.instance.updateInput = false;
        s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_bonusActivate[3]);
        Vector3 B = iCard.transform.position;
        // The start point is two units left of and two units above the card, so the asteroid comes
        // in diagonally from the upper left.
        Vector3 A = B + new Vector3(-2, 2, 0);
        float t = 0;
        while (t < 1) {
            if (t > 1) { t = 1; }
            // At 2.5 per second the flight lasts about 0.4 seconds; if t overshoots 1 on the last
            // frame, Lerp clamps the position to the card.
            t += Time.deltaTime * 2.5f;

            tr.position = Vector3.Lerp(A, B, t);

            yield return new WaitForEndOfFrame();
        }
        
        fx.Stop();
        CreateExplosion(iCard);

        // This second loop waits about one second so the explosion plays before the asteroid is
        // destroyed.
        t = 0;
        while (t < 1) {
            if (t > 1) { t = 1; }
            t += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        Kill();

        // Input stays blocked through both the flight and the wait and is released only here.
        s_Game.instance.updateInput = true;
    }

    private void CreateExplosion(s_LevelCard iCard) {
        Transform tCTr = iCard.transform;
        GameObject expObj = Instantiate(s_Prefabs.instance.pEffects.pAsteroidExplosion);
        expObj.transform.position = tCTr.position;
        expObj.transform.rotation = tCTr.rotation;
        expObj.transform.localScale = tCTr.localScale;
        expObj.name = "expObj";
        expObj.GetComponent<s_AsteroidExplosion>().Explode(iCard);
        s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_asteroidExplosion);
    }
    private void Kill() {
        Destroy(gameObject);
    }
}
