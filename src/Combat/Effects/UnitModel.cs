/*
 * Loads a unit's model prefab from Resources, keeps one instance as Root and tells sibling
 * components through an OnUnitModelLoaded message. Load runs as a coroutine and can also set half
 * alpha and a tint color. LoadSync loads in one call without those extras. Each load destroys the
 * previous Root, and destroying this component destroys Root too.
 */
using System.Collections;
using Google.ProtocolBuffers;
using Google.ProtocolBuffers.Collections;
using UnityEngine;
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Combat.Motions;
using Galletor.Hunter.Framework.Core;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Protocol.Unit;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.Combat.Effects {
	public class UnitModel : MonoBehaviour {

		public string ResId { get; private set; }
		public GameObject Root { get; private set; }

		public IEnumerator Load(string id, bool needHalfAlpha, Color color) {
			ResId = id;
			var path = string.Format("Models/Units/{0}/{0}", id);
			var request = Resources.LoadAsync<GameObject>(path);
			while (!request.isDone) {
				yield return null;
			}
			var prefab = request.asset as GameObject;
			// A missing prefab only logs. ResId already holds the new id, while Root keeps the
			// previous model.
			if (prefab == null) {
				Debug.LogWarning("Load unit model failed -> " + path);
				yield break;
			}
			var modelObj = (GameObject)Instantiate(prefab, Vector3.zero, Quaternion.identity);
			modelObj.name = "Model";
			// A reused unit that loads another model drops the one it showed.
			if (Root != null) Destroy(Root);
			Root = modelObj;
			// Sent before the alpha and color below, so UnitEffect's reset to alpha 1 on this
			// message does not undo the 0.5 set afterwards.
			SendMessage("OnUnitModelLoaded", SendMessageOptions.DontRequireReceiver);

			//半透明处理
			if (needHalfAlpha) {//神首
				Material[] materials;
				// The model is expected to have a child named warrior, or else one named woman.
				if (modelObj.transform.FindChild("warrior") != null)
					materials = modelObj.transform.FindChild("warrior").GetComponent<SkinnedMeshRenderer>().materials;
				else
					materials = modelObj.transform.FindChild("woman").GetComponent<SkinnedMeshRenderer>().materials;
				foreach (Material material in materials) {
					material.SetFloat("_Alpha", 0.5f);
				}
			}
			// Only a warrior child is tinted; Unit passes black unless type2 is 1 or 2.
			if (Root.transform.FindChild("warrior") != null) {
				SetColor (color);
			}
		}

		private void SetColor(Color color){
			Material[] materials = Root.transform.FindChild("warrior").GetComponent<SkinnedMeshRenderer>().materials;
			foreach (Material material in materials) {
				material.SetColor ("_FluidColor", color);
			}
		}

		public void LoadSync(string id) {
			ResId = id;
			var path = string.Format("Models/Units/{0}/{0}", id);
			var prefab = Resources.Load<GameObject>(path);
			var modelObj = (GameObject)Instantiate(prefab, Vector3.zero, Quaternion.identity);
			modelObj.name = "Model";
			if (Root != null) Destroy(Root);
			Root = modelObj;
			SendMessage("OnUnitModelLoaded", SendMessageOptions.DontRequireReceiver);
		}

		/// <summary>
		/// The model is not a child of the unit, so it goes when the unit leaves the field.
		/// </summary>
		protected void OnDestroy() {
			if (Root != null) Destroy(Root);
		}
	}
}
