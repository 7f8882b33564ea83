/*
 * Builds resource paths from optional prefixes and instantiates UI prefabs from Resources. The
 * path helpers place, in order, a "u3d_" platform folder, "Dynamic/" and an "I18N/<language>/"
 * folder in front of a relative path. A prefix whose flag is false adds nothing, because
 * concatenating null adds nothing.
 */
using System;
using UnityEngine;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Util;

namespace Galletor.Hunter.Framework.Manager
{
    [SingletonMono()]
    internal class BaseResourceManager : MonoBehaviour
    {
        public static BaseResourceManager Instance
        {
            get { return SingletonMono.GetInstance<BaseResourceManager>(); }
        }
        /// <summary>
        /// 格式化动态资源路径，需要注意的是，动态路径需要和热更下载的动态路径一致
        /// </summary>
        /// <param name="formatter"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public static string FormatDynamicPath(bool isLocalized, string formatter, params object[] args)
        {
            return GetPath(true, isLocalized, string.Format(formatter, args));
        }

        /// <summary>
        /// Example: with UpgradeConfig.Lan set to "en", GetPath(true, true, "ui/main") gives
        /// "Dynamic/I18N/en/ui/main".
        /// </summary>
        public static string GetPath(bool isDynamic, bool isLocalized, string relativePath)
        {
            return (isDynamic ? "Dynamic/" : null) + (isLocalized ? string.Format("I18N/{0}/", UpgradeConfig.Lan) : null) + relativePath;
        }

        public static string GetPath(bool isDynamic, bool isLocalized, bool isPlatform, string relativePath)
        {
            return (isPlatform ? "u3d_" + UpgradeConfig.PlatFormId + "/" : null) + (isDynamic ? "Dynamic/" : null) + (isLocalized ? string.Format("I18N/{0}/", UpgradeConfig.Lan) : null) + relativePath;
        }

        public static string GetStreamingAssetPath(bool isDynamic, bool isLocalized, bool isPlatform, string relativePath)
        {
            // On Android the folder is already a "jar:file://" URL; elsewhere it is a plain path.
            var filePath = Application.streamingAssetsPath.Contains("://") ? string.Empty : "file://";
            // ".patch" is appended unless it is already there, so "a" and "a.patch" resolve to the
            // same file.
            if (!relativePath.EndsWith(".patch")) relativePath += ".patch";
            return filePath + Application.streamingAssetsPath + "/" + GetPath(isDynamic, isLocalized, isPlatform, relativePath);
        }
          
        /// <summary>
        /// Loads and instantiates synchronously, so the callback runs before LoadUI returns.
        /// </summary>
        public void LoadUI(string path, Action<GameObject> callback)
        {
            var resource = Resources.Load(path);
            var result = (GameObject)Instantiate(resource);
            callback(result);
        }
    }
}
