/*
 * VIP scene row: required VIP level, entry limit and drop ids.
 */
namespace Galletor.Hunter.Model.VO.Common
{
	public class VipSenceVO
	{
		public int sid;
		
		public int vip_lv;
		
		public string name;
		
		public string scene_icon;
		
		public string scene_id;
		
		public string npc_id;
		
		public int limit_num;

		public string drop_id;
	}
}
