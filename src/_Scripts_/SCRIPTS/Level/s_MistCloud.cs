/*
 * Models one mist cloud that loses health on each hit and disappears with a fade-and-grow
 * animation when its health runs out. Initialize stores the starting scale, rotation and sprite
 * colour once, and later code uses them as the base values. The kill animation scales and fades
 * from these values, and RestoreUndo puts them back. The single animCoroutine handle lets a new
 * animation stop the one already running. Both animations end by notifying the tutorial system.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Rendering;

public class s_MistCloud : MonoBehaviour
{
    public int health = 1;

	[Header("Internal (not for edit)")]
    public int template;
    public SpriteRenderer cloudRend;
    public SortingGroup sortingGroup;

    private Coroutine animCoroutine;
    private Vector3 startScale;
    private Vector3 startRot;
    private Color startColor;

    private bool initialized;

    void Start()
    {
        Initialize();
    }

    /// <summary>
    /// Calls after the first one do nothing, so the cached values always come from the cloud's pose
    /// when it was first initialized.
    /// </summary>
    public void Initialize()
    {
        if(!initialized)
        {
            var tr = transform;
            startScale = tr.localScale;
            startRot = tr.eulerAngles;
            startColor = cloudRend.color;
            initialized = true;
        }
    }

    /// <summary>
    /// Health is decremented before it is checked. Health 2 drops to 1 and plays the hit animation;
    /// the next hit drops it to 0 and starts the kill animation. A cloud that is already at 0 is
    /// clamped back to 0.
    /// </summary>
    public void Hit()
    {
        health--;
        if (health > 0)
        {
            if (animCoroutine != null)
            { 
                StopCoroutine(animCoroutine);
            }
            animCoroutine = StartCoroutine(IHitAnim());
        }
        else
        {
            health = 0;
            if (animCoroutine != null)
            {
                StopCoroutine(animCoroutine);
            }
            // Unity can't start a coroutine on an inactive object, so a cloud that is already
            // hidden is left as it is.
            if (gameObject.activeSelf)
            {
                animCoroutine = StartCoroutine(IKillAnim());
            }
        }
    }

    public void KillAnim()
    {
        health = 0;
        if (animCoroutine != null)
        {
            StopCoroutine(animCoroutine);
        }
        if (gameObject.activeSelf)
        {
            animCoroutine = StartCoroutine(IKillAnim());
        }
    }


    private void Kill()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Callers set health before calling this. Only clouds that still have health are reactivated
    /// and reset to their cached pose and colour.
    /// </summary>
    public void RestoreUndo()
    {
        if (health > 0)
        {
            gameObject.SetActive(true);
            if (animCoroutine != null)
            {
                StopCoroutine(animCoroutine);
            }
            var tr = transform;
            tr.localScale = startScale;
            tr.eulerAngles = startRot;
            cloudRend.color = startColor;
        }
    }

    /// <summary>
    /// Shows nothing on screen. It waits about one second of frame time and then reports the hit to
    /// the tutorial.
    /// </summary>
    private IEnumerator IHitAnim()
    {
        float t = 0f;
        while (t <= 1f)
        {
            t += Time.deltaTime;

            yield return new WaitForEndOfFrame();
        }
        s_Tutorial.CheckForTutorialAction(TTutorialAction.WaitForUnMist);
    }

    private IEnumerator IKillAnim()
    {
        AnimationCurve curve = s_Common.instance.curves[0];
        // Makes sure the start values are cached even if Start has not run yet on this object.
        Initialize();
        float rnd = Random.Range(1f, 2f);
        float t = 0f;
        var tr = transform;
        while (t < 1f)
        {
            t += Time.deltaTime * 1f;
            if (t > 1f)
                t = 1f;
            // The curve is sampled backwards, and k becomes the remaining alpha factor. At a point
            // where k is 0.5, the cloud is scaled by 1.175 and its alpha is halved. Z scale is
            // pinned to 1.
            float k = curve.Evaluate(1f - t);
            float s = 1f + (1f - k) * 0.35f;
            tr.localScale = new Vector3(startScale.x * s, startScale.y * s, 1f);
            cloudRend.color = new Color(startColor.r, startColor.g, startColor.b, startColor.a * k);
            yield return new WaitForEndOfFrame();
        }
        yield return new WaitForEndOfFrame();
        // The extra frame wait lets the last faded frame render before the object is deactivated.
        Kill();

        s_Tutorial.CheckForTutorialAction(TTutorialAction.WaitForUnMist);
    }
}
