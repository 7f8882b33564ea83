/*
 * Base class for combat objects. It caches its GameObject and Transform on first read, and later
 * reads return the cached reference.
 */
using UnityEngine;

namespace Galletor.Hunter.Combat.Entities {
	public class Entity : MonoBehaviour {
		private GameObject mGameObject;
		private Transform mTransform;

		public GameObject GameObject {
			get {
				if (mGameObject == null) {
					mGameObject = gameObject;
				}
				return mGameObject;
			}
		}

		public Transform Transform {
			get {
				if (mTransform == null) {
					mTransform = transform;
				}
				return mTransform;
			}
		}
	}
}
