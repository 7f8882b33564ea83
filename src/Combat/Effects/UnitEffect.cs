/*
 * Sets shader values on a unit's model materials and attaches visual effects to the unit. On each
 * model load it collects the model's skinned mesh materials and resets Fade and Exposure to 0.
 * After that, the two properties write _Alpha and _Exposure to every collected material. Play
 * spawns a VFX prefab under the unit that removes itself after its particle duration, and Remove
 * finds such an instance by name.
 */
using System.Collections.Generic;
using UnityEngine;
using Galletor.Hunter.Combat.Entities;
using Galletor.Hunter.Log;

namespace Galletor.Hunter.Combat.Effects {
	public class UnitEffect : MonoBehaviour {
		private Unit mUnit;
		private readonly List<Material> mMainMaterials = new List<Material>();
		private readonly List<Material> mHintMaterials = new List<Material>();
		private float mExposure;
		private float mFade;

		public float Exposure {
			get { return mExposure; }
			set {
				mExposure = value;
				foreach (var material in mMainMaterials) {
					setExposure(material, value);
				}
				foreach (var material in mHintMaterials) {
					setExposure(material, value);
				}
			}
		}

		public float Fade {
			get { return mFade; }
			set {
				mFade = value;
				foreach (var material in mMainMaterials) {
					// Alpha is the inverse of Fade: Fade 0.25 writes _Alpha 0.75.
					setAlpha(material, 1f - mFade);
				}
				foreach (var material in mHintMaterials) {
					setAlpha(material, 1f - mFade);
				}
			}
		}

		public void Play(string effectId) {
			GameObject asset = Resources.Load<GameObject>("VFX/" + effectId);
			GameObject effect = Instantiate(asset);
			effect.AddComponent<DestroyByDuration>();
			effect.transform.SetParent(mUnit.Transform, false);
			effect.transform.localScale = new Vector3 (1.2f, 1.2f, 1.2f);
		}

		public void Remove(string effectId){
			// Instantiate names copies with a (Clone) suffix. Only direct children are searched,
			// and only the first match is removed.
			var effect = mUnit.Transform.Find(effectId + "(Clone)");
			if (effect != null) {
				Destroy (effect.gameObject);
			}
		}

		protected void Awake() {
			mUnit = GetComponent<Unit>();
		}

		protected void OnUnitModelLoaded() {
			var model = mUnit.Model.Root.transform;
			var renderers = model.GetComponentsInChildren<SkinnedMeshRenderer>();
			// A reloaded model replaces the materials of the one before.
			mMainMaterials.Clear();
			foreach (var meshRenderer in renderers) {
				// Renderer.materials gives this renderer its own material instances, so values set
				// here do not reach other units that share the asset.
				mMainMaterials.AddRange(meshRenderer.materials);
			}
			Fade = 0f;
			Exposure = 0f;
		}

		private static void setAlpha(Material material, float value) {
			material.SetFloat("_Alpha", value);
		}

		private static void setExposure(Material material, float value) {
			material.SetFloat("_Exposure", value);
		}
	}
}
