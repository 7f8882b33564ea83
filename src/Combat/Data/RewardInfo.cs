/*
 * Reward totals of a fight: experience, gold and smelting, plus an array of item rewards.
 */
namespace Galletor.Hunter.Combat.Data {
	public class RewardInfo {
		public int exp;
		public int gold;
		public int smelting;
		public RewardItemInfo[] items;
	}
}
