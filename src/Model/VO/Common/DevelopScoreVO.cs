namespace Galletor.Hunter.Model.VO.Common
{
	/// <summary>
	/// Holds one value for each grade from s to d, for a given type and sub_type pair.
	/// </summary>
	public class DevelopScoreVO
	{
		/// <summary>
		/// 排名
		/// </summary>
		public int sid;

		/// <summary>
		/// 类型，0英雄等级;1副本BOSS;2仙阶;3主宰;4转生;5角女性战力;6角色评分;7坐骑评分;8永恒评分;9比翼评分
		/// </summary>
		public int type;
		/// <summary>
		/// 比翼：0翼羽，1连理;其他0
		/// </summary>
		public int sub_type;

		public int s;

		public int a;

		public int b;

		public int c;

		public int d;
	}
}
