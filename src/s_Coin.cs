/*
 * Animates a collected coin: after a small random offset and a delay, it pops in scale, then flies
 * along a curve to the GUI money target while spinning and shrinking, and finally credits money.
 * The game's flyingResources counter goes up when the coroutine starts and down after the money is
 * added, just before the game's finish check is called.
 */
using UnityEngine;
using UnityEngine.Rendering;
using System.Collections;

public class s_Coin : MonoBehaviour
{
    public SortingGroup sortGroup;
    public float delay;

    /// <summary>
    /// Shifts the coin by up to 0.25 units on each of x and y.
    /// </summary>
    private void GenerateRandomPosition()
    {
        float d = 0.25f;
        transform.position += new Vector3(Random.Range(-d, d), Random.Range(-d, d), 0);
    }

    public void Collect()
    {
        GenerateRandomPosition();
        gameObject.SetActive(true);
        StartCoroutine(iCollect(delay));
    }

    private IEnumerator iCollect(float iDelay)
    {
        s_Game.instance.flyingResources++;
        transform.parent = s_Game.instance.transform;
        yield return new WaitForSeconds(iDelay);

        s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_coin_collect);

        Transform tr = transform;

        Vector3 posA = tr.position;
        Vector3 posC = s_Game.instance.sGui.moneyTargetDummy.position;

        float rndX = Random.Range(4.0f, 8f);
        float rotSpeed = s_Const.coinCollectRotateSpeed;

        // Coins left of x = 0 arc out leftward and spin the other way; Random.Range(-4, -8) still
        // returns a value between -8 and -4.
        if (tr.position.x < 0)
        {
            rndX = Random.Range(-4.0f, -8f);
            rotSpeed = s_Const.coinCollectRotateSpeed * -1f;
        }

        float randY = Random.Range(-1f, 1f);
        Vector3 posB = posA + new Vector3(rndX, randY, 0);

        Vector3 scaleA = tr.localScale;
        Vector3 scaleB = new Vector3(0.25f, 0.25f, 1);

        float t = 0;
        float curScale = 0;

        while (t < 1)
        {
            // At 5 units per second the pop lasts about 0.2 s; the scale dips to 0.85 at t = 0.5,
            // since sin(π/2) × 0.15 = 0.15.
            t += Time.deltaTime * 5f;
            if (t > 1)
            {
                t = 1;
            }
            curScale = Mathf.Sin(t * 3.1416f) * 0.15f;
            tr.localScale = new Vector3(1.0f - curScale, 1.0f - curScale, 1f);
            yield return new WaitForEndOfFrame();
        }

        sortGroup.sortingOrder = 2500;
        t = 0;

        while (t < 1)
        {
            t += Time.deltaTime * s_Const.coinCollectSpeed * 0.25f;

            // Easing t toward 1 on top of the linear step makes the flight fast at first and
            // slower near the target. The linear step keeps t advancing so it reaches 1 and the
            // loop ends.
            t = Mathf.Lerp(t, 1.0f, (Time.deltaTime * s_Const.coinCollectSpeed));

            if (t > 1)
            {
                t = 1;
            }
            tr.position = F.AS_BezierCurve(posA, posB, posC, t);
            tr.Rotate(new Vector3(0, 0, Time.deltaTime * rotSpeed));
            // cos(1.57 − 3.14t) is about sin(πt), so the extra scale peaks mid-flight and falls to
            // about zero at t = 1.
            curScale = Mathf.Cos(1.57f - t * 3.14f) * s_Const.coinCollectScale;
            tr.localScale = Vector3.Lerp(scaleA, scaleB, t) + new Vector3(curScale, curScale, 0);
            yield return new WaitForEndOfFrame();
        }

        s_Game.instance.AddMoney(s_Const.bonusCoins);
        // Destroy takes effect at the end of the frame, so the lines below still run.
        Destroy(gameObject);
        s_Game.instance.flyingResources--;
        s_Game.instance.CheckForFinishGame();

        s_Player.saveData.data[s_Player.saveData.difficulty].coinsCollected += s_Const.bonusCoins;
        s_Awards.CheckForNewAwards(null);
    }
}
