/*
 * Shakes a camera by playing a clip built in code that moves the camera's local y position. Awake
 * finds the first child Camera, gives it an Animation component and builds the clip from a fixed
 * keyframe curve. Play then starts that clip, so it can only work after Awake has run.
 */
using UnityEngine;

namespace Galletor.Hunter.Combat.Effects {
	public class CameraShake : MonoBehaviour {
		private Animation mAnimation;
		private AnimationClip mCriticalClip;

		public void Play() {
			mAnimation.Play(mCriticalClip.name);
		}

		protected void Awake() {
			var camera = transform.GetComponentInChildren<Camera>();
			mAnimation = camera.gameObject.AddComponent<Animation>();
			mAnimation.playAutomatically = false;

			var criticalCurve = new AnimationCurve(getCritical());
			mCriticalClip = new AnimationClip {
				frameRate = 30f,
				wrapMode = WrapMode.Once,
			};
			// An empty path targets the Transform of the object holding the Animation, which is
			// the camera itself.
			mCriticalClip.SetCurve(string.Empty, typeof(Transform), "localPosition.y", criticalCurve);
			mCriticalClip.name = "Critical";
			mAnimation.AddClip(mCriticalClip, mCriticalClip.name);
			// At speed 5 the one-second curve finishes in about 0.2 seconds.
			mAnimation[mCriticalClip.name].speed = 5f;
		}

		private static Keyframe[] getCritical() {
			return new Keyframe[] {
                new Keyframe(0.000f, 0.000f),
                new Keyframe(0.057f, 0.248f),
                new Keyframe(0.140f, -0.331f),
                new Keyframe(0.315f, 0.165f),
                new Keyframe(0.846f, -0.124f),
                new Keyframe(1.000f, 0.041f),
                new Keyframe(),
                new Keyframe(),
                new Keyframe(),
                new Keyframe(),
            };
		}
	}
}
