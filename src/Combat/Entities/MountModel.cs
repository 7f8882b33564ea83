/*
 * Loads a mount prefab asynchronously, parents it under this object and binds its Animation, then
 * sends OnMountModelLoaded.
 */
using System.Collections;
using UnityEngine;

namespace Galletor.Hunter.Combat.Entities {
	public class MountModel : MonoBehaviour {

		public int ResId { get; private set; }
		public GameObject Root { get; private set; }
		public Animation Animation { get; private set;}

		public IEnumerator Load(int id) {
			ResId = id;
			// The resource rank is the id modulo 3000, so id 3002 loads VFX/horse_rank2.
			int rank = id%3000;
			var path = string.Format("VFX/horse_rank{0}", rank);
			var request = Resources.LoadAsync<GameObject>(path);
			while (!request.isDone) {
				yield return null;
			}
			var prefab = request.asset as GameObject;
			// A missing prefab only logs, leaving Root and Animation unset.
			if (prefab == null) {
				Debug.LogWarning("Load mount model failed -> " + path);
				yield break;
			}
			var modelObj = (GameObject)Instantiate(prefab, Vector3.zero, Quaternion.identity);
			modelObj.transform.SetParent(transform, false);
			modelObj.name = "Mount";
			Root = modelObj;
			Animation = GetComponentInChildren<Animation>();
			Animation.playAutomatically = false;
			SendMessage("OnMountModelLoaded", SendMessageOptions.DontRequireReceiver);
		}
	}
}
