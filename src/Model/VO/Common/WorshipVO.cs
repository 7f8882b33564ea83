/*
 * Player summary shown for worship: guild, levels, score and worship count.
 */
namespace Galletor.Hunter.Model.VO.Common
{
	public class WorshipVO
	{
		public int uid;
		public string name;
		public string sociatyName;
		public int lv;
		public int viplv;
		public int worship;
		public int eternal;
		public int mount;
		public int likewise;
		public int score;
		public int godlv;
		public int star;
	}
}
