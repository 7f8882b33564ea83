/*
 * Ranking reward row for one type.
 */
namespace Galletor.Hunter.Model.VO.Common
{
	public class RankActiveVO
	{
		public int sid;

		/// <summary>
		/// 1英雄等级，2副本boss ，3仙阶取 ，4主宰，5成神，6女性英雄战力，7英雄评分，8坐骑评分，9永恒评分，10比翼评分
		/// </summary>
		public int type;
		
		/// <summary>
		/// Each ranking string pairs with the item string of the same number.
		/// </summary>
		public string ranking_1;
		
		public string item_1;
		
		public string ranking_2;
		
		public string item_2;
		
		public string ranking_3;
		
		public string item_3;
		
		public int open_server_day;
	}
}
