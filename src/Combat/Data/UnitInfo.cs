/*
 * Raw unit data from a combat log, with three flags that sort a unit by the prefix of its pid.
 */
using UnityEngine;

namespace Galletor.Hunter.Combat.Data {
	public class UnitInfo {
		public int camp;
		public int hp;
		public int mhp;
		public int mp;
		public string name;
		public string type;
		public string pid;
		public int lv;
		public int viplv;
		public string icon;
		public string sociatyName;
		public int likewise;
		public int eternal;
		public int weaponId;
		public int mount;
		public int sex;
		public int type2;
		public string title;

		/// <summary>
		/// A null pid makes all three flags false, and at most one flag can be true. Prefixes are
		/// case-sensitive, so "m_7" is a monster but "M_7" is none of the three.
		/// </summary>
		public bool IsMonster {
			get { return pid != null && pid.StartsWith("m_"); }
		}

		public bool IsPlayer {
			get { return pid != null && pid.StartsWith("p_"); }
		}

		public bool IsGodHead {
			get { return pid != null && pid.StartsWith("g_"); }
		}
	}
}
