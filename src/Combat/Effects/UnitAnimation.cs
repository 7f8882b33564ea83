/*
 * Drives a unit's model animations by clip name, and picks rider clips when the unit has a mount.
 * Requests made before the first model load are queued, and once an Animation exists Update plays
 * them one per frame. OnUnitModelLoaded binds the model's Animation and its event signal. From
 * then on Update keeps a clip playing by falling back to stand or death.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using Galletor.Hunter.Combat.Data.AnimationEvents;
using Galletor.Hunter.Combat.Entities;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Manager;

namespace Galletor.Hunter.Combat.Effects {
	public class UnitAnimation : MonoBehaviour {
		private Unit mUnit;
		/// <summary>
		/// Holds actions requested before the first model load; Update drains them one per frame.
		/// </summary>
		private readonly Queue<Action> mActionQueue = new Queue<Action>();
		private bool mIsInitialized;

		public Animation Root { get; private set; }

		public AnimationEventSignal Signal { get; private set; }

		public void PlayAttack() {
			run(() => { Root.Play("atk"); });
		}

		public void PlayCustom(string clipName, float speed) {
			run(() => {
				// PlayNow starts a copy of the clip at once, so the speed is set on that copy's
				// state and not on the shared clip.
				var state = Root.PlayQueued(clipName, QueueMode.PlayNow);
				state.speed = speed;
			});
		}

		public void PlayDeath() {
			run(() => {
				// With a nonzero mount, the rider plays r_die while the mount model plays its own
				// die clip. The mount clip is skipped if the mount has not loaded yet.
				if (mUnit.Properties.mount != 0) {
					Root.Play("r_die");

					if (mUnit.Mount.Animation != null) {
						mUnit.Mount.Animation.Play("die");
					}
				} else {
					Root.Play("die");
				}
			});
		}

		public void PlayRun() {
			run(() => {
				if (mUnit.Properties.mount != 0) {
					Root.Play("r_std");

					if (mUnit.Mount.Animation != null) {
						mUnit.Mount.Animation.Play("run");
					}
				} else {
					Root.Play("run");
				}
			});
		}

		public void PlaySpell() {
		}

		public void PlayStand() {
			run(() => {
				if (mUnit.Properties.mount != 0) {
					Root.Play("r_std");

					if (mUnit.Mount.Animation != null) {
						mUnit.Mount.Animation.Play("std");
					}
				} else {
					Root.Play("std");
				}
			});
		}

		public void Stop() {
			run(() => { Root.Stop(); });
		}

		protected void Awake() {
			mUnit = GetComponent<Unit>();
		}

		protected void OnUnitDead() {
			// Death sounds play only while the combat UI view is active; the death clip plays
			// either way.
			if (mUnit.Properties.IsPlayer && CombatUIController.Instance.View.isActiveAndEnabled) {
				AudioManager.Instance.PlayDie();
			} else if (mUnit.Properties.IsMonster && CombatUIController.Instance.View.isActiveAndEnabled) {
				AudioManager.Instance.PlayMDie();
			}
			PlayDeath();
		}

		protected void OnUnitModelLoaded() {
			// Cleared while the new Animation is bound, and set again within the same call.
			mIsInitialized = false;
			createAnimations();
			if (mUnit.Properties.IsMonster) {
				// Monsters face a random yaw from 0 to 359 degrees.
				transform.Rotate(Vector3.up, new System.Random().Next(0, 360));
			}
			mIsInitialized = true;
		}

		protected void Update() {
			if (Root == null) {
				return;
			}
			if (mActionQueue.Count > 0) {
				var invoker = mActionQueue.Dequeue();
				invoker();
			}
			// Whenever no clip is playing, a living unit returns to stand and a dead one plays its
			// death clip again. This is how a finished one-shot clip such as atk ends in stand.
			if (!Root.isPlaying) {
				if (mUnit.Properties.IsAlive) {
					PlayStand();
				} else {
					PlayDeath();
				}
			}
		}

		private void createAnimations() {
			// A model that already has a signal keeps it and its config; only a newly added signal
			// loads the config.
			Signal = mUnit.Model.Root.GetComponent<AnimationEventSignal>();
			if (Signal == null) {
				Signal = mUnit.Model.Root.AddComponent<AnimationEventSignal>();
				// The config shares the model's resource path, so ResId hero gives
				// Models/Units/hero/hero.
				var configPath = string.Format("Models/Units/{0}/{0}", mUnit.Model.ResId);
				var assetConfig = Resources.Load<TextAsset>(configPath);

				if (assetConfig == null || assetConfig.text == null) {
					Debug.LogWarning("Can't load animation event signal config -> " + mUnit.Model.ResId);
				} else {
					Signal.EventInfo = JsonConvert.DeserializeObject<AnimationEventInfo>(assetConfig.text);
					var scale = Signal.EventInfo.Scale;
					// A scale of 0 or below leaves the model's scale unchanged.
					if (scale > 0) {
						Signal.gameObject.transform.localScale = new Vector3(scale, scale, scale);
					}
				}
			}
			Root = mUnit.Model.Root.GetComponent<Animation>();
			// Stopped and set not to play automatically, so clips start only through the calls
			// here.
			Root.playAutomatically = false;
			Root.Stop();
		}

		private void run(Action action) {
			// Before the first model load this queues, and Update drains the queue once Root is
			// set.
			if (mIsInitialized) {
				action();
			} else {
				mActionQueue.Enqueue(action);
			}
		}
	}
}
