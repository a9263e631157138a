/*
 * Stops every listed particle system, allowing a null array and null entries.
 */
using UnityEngine;

public class s_StopParticleSystems : MonoBehaviour {
	
	public ParticleSystem[] fXs;

	public void Stop () {
		if (fXs != null) {
			for (int i = 0, len = fXs.Length; i < len; i++)
			{
				if (fXs[i] != null) {fXs[i].Stop();}
			}
		}
	}
}
