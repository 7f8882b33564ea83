/*
 * Experience value for one role level.
 */
namespace Galletor.Hunter.Model.VO.Common
{
	public class RoleExpVO
	{
		public int lv;
		public double exp;
	}
}
