/*
 * Flies a card-changer effect from a given point to the deck's top card and rerolls that card.
 * IMove blocks input, raises the displacement counter and moves along a quadratic Bezier curve
 * with a displacement sprite following. It then records the card for undo, gives it a random
 * number and suit, or makes it wild under an upgrade condition, and spawns an explosion. Finally
 * it fades and grows the displacement sprite, waits for the particles to die, and destroys itself,
 * lowering the counter and restoring input.
 */
using UnityEngine;
using System.Collections;

public class s_CardChanger : MonoBehaviour {
    public ParticleSystem fx;
    public SpriteRenderer dispRend;
    public Transform dispTr;

    private float disp_w;

    public void StartMoving(Vector2 iA) {
        StartCoroutine(IMove(iA));
    }

    private IEnumerator IMove(Vector2 iA) {
        s_Game.instance.updateInput = false;
        Transform tr = transform;
        
        s_DisplacementCamera.instance.displacementsCount++;
        
        if (!s_Common.lowQuality) {
            dispTr.gameObject.SetActive(true);
        }

        // The displacement x position is scaled by this factor; for example, on a 1080x1920 screen
        // disp_k is about 1.78 and disp_w about 3.16.
        float disp_k = (float) Screen.height / Screen.width;
        disp_w = disp_k / 0.5625f;

        dispTr.position = new Vector3(tr.position.x * disp_w, tr.position.y);
        dispTr.rotation = Quaternion.Euler(0,0,Random.Range(0f,360f));

        tr.position = iA;
        
        Vector3 A = tr.position;
        Vector3 C = s_Game.instance.sDeck.topCardPlace.position;
        // The control point lies one unit left of and 4.5 units above the midpoint, so the path
        // arcs upward; at 1.25 per second the flight takes 0.8 seconds.
        Vector3 B = (A + C) / 2 + new Vector3(-1, 4.5f, 0);
        float t = 0;
        while (t < 1) {
            t += Time.deltaTime * 1.25f;
            if (t > 1) t = 1;
            tr.position = F.AS_BezierCurve(A, B, C, t);

            dispTr.position = new Vector3(tr.position.x * disp_w, tr.position.y);

            yield return new WaitForEndOfFrame();
        }

        s_LevelCard tCard = s_Game.instance.sDeck.GetTopCard();
        if (tCard != null) {
            tCard.status = TCardStatus.DeckOpened;

            // Registered with undo before any of the card's values change.
            s_Game.instance.sUndo.Add(tCard, null, 0);

            // The frozen flag is cleared around UpdateCard and restored afterwards, so the reroll
            // leaves the card's frozen state as it was.
            bool frz = tCard.cardInfo.freezed;
            tCard.cardInfo.freezed = false;
            tCard.cardInfo.number = s_Level.instance.GetRandomProperNum();
            tCard.cardInfo.suit = Random.Range(0,4);

            // Upgrade slot 5 at level 2 or more replaces the random result with number 15 and the
            // Wild kind.
            if (s_Player.saveData.data[s_Player.saveData.difficulty].upgrades[5] >= 2) {
                tCard.cardInfo.number = 15;
                tCard.cardInfo.kind = TCardKind.Wild;
            }

            tCard.UpdateCard();
            tCard.cardInfo.freezed = frz;
        }

        // Runs even when there is no top card; CreateExplosion returns early on null.
        CreateExplosion(tCard);
        fx.Stop();

        t = 1;
        Color col = dispRend.color;
        Vector2 startScale = dispTr.localScale;
        while (t > 0) {
            t -= Time.deltaTime * 1.35f;
            if (t < 0) t = 0; 
            dispRend.color = new Color(
                col.r,
                col.g,
                col.b,
                col.a * t
            );
            float k = (1-t) * 1.5f;
            dispTr.localScale = startScale + new Vector2(k,k);
            yield return new WaitForEndOfFrame();
        }

        // Waits for the stopped particle system's remaining particles before destroying the
        // object.
        while (fx.IsAlive()) {
            yield return new WaitForEndOfFrame();    
        }
        Destroy(gameObject);
        // These statements still run because Destroy takes effect only at the end of the frame.
        s_DisplacementCamera.instance.displacementsCount--;
        s_Game.instance.updateInput = true;
    }

    private void CreateExplosion(s_LevelCard iCard) {
        if (iCard == null) {
            return;
        }
        Transform tCTr = iCard.transform;
        GameObject expObj = Instantiate(s_Prefabs.instance.pEffects.pCardChangerExplosion);
        expObj.transform.position = tCTr.position;
        expObj.transform.rotation = tCTr.rotation;
        expObj.transform.localScale = tCTr.localScale;
        expObj.name = "expObj";
    }

}
