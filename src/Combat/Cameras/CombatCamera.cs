using UnityEngine;
using Galletor.Hunter.Combat.Effects;

namespace Galletor.Hunter.Combat.Cameras {
	/// <summary>
	/// The combat camera rig. The last one awakened is Main.
	/// </summary>
	public class CombatCamera : MonoBehaviour {
		private CameraShake mShake;

		public static CombatCamera Main { get; private set; }

		public void Shake() {
			mShake.Play();
		}

		protected void Awake() {
			Main = this;
			mShake = GetComponent<CameraShake>();
			if (mShake == null) {
				mShake = gameObject.AddComponent<CameraShake>();
			}
		}

		protected void OnDestroy() {
			if (Main == this) { Main = null; }
		}
	}
}
