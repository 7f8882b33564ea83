/*
 * Meridian rows list their acupoint ids as a string; acupoint rows carry the unlock level, cost,
 * stats and position.
 */
namespace Galletor.Hunter.Model.VO.Common
{
	public class MeridiansVO
	{
		public int sid;

		public int next_id;
		
		public string name;

		public string acupoint_id;
	}

	public class AcupointVO
	{
		public int sid;

		public int next_id;
		public string name;
		/// <summary>
		/// 解锁角色等级
		/// </summary>
		public int unlock;

		public int cop_num;
		/// <summary>
		/// 失败概率
		/// </summary>
		public int chance;

		public int hp;
		
		public int mp;
		
		public int attack;
		
		public int armor;
		
		public int hit;
		
		public int dodge;
		
		public int crit;
		
		public int uncrit;

		public int x;

		public int y;

		public int z;

		public int MilitaryPower
		{
			get{ 
				// A weighted sum with fractional weights, truncated by the cast, e.g. hp 100 and
				// attack 10 give 50 + 30 = 80.
				double power = hp * 0.5 + mp * 0.5 + attack * 3 + armor * 3 + hit * 0.3 + dodge * 0.2 + crit * 1.2 + uncrit * 1.2;
				return (int)power;
			}
		}
	}
}
