/*
 * Item definition row; many numeric-looking fields are held as strings.
 */
namespace Galletor.Hunter.Model.VO.Common
{
	public class ItemVO 
	{
		public string sid;
		
		public string name;
		
		public string desc;
		
		public string icon;
		
		public int type;
		
		public int sub_type;
		
		public int level;
		
		public int quality;
		
		public string buy_price;
		
		public string sale_price;
		
		public string career_type;

		public string need_broadcast;

		public string dorp;//能否砸了

		public string max_lapnum;

		public string max_usenum;

		public string trigger_id;

		public string exp_num;

		public string glod_num;

		public string skill_id;

		public string ob_road;

		/// <summary>
		/// Parses sid on every read, and a null or non-numeric sid throws. EquipVO.Parse uses this
		/// value as its lookup key.
		/// </summary>
		public int itemId{get{ return int.Parse (sid);}
		}	
	}
}
