/*
 * Compose recipe row: up to five input item ids, the result item, the success chance and the gold
 * cost.
 */
namespace Galletor.Hunter.Model.VO.Common
{
	public class ComposeVO
	{
		public int sid;
		
		public int type;
		
		public string item1_id;
		
		public string item2_id;
		
		public string item3_id;
		
		public string item4_id;
		
		public string item5_id;
		
		public string com_item_id;
		
		public int chance;
		
		public int gold;
	}
}
