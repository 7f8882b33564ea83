using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Combat.Effects;
using Galletor.Hunter.Combat.Entities;

namespace Galletor.Hunter.Combat.Maps {
	/// <summary>
	/// The units of a fight, keyed by pid. Units of the same pid are reused between fights.
	/// Camp 1 stands on the left, the others on the right, one row apart.
	/// </summary>
	public class Map : MonoBehaviour {
		public float CampDistance = 3f;
		public float RowDistance = 2f;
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
				go.AddComponent<FadeExposureOnBirth>();
				int row = mUnits.Values.Count(u => (u.Properties.Camp == 1) == (info.camp == 1));
				go.transform.localPosition = new Vector3(info.camp == 1 ? -CampDistance : CampDistance, 0f, row * RowDistance);
				mUnits[info.pid] = unit;
			}
			unit.Initialize(info, sync);
			return unit;
		}

		public void Remove(Func<Unit, bool> match) {
			foreach (var pair in mUnits.Where(p => p.Value == null || match(p.Value)).ToList()) {
				if (pair.Value != null) {
					Destroy(pair.Value.gameObject);
				}
				mUnits.Remove(pair.Key);
			}
		}
	}
}
