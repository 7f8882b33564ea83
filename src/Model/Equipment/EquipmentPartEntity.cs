/*
 * Maps each of the ten equipment slot names, from helmet to weapon with ring1 and ring2 as
 * separate slots, to an entity holding the name shown for that slot.
 */
using System.Collections.Generic;

namespace Galletor.Hunter.Model.Equipment
{
	/// <summary>
	/// Display data of an equipment slot, keyed by EquipmentPart name.
	/// </summary>
	public class EquipmentPartEntity
	{
		public string Name;

		/// <summary>
		/// Keys must match the EquipmentPart member names exactly; indexing with any other string
		/// throws KeyNotFoundException.
		/// </summary>
		public static readonly Dictionary<string, EquipmentPartEntity> Entitys = new Dictionary<string, EquipmentPartEntity> {
			{ "helmet", new EquipmentPartEntity { Name = "头盔" } },
			{ "clothe", new EquipmentPartEntity { Name = "衣服" } },
			{ "pant", new EquipmentPartEntity { Name = "裤子" } },
			{ "shoe", new EquipmentPartEntity { Name = "鞋子" } },
			{ "belt", new EquipmentPartEntity { Name = "腰带" } },
			{ "necklace", new EquipmentPartEntity { Name = "项链" } },
			{ "ring1", new EquipmentPartEntity { Name = "戒指1" } },
			{ "ring2", new EquipmentPartEntity { Name = "戒指2" } },
			{ "jade", new EquipmentPartEntity { Name = "玉佩" } },
			{ "weapon", new EquipmentPartEntity { Name = "武器" } }
		};
	}
}
