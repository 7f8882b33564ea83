/*
 * Static helpers for scene lookup and device identity. The identity getters read a cached value
 * through UserCacheUtil.getDeviceInfo and, for some fields, fall back to a live source (SystemInfo
 * or the allSdk singleton). They write any non-empty result back and return an empty string when
 * nothing is found; getUUID instead returns whatever SystemInfo gave. getClientInfo builds a
 * colon-separated hardware summary once and keeps it in a static field. findParent searches for a
 * child by name, starting at an object's parent and walking up the hierarchy.
 */
using Galletor.Hunter.Util.VO;
using UnityEngine;

namespace Galletor.Hunter.Util
{
    public class Utils
    {
        public static GameObject GetChildrenByName(GameObject go, string path)
        {
            // FindChild resolves a slash-separated path relative to go, such as "Panel/Button". On
            // failure it logs and returns null, so callers must check the result.
            Transform node = go.transform.FindChild(path);
            if (node == null)
            {
                Debug.LogError("GetChildrenByName null GameObject" + go.name + " path:" + path);
                return null;
            }
            return node.gameObject;
        }

        public static string getToken()
        {
            // Only the cached value is used, and nothing here fetches a token, so a token appears
            // only if one was stored earlier under DeviceTOKEN.
            string token = UserCacheUtil.getDeviceInfo(DeviceInfoMode.DeviceTOKEN);
            if (!string.IsNullOrEmpty(token))
            {
                UserCacheUtil.saveDeviceInfo(DeviceInfoMode.DeviceTOKEN, token);
            }
            else
            {
                token = string.Empty;
            }
            return token;
        }

        public static string getUUID()
        {
            string uuid = UserCacheUtil.getDeviceInfo(DeviceInfoMode.DeviceUUID);
            if (string.IsNullOrEmpty(uuid))
            {
                // The device identifier is used only when no UUID is cached. It is then persisted,
                // so later calls return the same value.
                uuid = UnityEngine.SystemInfo.deviceUniqueIdentifier;
            }
            if (!string.IsNullOrEmpty(uuid))
            {
                UserCacheUtil.saveDeviceInfo(DeviceInfoMode.DeviceUUID, uuid);
            }
            return uuid;
        }

        public static string getMac()
        {
            string mac = UserCacheUtil.getDeviceInfo(DeviceInfoMode.DeviceMAC);
            if (string.IsNullOrEmpty(mac))
            {
                // The SDK is queried only on a cache miss, and an empty answer is returned as an
                // empty string without being saved.
                mac = allSdk.AllSdkMain.instance().getMacAddress();
            }
            if (!string.IsNullOrEmpty(mac))
            {
                UserCacheUtil.saveDeviceInfo(DeviceInfoMode.DeviceMAC, mac);
            }
            else
            {
                mac = string.Empty;
            }
            return mac;
        }

        public static string getImei()
        {
            string imei = UserCacheUtil.getDeviceInfo(DeviceInfoMode.DeviceIMEI);
            if (string.IsNullOrEmpty(imei))
            {
                imei = allSdk.AllSdkMain.instance().getDeviceId();
            }
            if (!string.IsNullOrEmpty(imei))
            {
                UserCacheUtil.saveDeviceInfo(DeviceInfoMode.DeviceIMEI, imei);
            }
            else
            {
                imei = string.Empty;
            }
            return imei;
        }

        public static string getIdfa()
        {
            string idfa = UserCacheUtil.getDeviceInfo(DeviceInfoMode.DeviceIDFA);
            if (!string.IsNullOrEmpty(idfa))
            {
                UserCacheUtil.saveDeviceInfo(DeviceInfoMode.DeviceIDFA, idfa);
            }
            else
            {
                idfa = string.Empty;
            }
            return idfa;
        }

        /// <summary>
        /// The summary is built lazily on the first getClientInfo call and reused for the life of
        /// the process.
        /// </summary>
        private static string DeviceInfo = null;
        public static string getClientInfo()
        {
            if (string.IsNullOrEmpty(DeviceInfo))
            {
                // Groups are separated by "::::" and fields within a group by ":", giving
                // OS:CPU:cores::::name:type:model:RAM::::gpuId:gpuName:VRAM:maxTexture. The memory
                // sizes are in megabytes.
                DeviceInfo = SystemInfo.operatingSystem
                            + ":" + SystemInfo.processorType
                            + ":" + SystemInfo.processorCount
                        + "::::" + SystemInfo.deviceName
                            + ":" + SystemInfo.deviceType
                            + ":" + SystemInfo.deviceModel
                            + ":" + SystemInfo.systemMemorySize
                        + "::::" + SystemInfo.graphicsDeviceID
                            + ":" + SystemInfo.graphicsDeviceName
                            + ":" + SystemInfo.graphicsMemorySize
                            + ":" + SystemInfo.maxTextureSize;
            }
            return DeviceInfo;
        }

        /**
         * 找到指定对象的父几点内指定名字的
         * GameObject
         */
        public static GameObject findParent(GameObject comp, string name)
        {
            // The search starts at comp's parent, so comp's own children are not searched, but
            // comp itself can match as a child of that parent.
            return findComponent(comp.transform.parent.gameObject, name);
        }
        /// <summary>
        /// Checks only the direct children of comp, then recurses to comp's parent. The first match
        /// therefore comes from the nearest level that holds a child with that name, and null is
        /// returned once the root has been passed.
        /// </summary>
        private static GameObject findComponent(GameObject comp, string name)
        {
            if (comp == null)
            {
                return null;
            }
            int count = comp.transform.childCount;
            for (int i = 0; i < count; i++)
            {
                GameObject child = comp.transform.GetChild(i).gameObject;
                if (child.name == name)
                {
                    return child;
                }
            }
            GameObject parent = comp.transform.parent == null ? null : comp.transform.parent.gameObject;
            return findComponent(parent, name);
        }
    }
}
