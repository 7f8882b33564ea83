namespace Galletor.Hunter.Model.VO.Common
{
	/// <summary>
	/// Guild level row. Unlike most currency fields here, gold is a double.
	/// </summary>
	public class GulidVO
	{
		public int sid;
		/// <summary>
		/// 公会等级
		/// </summary>
		public int level;

		public int contribution;

		public double gold;

		/// <summary>
		/// 鼓舞令获取800贡献
		/// </summary>
		public int num_39001;

		public int num_39002;
		
		public int num_39003;
		
		public int num_39004;

		/// <summary>
		/// 描述
		/// </summary>
		public string desc;
	}
}
