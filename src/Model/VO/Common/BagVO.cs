namespace Galletor.Hunter.Model.VO.Common
{
	public class BagVO
	{
		public string id;
		/// <summary>
		/// 开启等级
		/// </summary>
		public string opentype;
		/// <summary>
		/// 钻石解锁需求
		/// </summary>
		public string diamond;
		/// <summary>
		/// 挑战类副本
		/// </summary>
		public string times;

		/// <summary>
		/// The string is parsed on every read, so id must hold a decimal integer or int.Parse
		/// throws.
		/// </summary>
		public int Id{ get { return int.Parse (id); } }
	}
}
