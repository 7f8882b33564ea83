/*
 * A component that carries only a buff's numeric id.
 */
using UnityEngine;

namespace Galletor.Hunter.Combat.Entities {
	public class UnitBuff : MonoBehaviour {
		public int Id { get; set; }
	}
}
