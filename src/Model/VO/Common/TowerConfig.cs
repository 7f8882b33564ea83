/*
 * Tower floor row linked both ways by pre_id and next_id, with its NPC and rewards.
 */
namespace Galletor.Hunter.Model.VO.Common
{
	public class TowerConfig
	{
		public int id;

		public int pre_id;
		public int next_id;
		public int level;

		public int npc_id;

		/// <summary>
		///自动战斗每分钟造成的伤害
		/// </summary>
		public int damage_desc;

		public string item;	
		
		public int gold;
		
		public int diamond;
		
		public int exp;
	}
}
