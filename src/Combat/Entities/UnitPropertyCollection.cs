/*
 * Holds a combat unit's identity and stats. Hp and Mp change through SetHp and SetMp, which clamp
 * the value and raise Changed. SetHp also reports the death step to the other components on the
 * same GameObject.
 */
using System;
using UnityEngine;
using Galletor.Hunter.Protocol.Unit;

namespace Galletor.Hunter.Combat.Entities {
	public class UnitPropertyCollection : MonoBehaviour {
		public string Id { get; set; }
		public string Name { get; set; }
		public int Camp { get; set; }
		public int Hp { get; set; }
		public int MaxHp { get; set; }
		public int Mp { get; set; }
		public int MaxMp { get; set; }
		public int Level { get; set; }
		public int VipLevel { get; set; }
		public Sex Sex { get; set; }
		public string Icon { get; set; }
		public string LegionName { get; set; }
		public int type2 { get; set; }
		public string title { get; set; }
		public int mount { get; set; }
		public int likewise { get; set; }
		public int eternal { get; set; }

		/// <summary>Raised by SetHp and SetMp; the HP bar listens to it.</summary>
		public event Action Changed;

		/// <summary>
		/// The unit kind comes from the Id prefix: "p_" player, "m_" monster, "g_" god head. A null
		/// Id is none of them.
		/// </summary>
		public bool IsPlayer {
			get { return Id != null && Id.StartsWith("p_"); }
		}

		public bool IsMonster {
			get { return Id != null && Id.StartsWith("m_"); }
		}

		public bool IsGodHead {
			get { return Id != null && Id.StartsWith("g_"); }
		}

		public bool IsAlive {
			get { return Hp > 0; }
		}

		/// <summary>
		/// Clamps to [0, MaxHp]. Going from alive to dead sends "OnUnitDead" to the unit's components.
		/// </summary>
		public void SetHp(int value) {
			bool wasAlive = IsAlive;
			// Example: with MaxHp 100, a value of 130 gives 100 and a value of -20 gives 0, which
			// makes IsAlive false.
			Hp = Mathf.Clamp(value, 0, MaxHp);
			if (Changed != null) { Changed(); }
			// Only the alive-to-dead step sends OnUnitDead. Setting 0 on an already dead unit
			// sends nothing.
			if (wasAlive && !IsAlive) {
				SendMessage("OnUnitDead", SendMessageOptions.DontRequireReceiver);
			}
		}

		public void SetMp(int value) {
			Mp = Mathf.Clamp(value, 0, MaxMp);
			if (Changed != null) { Changed(); }
		}
	}
}
