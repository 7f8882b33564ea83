using System.Collections.Generic;
using System.Linq;
using Galletor.Hunter.Controller.Equipment;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;

namespace Galletor.Hunter.Model.Equipment
{
	/// <summary>
	/// Worn equipment (kept by UserModel) and the bag's equipment per slot.
	/// </summary>
	public class EquipmentModel : Singleton<EquipmentModel>
	{
		/// <summary> ItemVO.type of equipment. </summary>
		private const int EquipType = (int)PackageType.Equip;

		public EquipmentVO EquipmentByPart (EquipmentPart part)
		{
			return Singleton<UserModel>.Instance.GetUserEquipment (part);
		}

		/// <summary> Bag equipment that fits the slot; sortByPower puts the strongest first. </summary>
		public List<EquipmentVO> GetEquipmentsByType (EquipmentPart part, bool sortByPower)
		{
			var subType = (int)SubTypeOf (part);
			var list = Singleton<PackageModel>.Instance.BagItems
				.Where (i => i.ItemVO != null && i.ItemVO.type == EquipType && i.ItemVO.sub_type == subType)
				.Select (i => i.EquipmentVO).ToList ();
			if (sortByPower)
				list = list.OrderByDescending (e => e.Power).ToList ();
			return list;
		}

		/// <summary> The strongest piece for the slot the player may wear (bag or worn), or null when there is none. </summary>
		public EquipmentVO CommendEquipmentsByPart (EquipmentPart part)
		{
			var level = Singleton<UserModel>.Instance.Level;
			EquipmentVO best = EquipmentByPart (part);
			foreach (var vo in GetEquipmentsByType (part, false)) {
				if (vo.RequireLevel <= level && (best == null || vo.Power > best.Power))
					best = vo;
			}
			return best;
		}

		public static PackageInfoVO.WeaponType SubTypeOf (EquipmentPart part)
		{
			switch (part) {
			case EquipmentPart.helmet: return PackageInfoVO.WeaponType.Helmet;
			case EquipmentPart.clothe: return PackageInfoVO.WeaponType.Clothe;
			case EquipmentPart.pant: return PackageInfoVO.WeaponType.Pant;
			case EquipmentPart.shoe: return PackageInfoVO.WeaponType.Shoe;
			case EquipmentPart.belt: return PackageInfoVO.WeaponType.Belt;
			case EquipmentPart.necklace: return PackageInfoVO.WeaponType.Necklace;
			case EquipmentPart.ring1:
			case EquipmentPart.ring2: return PackageInfoVO.WeaponType.Ring;
			case EquipmentPart.jade: return PackageInfoVO.WeaponType.Jade;
			default: return PackageInfoVO.WeaponType.Weapon;
			}
		}
	}
}
