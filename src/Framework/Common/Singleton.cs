using System;
using UnityEngine;
using Galletor.Framework.Log;

namespace Galletor.Hunter.Framework.Common
{
    /// <summary>
    /// Created lazily on first Instance access, with no locking.
    /// </summary>
    public class Singleton<T> where T : new()
    {
        private static T s_Instance = default(T);

        public static T Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    // If s_Instance is not null then return the instance.
                    // If s_Instance is null then go ahead and create an instance.
                    T defaultValue = default(T);
                    // default(T) is non-null only for value types, which keep it; reference types
                    // are built with their parameterless constructor.
                    s_Instance = defaultValue != null ? defaultValue : Activator.CreateInstance<T>();
                }

                return s_Instance;
            }
        }
    }


    /// <summary>
    /// 标记MonoBehaviour单例类
    /// </summary>
    public class SingletonMonoAttribute : Attribute
    {
        public bool CreateByManual { get; set; }
        /// <summary>
        /// Objects marked as created manually are not kept across scene loads; all others are.
        /// </summary>
        public bool DontDestroyOnLoad { get { return !CreateByManual; } }

        /// <summary>
        /// 预制件名，配合CreateByManual为false时，直接使用预制件实例化
        /// </summary>
        public string Prefab { get; set; }
        /// <summary>
        /// 层级，父节点名
        /// </summary>
        public string Hierarchy { get; set; }
    }
}
