/*
 * Skill level row: next_id chains the levels, and ini_id points at the first one.
 */
namespace Galletor.Hunter.Model.VO.Common
{
	public class SkillVO
	{
		
		public int id;

		/// <summary>
		/// next_id, ini_id and pre_skill_id all refer to the id of other rows.
		/// </summary>
		public int next_id;
		//初始技能ID
		public int ini_id;

		/// <summary>
		/// 意义不大
		/// </summary>
		public int type;

		public int cooldown;

		/// <summary>
		/// 颜色
		/// </summary>
		public int quality;

		public int pre_skill_id;
		
		public string name;
		
		public int unlock;
		
		public int level;
		
		public int levelup_misc;

		public int levelup_gold;
		
		public string icon;
		
		public int cost_mp;

		public int item_num;

		public string desc;
	}
}
