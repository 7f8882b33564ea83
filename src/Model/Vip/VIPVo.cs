/*
 * Benefits granted at one VIP level.
 */
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.Model.Vip
{
	public class VIPVo
	{
		public int vip ;
		
		public int recharge ;

		public int RMB ;

		public int search_time ;

		/// <summary>
		/// 快速挑战BOSS
		/// </summary>
		public int quick_fight_num ;

		public string exp_add ;

		/// <summary>
		/// 无限制P扫荡
		/// </summary>
		public int unlimited_quick_num ;

		public int boss_quick_num ;

		public int resign_num ;

		public string open_slot_add ;

		public int horn_num ;

		public int vip_dungeon_1 ;
		
		public int vip_dungeon_6 ;

		public int vip_dungeon_9 ;

		/// <summary>
		/// Total of the three VIP dungeon counts.
		/// </summary>
		public int vip_dungeon{get{ return vip_dungeon_1 + vip_dungeon_6 + vip_dungeon_9; }}

		public string gift;

		/// <summary>
		/// Returns 0 only when gift equals the empty string; a null gift counts as 1.
		/// </summary>
		public int giftNum {get{return gift == string.Empty ? 0 : 1; }}

		public int item ;

		public string itemName{ get { 
				// Item 0 means no item and shows the localized none text.
				if (item == 0) {
					return Singleton<LanguageSystem>.Instance.getText ("common", "none");
				}
				// Otherwise the name comes from the item table.
				return Singleton<StaticHttpData>.Instance.GetItem (item).name;
			} 
		}

	}
}
