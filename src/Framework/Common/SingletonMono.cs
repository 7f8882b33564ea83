/*
 * Returns one MonoBehaviour per type, cached by type: a live cached instance wins, then an object
 * of that type already in the scene, and only then a new object built from the attribute's Prefab
 * or as an empty GameObject, placed under the Hierarchy object and kept across scene loads unless
 * the attribute turns that off.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Galletor.Hunter.Framework.Common
{
    /// <summary>
    /// Finds or creates the one instance of a MonoBehaviour marked with SingletonMonoAttribute:
    /// from its Prefab if one is named, else on a new object, under the object named by Hierarchy.
    /// </summary>
    public static class SingletonMono
    {
        private static readonly Dictionary<Type, MonoBehaviour> mInstances = new Dictionary<Type, MonoBehaviour>();

        public static T GetInstance<T>() where T : MonoBehaviour
        {
            MonoBehaviour cached;
            // A destroyed Unity object compares equal to null, so a cached entry whose object was
            // destroyed falls through and is looked up again.
            if (mInstances.TryGetValue(typeof(T), out cached) && cached != null)
                return (T)cached;

            T instance = UnityEngine.Object.FindObjectOfType<T>();
            if (instance == null)
            {
                var attribute = (SingletonMonoAttribute)Attribute.GetCustomAttribute(typeof(T), typeof(SingletonMonoAttribute));
                GameObject go;
                if (attribute != null && !string.IsNullOrEmpty(attribute.Prefab))
                {
                    go = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(attribute.Prefab));
                    go.name = typeof(T).Name;
                }
                else
                {
                    go = new GameObject(typeof(T).Name);
                }

                if (attribute != null && !string.IsNullOrEmpty(attribute.Hierarchy))
                {
                    var parent = GameObject.Find(attribute.Hierarchy);
                    if (parent == null)
                    {
                        parent = new GameObject(attribute.Hierarchy);
                        UnityEngine.Object.DontDestroyOnLoad(parent);
                    }
                    go.transform.SetParent(parent.transform);
                }

                // With no attribute the object is kept across scene loads; the root is passed
                // because that call works on root objects, so a parented singleton keeps its whole
                // Hierarchy root.
                if (attribute == null || attribute.DontDestroyOnLoad)
                    UnityEngine.Object.DontDestroyOnLoad(go.transform.root.gameObject);

                // A prefab may already carry the component, and AddComponent runs only when it
                // does not.
                instance = go.GetComponent<T>();
                if (instance == null) instance = go.AddComponent<T>();
            }

            mInstances[typeof(T)] = instance;
            return instance;
        }
    }
}
