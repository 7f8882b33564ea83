/*
 * Bundles an artifact with a weapon quality; Unit builds one with quality 0 when no weapon id is
 * set.
 */
using Galletor.Hunter.Model.VO.Common;

namespace Galletor.Hunter.Combat.Data {
	public class EquipmentInfo {
		public ArtifactVO ArtifactVO;
		public int WeaponQuality;

		public EquipmentInfo(
			ArtifactVO artifactVO,
			int weaponQuality)
		{
			ArtifactVO = artifactVO;
			WeaponQuality = weaponQuality;
		}
	}
}
