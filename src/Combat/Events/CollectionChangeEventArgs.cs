/*
 * Event data for a collection change: the item, and whether it was added or removed.
 */
using System;

namespace Galletor.Hunter.Combat.Events {
	public class CollectionChangeEventArgs : EventArgs {
		public object Item { get; set; }
		public CollectionChangeMethod Method { get; set; }
	}
}
