/*
 * Animates a mana pickup flying to the GUI's mana target and credits it on arrival. Collect starts
 * a coroutine that raises the game's flying-resource counter and waits the delay. It then plays a
 * squash pulse and follows a Bezier curve while spinning and shrinking. On landing it adds one
 * mana, destroys itself, lowers the counter and runs the finish, tutorial and award checks.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Rendering;
using System.Collections.Generic;

public class s_Mana : MonoBehaviour
{
    public SortingGroup sortGroup;

    public float delay;

     public void Collect()
    {
        gameObject.SetActive(true);

        
        StartCoroutine(iCollect(delay));
    }

   



    private IEnumerator iCollect(float iDelay)
    {
		s_Game.instance.flyingResources++;

        // Reparenting under the game's transform detaches the pickup from its spawner's hierarchy.
        transform.parent = s_Game.instance.transform;



        yield return new WaitForSeconds(iDelay);
        s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_mana_collect);

        Transform tr = transform;
        Vector3 vA = tr.position;
        Vector3 vC = s_Game.instance.sGui.manaTargetDummy.position;
        float rndX = Random.Range(4f, 8f);
        float rotK = 360;
        // The control point is pushed 4 to 8 units outward on the side the pickup sits, so a
        // pickup left of x = 0 arcs left and spins the other way.
        if (tr.position.x < 0)
        {
            rndX = Random.Range(-4f, -8f);
            rotK = -360;
        }

        float rndY = Random.Range(-1f, 1f);
        Vector3 vB = vA + new Vector3(rndX, rndY, 0);

        Vector3 sA = tr.localScale;
        Vector3 sB = new Vector3(0.25f, 0.25f, 1f);

        sortGroup.sortingOrder = 2500;


        float t = 0;
        float k =  0;
        while (t < 1f)
        {
            t += Time.deltaTime * 5f;
            if (t > 1f)
                t = 1f;
            // t advances 5 per second, about 0.2 s; sin(t·π)·0.15 peaks at t = 0.5, dipping the
            // scale to 0.85 and back to 1.
            k = Mathf.Sin(t * 3.1416f) * 0.15f;
            tr.localScale = new Vector3(1f - k, 1f - k, 1f);
            yield return new WaitForEndOfFrame();
        }


        t = 0;
        while (t < 1f)
        {
            t += Time.deltaTime * s_Const.manaCollectSpeed * 0.25f;
            // The linear step plus a lerp toward 1 makes the flight ease out, slowing near the
            // target.
            t = Mathf.Lerp(t, 1f, Time.deltaTime * s_Const.manaCollectSpeed);
            if (t > 1f)
                t = 1f;
            
            tr.position = F.AS_BezierCurve(vA, vB, vC, t);
            float rZ = t * rotK;
            tr.rotation = Quaternion.Euler(tr.rotation.x, tr.rotation.y, tr.rotation.z + rZ);

            // cos(1.57 − t·3.14) is about sin(t·π), adding up to manaCollectScale at mid-flight
            // and nothing at either end.
            float s = Mathf.Cos(1.57f - t * 3.14f) * s_Const.manaCollectScale;
            tr.localScale = Vector3.Lerp(sA, sB, t) + new Vector3(s, s, 0f);
            
            yield return new WaitForEndOfFrame();
        }
        s_Game.instance.AddMana(1);
        Destroy(gameObject);
		// The counter drops before the finish check, pairing with the increment at the start;
		// Destroy only takes effect later, so these lines still run.
		s_Game.instance.flyingResources--;
        s_Game.instance.CheckForFinishGame();
        s_Tutorial.CheckForTutorialAction(TTutorialAction.WaitForManaCollect);
 
        s_Player.saveData.data[s_Player.saveData.difficulty].manaCollected++;
        s_Awards.CheckForNewAwards();
    }

}
