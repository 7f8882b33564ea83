/*
 * Maps a player's combat config, the JSON arrays actions and buffs, into the two config types.
 */
using Newtonsoft.Json;

namespace Galletor.Hunter.Combat.Data.Configs {
	public class CombatPlayerConfigInfo {
		[JsonProperty("actions")]
		public ActionConfigInfo[] ActionConfigs;

		[JsonProperty("buffs")]
		public BuffConfigInfo[] BuffConfigs;
	}
}
