/*
 * Exchange shop row: item, price, purchase limit and gulid_lv requirement.
 */
namespace Galletor.Hunter.Model.VO.Common
{
	public class ExcShopVO
	{
		public int id;
		
		public int type;
		
		public int item_id;
		
		public int limit_num;
		
		public int price;

		public int gulid_lv;
	}
}
