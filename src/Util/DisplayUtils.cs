/*
 * Static helpers for building and arranging Unity scene objects. The two CreateStrGameObj
 * overloads turn a string into a row of prefab instances, one per character, where setCharValue
 * shows only the child named after that character by calling ActiveAllChild. CreateUiToParent
 * loads a resource, instantiates it and resets it under a parent through SetParentTo. The
 * remaining helpers toggle, relayer or destroy parts of a hierarchy.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace Galletor.Hunter.Util
{
    using Galletor.Framework.Log;

    public static class DisplayUtils
    {
        /// <summary>
        /// Returns an empty object named "Num" when the value is null or empty or the prefab path
        /// does not load, so callers always get an object back.
        /// </summary>
        public static GameObject CreateStrGameObj(string prefabPath, string value)
        {
            GameObject result = new GameObject();
            result.name = "Num";
            if (string.IsNullOrEmpty(value))
            {
                MLogger.LogWarning("创建空字符");
                return result;
            }

            GameObject numberPrefab = Resources.Load(prefabPath) as GameObject;
            if (numberPrefab == null)
            {
                MLogger.LogError("创建字符找不到预设: " + prefabPath);
                return result;
            }
            // The prefab overload makes its own "Num" object, so this one is not kept.
            Object.Destroy(result);
            return CreateStrGameObj(numberPrefab, value);
        }

        /**
         * 使用 HorizontalLayoutGroup 来排序
        */
        public static GameObject CreateStrGameObj(GameObject prefab, string value)
        {
			// Expects at least one character, since index 0 is read unconditionally; instances are
			// named by index, "0", "1" and so on, and the layout group centers them.
			GameObject result = new GameObject();
			result.name = "Num";
            char[] valueChars = value.ToCharArray();
            int strLen = valueChars.Length;
            // Adding the layout group gives the new object a RectTransform, which the size cast
            // below relies on.
            HorizontalLayoutGroup layout = result.AddComponent<HorizontalLayoutGroup>();
            layout.childAlignment = TextAnchor.MiddleCenter;
            GameObject firstObj = Object.Instantiate(prefab) as GameObject;
            firstObj.name = "0";
            setCharValue(firstObj, valueChars[0]);
            firstObj.transform.SetParent(result.transform);

            // Width assumes every character is as wide as the first and that the prefab root is a
            // RectTransform: for "123" with a 20×30 first instance the container becomes 60×30.
            Vector2 boundSize = (firstObj.transform as RectTransform).sizeDelta;
            (result.transform as RectTransform).sizeDelta = new Vector2(boundSize.x * strLen, boundSize.y);

            for (int i = 1; i < valueChars.Length; i++)
            {
                GameObject obj = Object.Instantiate(prefab) as GameObject;
                obj.name = string.Empty + i;
                setCharValue(obj, valueChars[i]);
                obj.transform.SetParent(result.transform);
            }
            return result;
        }

        private static void setCharValue(GameObject go, char value)
        {
            // The prefab is expected to hold one child per glyph named by the character itself;
            // the match is turned on and every sibling off.
            Transform child = go.transform.Find(value.ToString());
            if (child)
            {
                ActiveAllChild(go.transform, false, new[] { child });
            }
            else
            {
				MLogger.LogError("创建字符失败: " + value);
            }
        }

        /// <summary>
        /// Walks children from last to first and gives each exception the opposite of active: with
        /// children A, B, C, active false and exception B, A and C go off and B on. Without
        /// exceptions the params array is empty, so all children get active.
        /// </summary>
        public static void ActiveAllChild(Transform parent, bool active, params Transform[] exceptions)
        {
            int i = parent.childCount;
            while (i-- > 0)
            {
                Transform child = parent.GetChild(i);
                bool state = active;
                if (exceptions != null && exceptions.Contains(child))
                {
                    state = !state;
                }

                child.gameObject.SetActive(state);
            }
        }

        /// <summary>
        /// Extension that reparents only when parent is non-null but always resets local scale,
        /// rotation and position, using anchoredPosition3D for UI elements.
        /// </summary>
        public static void SetParentTo(this Transform child, Transform parent)
        {
            if (parent != null)
            {
                child.SetParent(parent);
            }
            child.localScale = Vector3.one;
            child.localEulerAngles = Vector3.zero;

            if (child is RectTransform)
            {
                child.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
            }
            else
            {
                child.localPosition = Vector3.zero;
            }
        }

        public static GameObject CreateUiToParent(string prefabPath, Transform parent)
        {
            Object original = Resources.Load(prefabPath);
            // The loaded asset must be a GameObject prefab for the cast to give a usable result.
            GameObject result = Object.Instantiate(original) as GameObject;
            SetParentTo(result.transform, parent);
            return result;
        }

        public static void SetGameObjectLayer(GameObject go, int layer)
        {
            go.layer = layer;
            Transform t = go.transform;
            int i = t.childCount;
            while (i-- > 0)
            {
                // Recurses depth first, so every descendant gets the same layer.
                SetGameObjectLayer(t.GetChild(i).gameObject, layer);
            }
        }
        
		public static void DestoryAllChildren(Transform tf)
		{
            while (tf.childCount > 0)
            {
                Transform child = tf.GetChild(0);
                // Destroy is deferred to the end of the frame, so detaching first is what lowers
                // childCount and lets the loop end.
                child.SetParent(null);
                GameObject.Destroy(child.gameObject);
            }
		}
    }
}
