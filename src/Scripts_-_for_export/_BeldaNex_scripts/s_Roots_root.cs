/*
 * Holds one root's health and renderers and plays its damage and death animations. Hit lowers
 * health and runs a short hit coroutine while health stays above zero, and the kill coroutine
 * otherwise; KillAnim goes straight to the kill. Starting an animation stops the one before, so at
 * most one runs per root. The kill coroutine wobbles the root, spawns the explosion prefab chosen
 * by template, then destroys the object.
 */
using UnityEngine;
using System.Collections;

public class s_Roots_root : MonoBehaviour 
{
	[Header("Internal (not for edit)")]
	public int template;
	public int health = 1;
	public SpriteRenderer rootRend;
	public SpriteRenderer baseRend;
	public UnityEngine.Rendering.SortingGroup sortingGroup;

	/// <summary>
	/// Handle of the running animation, kept so the next animation can stop it.
	/// </summary>
	Coroutine animCoroutine;


	public void Hit()
	{
		health--;
		if (health > 0) {
			if (animCoroutine != null) {
				StopCoroutine (animCoroutine);
			}
			animCoroutine = StartCoroutine (IHitAnim ());
		} else {
			// Clamps to zero so repeated hits never leave negative health.
			health = 0;
			if (animCoroutine != null) {
				StopCoroutine (animCoroutine);
			}
			animCoroutine = StartCoroutine (IKillAnim ());
		}
	}

	public void KillAnim()
	{
		health = 0;
		if (animCoroutine != null) {
			StopCoroutine (animCoroutine);
		}
		animCoroutine = StartCoroutine (IKillAnim ());
	}

	void Kill() {
		GameObject.Destroy (gameObject);
	}

	IEnumerator IHitAnim() {
		float time = 0.0f;
		while (time <= 1.0f) {
			time += Time.deltaTime;
			yield return new WaitForEndOfFrame ();
		}
	}

	IEnumerator IKillAnim() {
		AnimationCurve curve = s_Common.instance.curves [5];
		Transform tr = transform;
		Vector3 startRot = tr.eulerAngles;
		// Example: at a curve value of 1 with rnd 1.5, sin(7.5) times 2 gives about 1.88 degrees
		// of tilt from the start rotation.
		float rnd = Random.Range (1.0f, 2.0f);
		float time = 0.0f;
		while (time < 1.0f) {
			// Advances 2.5 per second, so the wobble lasts about 0.4 s.
			time += Time.deltaTime * 2.5f;
			if (time > 1.0f) {
				time = 1.0f;
			}
			float eval = curve.Evaluate (time);
			float angleFact = Mathf.Sin (eval * 5.0f * rnd)*2.0f;
			tr.eulerAngles = new Vector3 (startRot.x, startRot.y, startRot.z + angleFact);
			yield return new WaitForEndOfFrame ();
		}

		// template picks the explosion prefab; an out-of-range or empty entry skips the effect,
		// but the root is still destroyed.
		if (template < s_Prefabs.instance.pEffects.pRootsExplosion.Length) {
			if (s_Prefabs.instance.pEffects.pRootsExplosion [template] != null) {
				GameObject explosionGO = Instantiate (s_Prefabs.instance.pEffects.pRootsExplosion [template], transform.position, Quaternion.identity);
				Transform explosionTr = explosionGO.transform;
				explosionTr.position = transform.position;
				explosionTr.rotation = transform.rotation;
				explosionTr.localScale = transform.localScale;
				s_SplintersExplosion explosion = explosionGO.GetComponent<s_SplintersExplosion> ();
				if (explosion != null) {
					explosion.StartExplosion ();
				}
			}
		}

		yield return new WaitForEndOfFrame ();
		Kill ();
	}

	#region system functions
	
	#endregion
	#region internal functions

	#endregion
}
