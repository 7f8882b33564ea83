using System.Collections;
using System.Linq;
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
		public CombatLog CurrentLog { get; private set; }

		public void Initialize(CombatPlayerConfigInfo config, CombatHud hud, Map map) {
			Config = config;
			Hud = hud;
			Map = map;
			mFactory = new ActionPlayerFactory(config);
		}

		/// <summary>
		/// Units of the last fight that are dead or not in this log leave the field first.
		/// </summary>
		public IEnumerator PlayLog(CombatLog log) {
			IsPlaying = true;
			CurrentLog = log;
			UnitInfo[] units = log.playerList ?? new UnitInfo[0];
			Map.Remove(unit => !unit.Properties.IsAlive || units.All(info => info.pid != unit.Properties.Id));
			foreach (UnitInfo info in units) {
				Map.Spawn(info);
			}
			if (log.rounds != null) {
				foreach (ActionInfo round in log.rounds) {
					yield return StartCoroutine(Play(round, true));
				}
			}
			IsPlaying = false;
		}

		/// <summary>
		/// Ends the log on screen at once (a special fight takes the field).
		/// </summary>
		public void Stop() {
			StopAllCoroutines();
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
