/*
 * Destroys a particle effect once no particles remain, checking on each physics step.
 */
using UnityEngine;

namespace Galletor.Hunter.Combat.Effects {
	public class DestroyOnComplete : MonoBehaviour {
		private ParticleSystem mParticleSystem;

		protected void Awake() {
			mParticleSystem = GetComponent<ParticleSystem>();
			if (mParticleSystem == null) {
				// Disabling stops FixedUpdate, so the object then stays.
				enabled = false;
			}
		}

		protected void FixedUpdate() {
			if (!mParticleSystem.IsAlive()) {
				Destroy(gameObject);
			}
		}
	}
}
