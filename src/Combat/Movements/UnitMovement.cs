/*
 * Follow sets the target and starts moving only when the target is farther than StopDistance. Each
 * Update then steps toward it at Speed units per second and switches to the stand animation on
 * arrival. A lost target just stops the movement.
 */
using UnityEngine;
using Galletor.Hunter.Combat.Entities;

namespace Galletor.Hunter.Combat.Movements {
	/// <summary>
	/// Moves the unit toward a target until it is within StopDistance.
	/// </summary>
	public class UnitMovement : MonoBehaviour {
		public float Speed = 8f;
		private Unit mUnit;
		private Unit mTarget;

		public float StopDistance { get; set; }
		public bool IsMoving { get; private set; }

		public void Follow(Unit target, bool run) {
			mTarget = target;
			IsMoving = distance() > StopDistance;
			if (IsMoving && run) {
				mUnit.Animation.PlayRun();
			}
		}

		protected void Awake() {
			mUnit = GetComponent<Unit>();
		}

		protected void Update() {
			if (!IsMoving) { return; }
			if (mTarget == null) {
				IsMoving = false;
				return;
			}
			Vector3 delta = mTarget.Transform.position - transform.position;
			float step = Speed * Time.deltaTime;
			float left = delta.magnitude - StopDistance;
			// Example: 5 away, StopDistance 1 and step 0.5 moves 0.5 this frame. Once left is at
			// most step, the unit lands exactly 1 away instead of overshooting.
			if (left <= step) {
				transform.position = transform.position + delta.normalized * left;
				IsMoving = false;
				mUnit.Animation.PlayStand();
			} else {
				transform.position = transform.position + delta.normalized * step;
			}
		}

		private float distance() {
			if (mTarget == null) { return 0f; }
			return (mTarget.Transform.position - transform.position).magnitude;
		}
	}
}
