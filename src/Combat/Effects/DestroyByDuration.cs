/*
 * Destroys a one-shot particle effect once its duration has passed.
 */
using System.Collections;
using UnityEngine;

namespace Galletor.Hunter.Combat.Effects {
	public class DestroyByDuration : MonoBehaviour {
		private ParticleSystem mParticleSystem;

		protected void Awake() {
			mParticleSystem = GetComponent<ParticleSystem>();
			if (mParticleSystem == null || mParticleSystem.loop) {
				// Disabled before Start runs, so looping or particle-less objects are left alone.
				enabled = false;
			}
		}

		protected IEnumerator Start() {
			yield return new WaitForSeconds(mParticleSystem.duration);
			Destroy(gameObject);
		}
	}
}
