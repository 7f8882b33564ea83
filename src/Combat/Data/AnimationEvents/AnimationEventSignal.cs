/*
 * Keeps one multicast Action per event name. Signal invokes every listener combined under that
 * name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Galletor.Hunter.Combat.Data.AnimationEvents {
	/// <summary>
	/// Turns animation events of the model into named signals. Animation events call Signal(name).
	/// </summary>
	public class AnimationEventSignal : MonoBehaviour {
		private readonly Dictionary<string, Action> mListeners = new Dictionary<string, Action>();

		public AnimationEventInfo EventInfo { get; set; }

		public void AddListener(string eventName, Action listener) {
			Action current;
			mListeners.TryGetValue(eventName, out current);
			// For a new name TryGetValue leaves current null, and null + listener is just the
			// listener.
			mListeners[eventName] = current + listener;
		}

		public void RemoveListener(string eventName, Action listener) {
			Action current;
			if (mListeners.TryGetValue(eventName, out current)) {
				// Removing the last listener stores a null delegate under the name, which Signal
				// then skips.
				mListeners[eventName] = current - listener;
			}
		}

		public void Signal(string eventName) {
			Action current;
			if (mListeners.TryGetValue(eventName, out current) && current != null) {
				current();
			}
		}
	}
}
