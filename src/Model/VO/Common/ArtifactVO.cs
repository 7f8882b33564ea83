/*
 * Artifact rows with stats and upgrade costs, plus artifact reward rows.
 */
namespace Galletor.Hunter.Model.VO.Common
{
	public class ArtifactVO
	{
		public int sid ;
		/// <summary>
		/// 0随机1灵2兽
		/// </summary>
		public int type;
		
		public int next_id;
		
		public int level;
		
		public string name;
		
		public int model;
		
		public string title;
		
		public int diamond;
		
		public int schedule_min;
		
		public int schedule_max;
		
		public int chance;
		
		public int item_id;
		
		public int item2_id;
		
		public int item_num;
		
		public int cop_num;
		
		public int hp;
		
		public int mp;
		
		public int attack;
		
		public int armor;
		
		public int hit;
		
		public int dodge;
		
		public int crit;
		
		public int uncrit;
		
		public int skill_id;

		/// <summary>
		/// Uses the same weights as the god-head power but in double, truncated by the cast, e.g.
		/// hp 100 and dodge 5 give 30 + 50 = 80.
		/// </summary>
		public int MilitaryPower
		{
			get { 
				var power = hp * 0.3 + mp * 1 + attack * 15 + armor * 15 + hit * 1 + dodge * 10 + crit * 2 + uncrit * 1;
				return (int)power;
			}
		}
	}
	
	/// <summary>
	/// Here type uses its own numbering, which differs from ArtifactVO.type.
	/// </summary>
	public class ArtifactRewardVO
	{
		public int sid;
		
		//1灵2兽3坐骑
		public int type;
		//id
		public int artifact_id;

		public int level;
		
		public string name;
		
		public string item_id;
	}
}
