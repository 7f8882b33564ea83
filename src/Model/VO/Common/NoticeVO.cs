/*
 * One notice: id, type and text.
 */
namespace Galletor.Hunter.Model.VO.Common
{
	public class NoticeVO
	{
		public int id;
		public int type;
		public string desc;
	}
}
