/*
 * Names the two unit stats, Hp and Mp, as enum values.
 */
namespace Galletor.Hunter.Combat.Entities {
	public enum UnitPropertyType {
		Hp,
		Mp,
	}
}
