/*
 * Shows or removes a buff's visual effect on the unit the map finds by the action's from.id. The
 * VFX id is read from the buff's JSON parameter. Both coroutines finish in one step.
 */
using System.Collections;
using Newtonsoft.Json.Linq;
using Galletor.Hunter.Combat.Data;

namespace Galletor.Hunter.Combat {
	/// <summary>
	/// Shows and removes a buff's effect (param "effect", a VFX id) on unit(from.id). No config, no effect.
	/// </summary>
	public class BuffPlayer {
		private readonly CombatLogPlayer mCombatLogPlayer;
		private readonly JObject mConfig;

		public BuffPlayer(CombatLogPlayer combatLogPlayer, JObject config) {
			mCombatLogPlayer = combatLogPlayer;
			mConfig = config;
		}

		public IEnumerator PlayAdd(ActionInfo action) {
			string effect = getEffect();
			if (effect != null) {
				mCombatLogPlayer.Map.GetUnitById(action.from.id).Effect.Play(effect);
			}
			yield break;
		}

		public IEnumerator PlayRemove(ActionInfo action) {
			string effect = getEffect();
			if (effect != null) {
				mCombatLogPlayer.Map.GetUnitById(action.from.id).Effect.Remove(effect);
			}
			yield break;
		}

		private string getEffect() {
			if (mConfig == null) { return null; }
			// With errorWhenNoMatch false, a missing "effect" key gives null instead of throwing,
			// so that buff plays nothing.
			JToken token = mConfig.SelectToken("effect", false);
			return token == null ? null : token.ToObject<string>();
		}
	}
}
