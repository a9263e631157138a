/*
 * Spawns the multiplier impulse prefab at a point and flies it to the GUI's multiplier target,
 * then writes the game's current multiplier into the caption and destroys itself.
 */
using UnityEngine;
using System.Collections;

// импульс множителя: летит от колоды к счётчику множителя и обновляет его
public class s_MultiplierImpulse : MonoBehaviour {
    public float speed = 1.5f;

    public static void CreateImpulse(Vector3 iPos) {
        GameObject go = Instantiate(s_Prefabs.instance.pEffects.pMultiplierImpulse, iPos, Quaternion.identity);
        s_MultiplierImpulse impulse = go.GetComponent<s_MultiplierImpulse>();
        impulse.StartCoroutine(impulse.IFly(iPos));
    }

    private IEnumerator IFly(Vector3 iFrom) {
        s_Gui gui = s_Game.instance.sGui;
        Vector3 target = gui.multiplierTargetDummy.position;
        // The control point is the midpoint lifted 2 units, so the path arcs upward.
        Vector3 control = (iFrom + target) / 2 + new Vector3(0, 2, 0);
        float t = 0;
        while (t < 1) {
            // With speed 1.5 the flight lasts about 0.67 s; clamping t puts the last frame exactly
            // on the target.
            t += Time.deltaTime * speed;
            if (t > 1) { t = 1; }
            transform.position = F.AS_BezierCurve(iFrom, control, target, t);
            yield return new WaitForEndOfFrame();
        }
        // The caption changes only on arrival, with one decimal place.
        gui.multiplierCaption.text = s_Game.instance.multiplier.ToString("N1");
        Destroy(gameObject);
    }
}
