/*
 * Stat template row with an integer power score.
 */
namespace Galletor.Hunter.Model.VO.Common
{
	/// <summary>
	/// 宝石/圣石/图腾/碎片模版
	/// </summary>
	public class GemVO
	{
		public int sid; 
		
		public int hp;
		
		public int mp;
		
		public int attack;
		
		public int armor;
		
		public int hit;
		
		public int dodge;
		
		public int crit;
		
		public int uncrit;
		
		public int skill_id;

		public int power
		{
			// Integer weights with no rounding, e.g. hit 2 and crit 1 give 40 + 25 = 65.
			get{ return hp+mp+attack*5+armor*5+hit*20+dodge*20+crit*25+uncrit*25;}
		}
	}
}
