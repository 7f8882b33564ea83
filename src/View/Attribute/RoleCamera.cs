/*
 * Camera rig that shows either the male or the female role model under its RoleParent child and
 * reports clicks on it. Each model is created on the first request and then reused, and the other
 * model is hidden, so at most one is active. On each left-button release, Update raycasts from
 * this object's camera and calls the SetUserClick callback when the hit object's name matches a
 * loaded model.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Galletor.Hunter.View.Attribute
{
    using Util;
	public class RoleCamera : MonoBehaviour
	{
        const string _manPath = "Models/Units/man/man";
        string _womanPath = "Models/Units/man/woman";
	    GameObject _man;
	    GameObject _woman;
	    Transform _roleParentTf;
		void Awake()
		{
		    _roleParentTf = transform.Find("RoleParent");
		}

        public void ShowMan()
        {
            if (_woman != null)
            {
                _woman.SetActive(false);
            }
            if (_man == null)
            {
                _man = InitRole(_manPath);
            }
            _man.SetActive(true);
        }

        public void ShowWoman()
        {
             if (_man != null)
             {
                 _man.SetActive(false);
             }
            if (_woman == null)
            {
                _woman = InitRole(_womanPath);
            }
            _woman.SetActive(true);
        }

        System.Action callback;
        public void SetUserClick(System.Action ShowUserInfo)
        {
            callback = ShowUserInfo;
        }
        void Update()
        {
            if (!Input.GetMouseButtonUp(0))
            {
                return;
            }
            
            Ray ray = camera.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit))
            {
                // Logs the hit object's name as an error on every hit, whether or not it is a
                // model.
                Debug.LogError("hit.transform.gameObject.name: " + hit.transform.gameObject.name);
                if ((_man != null && hit.transform.gameObject.name == _man.name) || (_woman != null && hit.transform.gameObject.name == _woman.name))
                {
                    if (callback != null)
                    {
                        callback();
                    }
                }
            }
        }

	    GameObject InitRole(string path)
	    {
		    // The added capsule collider is what lets the raycast in Update hit the model. The
		    // role also gets RoleRotate and is placed on layer 9.
		    GameObject role = DisplayUtils.CreateUiToParent(path, _roleParentTf);
            CapsuleCollider collider = role.AddComponent<CapsuleCollider>();
            collider.center = new Vector3(0,1.9f,0);
            collider.radius = 1.38f;
            collider.height = 4.44f;
            
			role.AddComponent<RoleRotate>();
			DisplayUtils.SetGameObjectLayer(role, 9);
	        return role;
	    }

    }
}
