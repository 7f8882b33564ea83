/*
 * Recharge activity row: diamond_misc amount, reward items, claim count and cycle.
 */
namespace Galletor.Hunter.Model.VO.Common
{
	public class RechargeActivityVO
	{
		public int sid;
		
		public int type;
		
		public int diamond_misc;
		
		public string item;
		
		public int receive_num;
		
		public int limit_item;
		
		public int cycle;
	}
}
