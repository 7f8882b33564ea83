/*
 * Shows the mail list. Show fetches Mail.main, sorts the mails, then rebuilds one MailDetailInfo
 * row per mail and a count out of 20. GetMail sends one mail's id to either Mail.deleteMail or
 * Mail.getAward. On success it drops the mail from the list, lowers UserModel.Instance.MailNum,
 * refreshes the HUD red dot and applies any package change. ValidateShowMail is registered with
 * ShowIconTipsController once, when the singleton is built, and turns the dot on while MailNum is
 * above zero.
 */
using System.Collections.Generic;
using Galletor.Hunter.Controller.Common;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Config;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Mail;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Framework.Log;
using Galletor.Hunter.View.Mail;
using UnityEngine;
using System;
using LitJson;
using System.Linq;

namespace Galletor.Hunter.Controller.Mail {
	public class MailController : BasicSceneController<MailView>{
		private static readonly MailController mInstance = new MailController();

		private List<MailVo> MailList = new List<MailVo>();

		public MailController ()
		{
			// Registration runs in the constructor, so it happens once for the singleton.
			ShowIconTipsController.Instance.RegisterValidate(ShowIconTipsController.ButtonName.HUD_EmailBtn.ToString(), ValidateShowMail);
		}

		public override void Show ()
		{
			base.Show ();
			HUDController.Instance.SetHudState (HUDViewState.PlayerBar | HUDViewState.TopBtns | HUDViewState.Bottom);
			HTTP.json (Framework.Config.Config.HTTPROOT + "?act=Mail.main", null, ret => {
				// The list is replaced wholesale each time Show runs. The view is shown only after
				// the reply has been sorted.
				MailList = ret.data["mailList"].GetType<MailVo[]>().ToList();
				SortMail();
				View.Show ();
				SetMailNum();
				RefreshMailList();
			});
		}

		void SortMail ()
		{
			// Mail from the same day sorts by type with the higher type first; everything else
			// sorts newest first by ct. Mails with the same ct and type compare equal.
			MailList.Sort ((vo, other) => {
				// The Unix epoch in local time. Adding ct seconds gives the local date used for
				// the same-day test.
				DateTime dt = TimeZone.CurrentTimeZone.ToLocalTime (new DateTime (1970, 1, 1));
				DateTime voDate = dt.AddSeconds (vo.ct);
				DateTime otherDate = dt.AddSeconds (other.ct);
				// The whole date is compared, so the 5th of two different months are different days.
				if (voDate.Date == otherDate.Date) {
					if (vo.type > other.type) {
						return -1;
					} else if (vo.type < other.type) {
						return 1;
					}
				}
                // E.g. ct 200 sorts before ct 100.
                if (vo.ct > other.ct) {
					return -1;
				} else if (vo.ct < other.ct) {
					return 1;
				} else {
					return 0;
				}
			});

		}

		void SetMailNum ()
		{
			View.MailNum.text = MailList.Count + "/20";
		}

		void RefreshMailList ()
		{
			// Rows are rebuilt from scratch, one per mail in sorted order.
			RemoveAllChild (View.GridPanel);
			for (int i = 0; i < MailList.Count; i++) {
				GameObject go = CreateUi ("GUI/Mail/MailDetailInfo", View.GridPanel);
                go.GetComponent<MailDetail>().SetMail(MailList[i]);
			}
		}

		public void GetMail (MailVo mail)
		{
			string url;
			// An award that is a JSON array selects deleteMail; any other award selects getAward.
			if (mail.award.IsArray) {
				url = Framework.Config.Config.HTTPROOT + "?act=Mail.deleteMail";
			} else {
				url = Framework.Config.Config.HTTPROOT + "?act=Mail.getAward";
			}
			WWWForm data = new WWWForm();
			data.AddField("mailId", mail.id);
			HTTP.json (url, data, ret => {
				// On a nonzero code the mail stays in the list; HTTP shows the error, which is also logged.
				if (ret.code != 0) {
					MLogger.Log(ret.msg);
					return;
				}

				// The mail leaves the list below, so the red dot's count is what stays.
				UserModel.Instance.MailNum = MailList.Count - 1;
				// The dot's state comes from the MailNum just set.
				ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.HUD_EmailBtn.ToString(), ValidateShowMail(null));
                // Both branches drop the mail and redraw. Only a reply with an award can apply a
                // package change.
                if (ret.data["award"] != null) {
                    MailList.Remove(mail);
                    SetMailNum();
                    RefreshMailList();
                    if (ret.data["packageChange"] != null) {
						PackageChangeVO pcvo = ret.data["packageChange"].GetType<PackageChangeVO>();
						PackageModel.Instance.ModifyPackage(pcvo);
					}
                }
                else {
                    MailList.Remove(mail);
                    SetMailNum();
                    RefreshMailList();
                }
			});
		}
		public void Init()
		{ 
		
		}

        /// <summary>
        /// 验证是否显示邮件
        /// </summary>
        /// <param name="jd">验证无须此参数</param>
        /// <returns>true(显示红点)/false(隐藏红点)</returns>
        public bool ValidateShowMail(JsonData jd)
        {
            if (UserModel.Instance.MailNum > 0) {
                return true;
            }
            return false;
        }

		/// <summary>
		/// Loads the prefab from Resources and instantiates it. It zeroes local position, rotation
		/// and sizeDelta and sets unit scale, so the prefab needs a RectTransform. A null parent
		/// leaves the object at the scene root.
		/// </summary>
		public GameObject CreateUi (string prefabPath, GameObject parent)
		{
			UnityEngine.Object prefab = Resources.Load (prefabPath);
			GameObject go = UnityEngine.Object.Instantiate (prefab) as GameObject;
			if (parent != null) {
				go.transform.SetParent (parent.transform);
			}
			go.transform.localScale = Vector3.one;
			go.transform.localPosition = Vector3.zero;
			go.transform.localEulerAngles = Vector3.zero;
			go.GetComponent<RectTransform> ().sizeDelta = Vector2.zero;
			return go;
		}

		public void RemoveAllChild (GameObject parentGameObject)
		{
			// Detaching first makes childCount drop at once, since Destroy is deferred to the end
			// of the frame.
			while (parentGameObject.transform.childCount > 0)
			{
				Transform child = parentGameObject.transform.GetChild(0);
				child.SetParent(null);
				UnityEngine.Object.Destroy(child.gameObject);
			}
		}
		public static MailController Instance {
			get {
				return mInstance;
			}
		}
	}
}
