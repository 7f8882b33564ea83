using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.Equipment;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.Model.Package
{
	/// <summary>
	/// One stack in the bag (or a worn piece). Field names are the JSON keys.
	/// </summary>
	public class PackageInfoVO
	{
		/// <summary> ItemVO.sub_type of an equipment item: the slot it is worn in. </summary>
		public enum WeaponType
		{
			Helmet = 1,
			Clothe = 2,
			Pant = 3,
			Shoe = 4,
			Belt = 5,
			Necklace = 6,
			Ring = 7,
			Jade = 8,
			Weapon = 9
		}

		public int userItemId;

		public int itemId;

		public int level;

		public int num;

		public int reforge;

		/// <summary> Looked up on each read, because itemId changes when a piece advances. </summary>
		public ItemVO ItemVO {
			get { return Singleton<StaticHttpData>.Instance.GetItem (itemId); }
		}

		public EquipmentVO EquipmentVO {
			get { return new EquipmentVO (this); }
		}
	}
}
