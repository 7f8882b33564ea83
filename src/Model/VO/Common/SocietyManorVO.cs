/*
 * Manor rows, plus the team and member records shown for them; teams carry both member ids and
 * member details.
 */
namespace Galletor.Hunter.Model.VO.Common
{
	public class SocietyManorVO
	{
		public int sid;
		
		public string name;

		public string scene_id;
		
		public int lv;
		
		public int rew_exp;
		
		public int rew_gold;

		public string rew_item;
		
		public int x;
		
		public int y;
	}

	public class SocietyManorTeamVO
	{
		public int teamId;
		public int sid;
		public int sociatyId;
		public int fightVal;
		public int teamLeader;
		public string leaderName;
		public int[] members;
		public int haspasswd;
		public int office;
		public int leaderlv;
		public int score;
		public int rank;
		public ManorMemberVO[] memberList;

		public string officeString {
			get {
				// Office values count down to language keys, e.g. office 1 gives "Lv5" and office
				// 5 gives "Lv1".
				return Framework.Common.Singleton<Framework.Language.LanguageSystem>.Instance.getText ("SocietyMember", "Lv" + (6 - office));
			}
		}
	}

	public class ManorMemberVO
	{
		public int uid;
		public string name;
		public int lv;
		public int viplv;
		public int fightVal;
		public int office;

		public string officeString {
			get {
				// Uses the same office-to-key mapping as the team leader's office.
				return Framework.Common.Singleton<Framework.Language.LanguageSystem>.Instance.getText ("SocietyMember", "Lv" + (6 - office));
			}
		}
	}
}
