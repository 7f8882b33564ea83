/*
 * Equipment stat row tied to an item definition.
 */
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.Model.VO.Common
{
	public class EquipVO
	{
		public int item_id;
		
		public int hp;
		
		public int mp;
		
		public int attack;
		
		public int armor;
		
		public int hit;
		
		public int dodge;
		
		public int crit;
		
		public int uncrit;

		private ItemVO _itemVO;

		public int Id{ get { return item_id; } }

		public ItemVO ItemVO{
			get {
				// Looks the item up once and keeps it for later calls.
				return _itemVO ?? (_itemVO = Singleton<StaticHttpData>.Instance.GetItem (item_id));
			}
		}

		/// <summary>
		/// Returns null when no equipment row matches the item id. Otherwise it attaches the given
		/// item, so ItemVO skips its lookup.
		/// </summary>
		public static EquipVO Parse (ItemVO itemVO)
		{
			var eq = Singleton<StaticHttpData>.Instance.GetEquip (itemVO.itemId);
			if (eq != null)
				eq._itemVO = itemVO;
			return eq;
		}

	}
}
