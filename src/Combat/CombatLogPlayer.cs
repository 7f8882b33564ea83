using System.Collections;
using UnityEngine;
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Combat.Data.Configs;
using Galletor.Hunter.Combat.Huds;
using Galletor.Hunter.Combat.Maps;

namespace Galletor.Hunter.Combat {
	/// <summary>
	/// Plays a CombatLog: spawns its units through Map, then plays the rounds in order, each through the
	/// ActionPlayer that ActionPlayerFactory picks for its sid.
	/// </summary>
	public class CombatLogPlayer : MonoBehaviour {
		public float RoundInterval = 0.5f;
		private ActionPlayerFactory mFactory;

		public CombatPlayerConfigInfo Config { get; private set; }
		public CombatHud Hud { get; private set; }
		public Map Map { get; private set; }
		public bool IsPlaying { get; private set; }

		public void Initialize(CombatPlayerConfigInfo config, CombatHud hud, Map map) {
			Config = config;
			Hud = hud;
			Map = map;
			mFactory = new ActionPlayerFactory(config);
		}

		public IEnumerator PlayLog(CombatLog log) {
			IsPlaying = true;
			if (log.playerList != null) {
				foreach (UnitInfo info in log.playerList) {
					Map.Spawn(info);
				}
			}
			if (log.rounds != null) {
				foreach (ActionInfo round in log.rounds) {
					yield return StartCoroutine(Play(round, true));
				}
			}
			IsPlaying = false;
		}

		/// <summary>
		/// isRound is true for a top-level round, which is followed by RoundInterval; chained effects pass false.
		/// </summary>
		public IEnumerator Play(ActionInfo action, bool isRound) {
			ActionPlayer player = mFactory.Create(this, action.sid);
			yield return StartCoroutine(player.Play(action));
			if (isRound) {
				yield return new WaitForSeconds(RoundInterval);
			}
		}
	}
}
