/*
 * Tells whether a collection change added or removed an item.
 */
namespace Galletor.Hunter.Combat.Events {
	public enum CollectionChangeMethod {
		Add,
		Remove,
	}
}
