using System.Collections.Generic;
using UnityEngine;
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Combat.Effects;
using Galletor.Hunter.Combat.Entities;

namespace Galletor.Hunter.Combat.Maps {
	/// <summary>
	/// The units of a fight, keyed by pid. Units of the same pid are reused between fights.
	/// </summary>
	public class Map : MonoBehaviour {
		private readonly Dictionary<string, Unit> mUnits = new Dictionary<string, Unit>();

		public IEnumerable<Unit> Units {
			get { return mUnits.Values; }
		}

		public Unit GetUnitById(string id) {
			Unit unit;
			mUnits.TryGetValue(id, out unit);
			return unit;
		}

		public Unit Spawn(UnitInfo info, bool sync = false) {
			Unit unit = GetUnitById(info.pid);
			if (unit == null) {
				var go = new GameObject(info.pid);
				go.transform.SetParent(transform, false);
				unit = go.AddComponent<Unit>();
				go.AddComponent<FadeAlphaOnDead>();
				mUnits[info.pid] = unit;
			}
			unit.Initialize(info, sync);
			return unit;
		}

		public void Clear() {
			foreach (var unit in mUnits.Values) {
				if (unit != null) {
					Destroy(unit.gameObject);
				}
			}
			mUnits.Clear();
		}
	}
}
