/*
 * Remembers the signed user info together with the chosen server's id and URL.
 */
using Galletor.Hunter.Model.VO;

namespace Galletor.Hunter.Model.VO.User
{
	public class UserCacheVO
	{
		public SppPuinfo puinfo;
		public int ServerId;
		public string ServerUrl;
	}
}
