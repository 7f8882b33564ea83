/*
 * Persists login and device data in Unity PlayerPrefs under fixed string keys. Each setter deletes
 * the old key, writes the new string and calls PlayerPrefs.Save so the value is flushed at once.
 * ValidatePPURL ties the cached login to the current SppRootConfig.SPPURLROOT: if the stored root
 * is absent or differs, the cached login result is cleared and the current root is saved. The
 * login result is stored as a hand-built JSON string and read back through LitJson as a
 * UserCacheVO. Getters return null when their key is absent, except getDeviceInfo, which returns
 * an empty string.
 */
using UnityEngine;
using Galletor.Hunter.Platform;
using Galletor.Hunter.Model.VO.User;
using Galletor.Hunter.Model.VO;
using LitJson;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Serialize;
using System;
using Galletor.Hunter.Util.VO;

namespace Galletor.Hunter.Util
{
    public class UserCacheUtil
    {
        /// <summary>
        /// These are the key names in PlayerPrefs; changing any of them orphans values already
        /// stored on devices under the old name.
        /// </summary>
        private const string LastLoginPPUrl = "lastloginppurl";
        private const string LoginUser = "userlogin";
        private const string LoginUserName = "userloginname";
        private const string LoginUserPassword = "userloginpassword";
        private const string PrivateViewedStatus = "privateviewedstatus";
        private const string DeviceUDID = "deviceudid";

        public static void saveDeviceInfo(DeviceInfoMode type, string value)
        {
            // The key is the enum member's name, so DeviceInfoMode.DeviceUUID is stored under
            // "DeviceUUID", and renaming an enum member loses its stored value.
            string key = type.ToString();
            if (PlayerPrefs.HasKey(key))
            {
                PlayerPrefs.DeleteKey(key);
            }
            PlayerPrefs.SetString(key, value);
            PlayerPrefs.Save();
        }

        public static string getDeviceInfo(DeviceInfoMode type)
        {
            string key = type.ToString();
            if (PlayerPrefs.HasKey(key))
            {
                return PlayerPrefs.GetString(key);
            }
            return string.Empty;
        }

        public static void savePPURL()
        {
            if (PlayerPrefs.HasKey(LastLoginPPUrl))
                PlayerPrefs.DeleteKey(LastLoginPPUrl);
            PlayerPrefs.SetString(LastLoginPPUrl, SppRootConfig.SPPURLROOT);
            PlayerPrefs.Save();
        }

        public static void ValidatePPURL()
        {
            // A missing key counts as a mismatch, so the first launch also clears the login cache
            // and records the current root.
            if (!PlayerPrefs.HasKey(LastLoginPPUrl) || !PlayerPrefs.GetString(LastLoginPPUrl).Equals(SppRootConfig.SPPURLROOT))
            {
                UserCacheUtil.clearUserCache();
                UserCacheUtil.savePPURL();
            }
        }

        public static void saveSPPResult(SppPuinfo puinfo, SppServerItem server)
        {
            if (PlayerPrefs.HasKey(LoginUser))
                PlayerPrefs.DeleteKey(LoginUser);
            // Builds JSON of the form {"puinfo":<raw JSON from
            // toJsonString>,"ServerId":<number>,"ServerUrl":"<text>"}. getSPPResult parses this
            // same shape back, so the field names here and the mapping into UserCacheVO must stay
            // in step.
            string jsonString = "{\"puinfo\":" + puinfo.toJsonString 
                +",\"ServerId\":" + server.serverId
                + ",\"ServerUrl\":\"" + server.serverUrl + "\"}";
            PlayerPrefs.SetString(LoginUser, jsonString);
            PlayerPrefs.Save();
        }

        public static UserCacheVO getSPPResult()
        {
            if (PlayerPrefs.HasKey(LoginUser))
            {
				string jsonString = PlayerPrefs.GetString(LoginUser);
                
                JsonData jsonObject = LitJson.JsonMapper.ToObject(jsonString);
                // LitJson's ToObject throws on a stored string that is not valid JSON, so this
                // path throws rather than returning null.
                return jsonObject.GetType<UserCacheVO>();
            }
            return null;
        }

        public static void clearUserCache()
        {
            // Save is called only when a key was actually removed.
            if (PlayerPrefs.HasKey(LoginUser))
            {
                PlayerPrefs.DeleteKey(LoginUser);
                PlayerPrefs.Save();
            }
        }

        public static void saveCurrentUserName(string username)
        {
            // Null or empty names are ignored, which leaves any earlier stored name in place.
            if (!string.IsNullOrEmpty(username))
            {
                if (PlayerPrefs.HasKey(LoginUserName))
                    PlayerPrefs.DeleteKey(LoginUserName);
                PlayerPrefs.SetString(LoginUserName, username);
                PlayerPrefs.Save();
            }
        }

        public static string getCurrentUserName()
        {
            if (PlayerPrefs.HasKey(LoginUserName))
            {
                return PlayerPrefs.GetString(LoginUserName);
            }
            return null;
        }

        public static void saveCurrentUserPassword(string password)
        {
            // This uses the same guard as saveCurrentUserName: an empty password never overwrites
            // a stored one.
            if (!string.IsNullOrEmpty(password))
            {
                if (PlayerPrefs.HasKey(LoginUserPassword))
                    PlayerPrefs.DeleteKey(LoginUserPassword);
                PlayerPrefs.SetString(LoginUserPassword, password);
                PlayerPrefs.Save();
            }
        }

        public static string getCurrentUserPassword()
        {
            if (PlayerPrefs.HasKey(LoginUserPassword))
            {
                return PlayerPrefs.GetString(LoginUserPassword);
            }
            return null;
        }

        public static void savePrivateInfo()
        {
            // Only the presence of the key matters, because the stored "true" is never read.
            // NeedShowPrivate returns true until this has run once.
            if (!PlayerPrefs.HasKey(PrivateViewedStatus))
            {
                PlayerPrefs.SetString(PrivateViewedStatus, "true");
                PlayerPrefs.Save();
            }
        }

        public static bool NeedShowPrivate()
        {
            if (PlayerPrefs.HasKey(PrivateViewedStatus))
            {
                return false;
            }
            return true;
        }

        public static void saveUDID(string udid)
        {
            // An empty or null udid is skipped, so getDeviceUDID keeps returning the previous
            // value.
            if (!string.IsNullOrEmpty(udid))
            {
                if (PlayerPrefs.HasKey(DeviceUDID))
                    PlayerPrefs.DeleteKey(DeviceUDID);
                PlayerPrefs.SetString(DeviceUDID, udid);
                PlayerPrefs.Save();
            }
        }

        public static string getDeviceUDID()
        {
            if (PlayerPrefs.HasKey(DeviceUDID))
            {
                return PlayerPrefs.GetString(DeviceUDID);
            }
            return null;
        }
    }
}
