namespace Galletor.Hunter.Model.VO.Common
{
	/// <summary>
	/// Reward row for one date. status depends on the player, while the other fields come from
	/// config.
	/// </summary>
	public class LoginAwardVO
	{
		public int sid;
		/// <summary>
		/// 每月1日开放表
		/// </summary>
		public int type;

		/// <summary>
		/// 日期
		/// </summary>
		public int date;
		
		public string item;
		
		public int gold;
		
		public int diamond;
		
		public int exp;

		public string desc;

		/// <summary>
		/// -1未登陆，0未领取；1已领取
		/// </summary>
		public int status;

	}
}
