using System;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Controller.Mail;
using Galletor.Hunter.Model.Mail;

namespace Galletor.Hunter.View.Mail
{
    /// <summary>
    /// One mail row (prefab "GUI/Mail/MailDetailInfo"): title, text, date and one button that takes
    /// the attachment, or deletes a mail without one.
    /// </summary>
    public class MailDetail : MonoBehaviour
    {
        public Text TitleText;
        public Text ContentText;
        public Text TimeText;
        public Button GetBtn;
        public Text GetBtnText;

        private MailVo _vo;

        public void SetMail(MailVo vo)
        {
            _vo = vo;
            TitleText.text = vo.title;
            ContentText.text = vo.content;
            TimeText.text = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1)).AddSeconds(vo.ct).ToString("yyyy-MM-dd HH:mm");
            GetBtnText.text = vo.award.IsArray ? "删除" : "领取";
            GetBtn.onClick.RemoveAllListeners();
            GetBtn.onClick.AddListener(() => MailController.Instance.GetMail(_vo));
        }
    }
}
