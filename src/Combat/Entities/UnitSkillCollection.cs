using UnityEngine;

namespace Galletor.Hunter.Combat.Entities {
	/// <summary>
	/// Holds a unit's skills. No skill handler exists yet, so nothing is added to it.
	/// </summary>
	public class UnitSkillCollection : MonoBehaviour {
	}
}
