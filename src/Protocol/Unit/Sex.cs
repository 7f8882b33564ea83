/*
 * Unit sex codes, numbered 1 to 3, so 0 matches none.
 */
namespace Galletor.Hunter.Protocol.Unit {
	public enum Sex {
		Man = 1,
		Woman = 2,
		Barbarian = 3,
	}
}
