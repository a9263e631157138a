/*
 * Plays every particle system among its children. After lifeTime seconds it reports the finished
 * splinter animation to the tutorial and destroys itself.
 */
using UnityEngine;
using System.Collections;

// щепки разрушенного корня
public class s_SplintersExplosion : MonoBehaviour {
	public float lifeTime = 1.5f;

	public void StartExplosion () {
		foreach (ParticleSystem fx in GetComponentsInChildren<ParticleSystem> ()) {
			fx.Play ();
		}
		StartCoroutine (IExplosion ());
	}

	IEnumerator IExplosion () {
		yield return new WaitForSeconds (lifeTime);
		s_Tutorial.CheckForTutorialAction (TTutorialAction.WaitForSplinterAnimFinished);
		Destroy (gameObject);
	}
}
