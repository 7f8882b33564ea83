/*
 * Gives the player level at which a named system opens.
 */
namespace Galletor.Hunter.Model.VO.Common
{
	/// <summary>
	/// 系统功能开启类
	/// </summary>
	public class UnlockSystemVO
	{
		public int id;

		public int unlock_lv;

		public string system;
	}

}
