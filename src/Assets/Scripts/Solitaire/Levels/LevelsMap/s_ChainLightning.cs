/*
 * Draws one hop of a chain lightning from a point to a random open card not yet hit, then spawns
 * the next hop from that card. StartLightning copies the exclusion list, picks the target,
 * explodes it, aims and stretches the bolt, and starts a coroutine that slides the effect from
 * start to target. At the end of each hop the index is incremented. While it is below the
 * upgrade-based count, a new bolt is instantiated and carries the list forward; otherwise the
 * tutorial check runs. Each bolt then plays its fade-out animation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class s_ChainLightning : MonoBehaviour {
    public float startSpeed = 1.0f;
    public float speedUp = 1.0f;
    public Animator anim;
    public Transform fxTr;

    private int count = 1;
    private s_LevelCard targetCard;
    private Vector3 vA;
    private Vector3 vB;
    private float speed;

    private int index;

    private List<s_LevelCard> prohibitionList;

    public void StartLightning(Vector3 iPos, int iIndex, List<s_LevelCard> iProhibitionList) {
        
        // Copied so that the card added by this hop does not change the caller's list; each hop
        // passes its own copy on.
        prohibitionList = new List<s_LevelCard>();
        if (iProhibitionList != null) {
            for (int i = 0; i < iProhibitionList.Count; i++) {
                prohibitionList.Add(iProhibitionList[i]);        
            }
        }

        // The total number of hops, read from upgrade 6; a value of 1 means no follow-up hop.
        count = (int) s_Player.GetUpgradeValue(6);
        Transform tTr = transform;
        vA = iPos;
        tTr.position = vA;
        // When no eligible card remains, the bolt destroys itself and the chain stops without
        // touching input.
        targetCard = s_Level.instance.GetRandomOpenedSimpleCard(prohibitionList);
        if (targetCard != null) {
            s_Game.instance.updateInput = false;
            s_Player.time = s_Const.moveTime;
            s_Game.instance.sGui.bonuses[1].ResetProgress();

            s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_bonusActivate[1]);
            prohibitionList.Add(targetCard);
                
            CreateExplosion(targetCard);
            vB = targetCard.transform.position;

            index = iIndex;
            // Later hops move faster: with startSpeed 1 and speedUp 1, the third hop (index 2)
            // travels at 3 per second.
            speed = startSpeed + index * speedUp;

            // The bolt is stretched to cover the distance; for example, 4 units between the points
            // gives a y scale of 1.8, with a random width.
            float dist = Vector2.Distance(vA, vB);
            tTr.localScale = new Vector2(
                Random.Range(1.2f, 1.5f), 
                dist * 0.45f
            );

            // Points the bolt's local up axis from the target back toward the source; subtracting
            // 90 degrees converts the atan2 angle, measured from x, into a rotation of the y axis.
            Vector2 tUp = (vA - vB);
            tUp.Normalize();
            float ang = Mathf.Atan2(tUp.y, tUp.x) * Mathf.Rad2Deg;
            tTr.rotation = Quaternion.Euler(tTr.rotation.eulerAngles.x, tTr.rotation.eulerAngles.y, ang - 90);
            
            gameObject.SetActive(true);
            StartCoroutine(IUpdateLightning());
            s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_lightningTarget_0);
        } else {
            Destroy(gameObject);
        }
    }

    private IEnumerator IUpdateLightning() {
        float t = 0;
        while (t < 1) {
            t += Time.deltaTime * speed;
            if (t > 1) { t = 1; }
            
            fxTr.position = Vector2.Lerp(vA, vB, t);


            yield return new WaitForEndOfFrame();
        }

        index++;
        // Input is re-enabled between hops; the next StartLightning disables it again if it finds
        // a target.
        s_Game.instance.updateInput = true;
        if (index < count) {
            GameObject lObj = GameObject.Instantiate(s_Prefabs.instance.pEffects.pChainLightning, transform.position, Quaternion.identity);
            lObj.transform.parent = transform.parent;
            lObj.GetComponent<s_ChainLightning>().StartLightning(vB, index, prohibitionList);
        } else {
            s_Tutorial.CheckForTutorialAction(TTutorialAction.WaitForChainLightningAttack);
        }

        anim.Play("chainLightning_fadeout");
    }

    private void CreateExplosion(s_LevelCard iCard) {
        Transform tCTr = iCard.transform;
        GameObject expObj = Instantiate(s_Prefabs.instance.pEffects.pLightningExplosion);
        expObj.transform.parent = s_Level.instance.transform;
        expObj.transform.position = tCTr.position;
        expObj.transform.rotation = tCTr.rotation;
        expObj.transform.localScale = tCTr.localScale;
        expObj.name = "expObj";
        expObj.GetComponent<s_LightningExplosion>().Explode(iCard);
    }

    void KillEvent() {
        Destroy(gameObject);
    }
}
