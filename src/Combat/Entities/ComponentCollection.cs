/*
 * Keeps a list of components under a child object named by Name, and raises Changed on each add
 * and remove. Remove destroys the item's GameObject. Clear removes items one at a time, so each
 * one raises its own event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Galletor.Hunter.Combat.Events;

namespace Galletor.Hunter.Combat.Entities {
	public class ComponentCollection<T> : MonoBehaviour where T : Component {
		private Transform mRoot;

		public event EventHandler<CollectionChangeEventArgs> Changed;

		public List<T> Items { get; private set; }

		protected virtual string Name {
			get { return "Items"; }
		}

		public void Add(T item) {
			item.transform.SetParent(mRoot, false);
			Items.Add(item);
			raiseChanged(item, CollectionChangeMethod.Add);
		}

		public void Clear() {
			while (Items.Count > 0) {
				Remove(Items[0]);
			}
		}

		public void Remove(T item) {
			// Items not in the list are ignored, with no event.
			if (!Items.Remove(item)) { return; }
			raiseChanged(item, CollectionChangeMethod.Remove);
			Destroy(item.gameObject);
		}

		/// <summary>
		/// Subclasses that override Awake must call this one, or Items stays null.
		/// </summary>
		protected virtual void Awake() {
			Items = new List<T>();
			mRoot = new GameObject(Name).transform;
			mRoot.SetParent(transform, false);
		}

		private void raiseChanged(T item, CollectionChangeMethod method) {
			if (Changed == null) { return; }
			Changed(this, new CollectionChangeEventArgs {
				Item = item,
				Method = method,
			});
		}
	}
}
