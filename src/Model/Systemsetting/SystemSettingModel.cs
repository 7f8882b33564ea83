/*
 * Exposes player settings as properties that read PlayerPrefs on every get and write and save on
 * every set, so values survive restarts. Switches are stored as ints through the get and set
 * helpers. The login name and password go through UserCacheUtil instead. The music and effect
 * switches also push their new value to AudioSystem when set.
 */
using UnityEngine;
using Galletor.Hunter.Util;
using Galletor.Hunter.Framework.Audio;

namespace Galletor.Hunter.Model.Systemsetting
{
	/// <summary>
	/// Player settings, kept in PlayerPrefs across runs. The last name and password use the
	/// UserCacheUtil keys; the music and sound switches also mute the audio.
	/// </summary>
	public class SystemSettingModel
	{
		private static readonly SystemSettingModel mInstance = new SystemSettingModel ();
		public static SystemSettingModel Instance { get { return mInstance; } }

		public int lastServer {
			// Reads 0 when nothing was saved; LoginModel.setDefaultServer compares it with the
			// listed server ids and falls back to the default server when none matches.
			get { return PlayerPrefs.GetInt ("lastServer", 0); }
			set { PlayerPrefs.SetInt ("lastServer", value); PlayerPrefs.Save (); }
		}

		public string lastId {
			// A null from the cache becomes an empty string, so callers never get null.
			get { return UserCacheUtil.getCurrentUserName () ?? string.Empty; }
			set { UserCacheUtil.saveCurrentUserName (value); }
		}

		public string lastPwd {
			get { return UserCacheUtil.getCurrentUserPassword () ?? string.Empty; }
			set { UserCacheUtil.saveCurrentUserPassword (value); }
		}

		public bool autoSmeltSwitch { get { return get ("autoSmeltSwitch", false); } set { set ("autoSmeltSwitch", value); } }
		public bool autoSmeltWhiteSwith { get { return get ("autoSmeltWhiteSwith", false); } set { set ("autoSmeltWhiteSwith", value); } }
		public bool autoSmeltGreenSwith { get { return get ("autoSmeltGreenSwith", false); } set { set ("autoSmeltGreenSwith", value); } }
		public bool autoSmeltBlueSwith { get { return get ("autoSmeltBlueSwith", false); } set { set ("autoSmeltBlueSwith", value); } }
		public bool autoSmeltPurpleSwith { get { return get ("autoSmeltPurpleSwith", false); } set { set ("autoSmeltPurpleSwith", value); } }
		/// <summary>
		/// Effect images and both audio switches default to on; every smelt switch defaults to off.
		/// </summary>
		public bool effectImgSwitch { get { return get ("effectImgSwitch", true); } set { set ("effectImgSwitch", value); } }

		public bool musicSwitch {
			get { return get ("musicSwitch", true); }
			// Only the setter mutes or unmutes; reading the property never touches AudioSystem.
			set { set ("musicSwitch", value); AudioSystem.Instance.IsMuteBGM = !value; }
		}

		public bool effectSwitch {
			get { return get ("effectSwitch", true); }
			set { set ("effectSwitch", value); AudioSystem.Instance.IsMuteSFX = !value; }
		}

		private static bool get (string key, bool defaultValue)
		{
			// Only a stored 1 reads as true, so a stored 2 reads as false; the default is encoded
			// as 1 or 0 before the comparison.
			return PlayerPrefs.GetInt (key, defaultValue ? 1 : 0) == 1;
		}

		private static void set (string key, bool value)
		{
			// Saving after each write flushes to disk at once, rather than when the application
			// quits.
			PlayerPrefs.SetInt (key, value ? 1 : 0);
			PlayerPrefs.Save ();
		}
	}
}
