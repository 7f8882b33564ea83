/*
 * Builds a BuffPlayer whose JSON config is the Parameter of the matching BuffConfigs entry.
 */
using System.Linq;
using Galletor.Hunter.Combat.Data.Configs;

namespace Galletor.Hunter.Combat {
	public class BuffPlayerFactory {
		private readonly CombatPlayerConfigInfo mConfig;

		public BuffPlayerFactory(CombatPlayerConfigInfo config) {
			mConfig = config;
		}

		/// <summary>
		/// An unknown buff id gives a player without effect.
		/// </summary>
		public BuffPlayer Create(CombatLogPlayer combatLogPlayer, int buffId) {
			// A null list or no matching Id both give null. With duplicate ids, the first entry
			// wins.
			BuffConfigInfo info = mConfig.BuffConfigs == null ? null : mConfig.BuffConfigs.FirstOrDefault(b => b.Id == buffId);
			return new BuffPlayer(combatLogPlayer, info == null ? null : info.Parameter);
		}
	}
}
