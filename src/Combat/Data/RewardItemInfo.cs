/*
 * One rewarded item, with its item id, level, count and a userItemId.
 */
namespace Galletor.Hunter.Combat.Data {
	public class RewardItemInfo {
		public int itemId;
		public int level;
		public int num;
		public int userItemId;
	}
}
