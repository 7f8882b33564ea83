/*
 * Holds one unit's weapon info and wing artifact. Each initializer stores the given value for
 * later reads through Weapon and Wing.
 */
using UnityEngine;
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Model.VO.Common;

namespace Galletor.Hunter.Combat.Entities {
	public class UnitEquipmentCollection : MonoBehaviour {
		public EquipmentInfo Weapon { get; private set; }
		public ArtifactVO Wing { get; private set; }

		public void InitializeWeapon(EquipmentInfo info, Unit unit) {
			Weapon = info;
		}

		public void InitializeWing(ArtifactVO info, Unit unit) {
			Wing = info;
		}
	}
}
