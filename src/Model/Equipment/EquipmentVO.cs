using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.VO.Common;

namespace Galletor.Hunter.Model.Equipment
{
	/// <summary>
	/// A piece of equipment as shown: the bag entry with its item row and stats.
	/// </summary>
	public class EquipmentVO
	{
		private readonly PackageInfoVO _info;

		public EquipmentVO (PackageInfoVO info)
		{
			_info = info;
		}

		public PackageInfoVO PackageInfo { get { return _info; } }

		public int ItemId { get { return _info.itemId; } }

		public int UserItemId { get { return _info.userItemId; } }

		/// <summary> Enhancement level (+n). </summary>
		public int Level { get { return _info.level; } }

		private ItemVO Item { get { return _info.ItemVO; } }

		public int Quality { get { return Item == null ? 0 : Item.quality; } }

		public string Icon { get { return Item == null ? "0" : Item.icon; } }

		public string Name { get { return Item == null ? string.Empty : Item.name; } }

		public int RequireLevel { get { return Item == null ? 0 : Item.level; } }

		/// <summary>
		/// The equip row's stats weighted as UserVO.MilitaryPower, raised by a tenth for each enhancement level.
		/// </summary>
		public int Power {
			get {
				var eq = Item == null ? null : EquipVO.Parse (Item);
				if (eq == null)
					return 0;
				var power = eq.hp * 0.3f + eq.mp * 1f + eq.attack * 15 + eq.armor * 15 + eq.hit * 1 + eq.dodge * 10 + eq.crit * 2 + eq.uncrit * 1;
				return (int)(power * (1 + Level * 0.1f));
			}
		}
	}
}
