/*
 * Shows a 60-step countdown while a match is sought, for either the Abattoir or the ManorFight
 * mode. Init records the start server time and the mode, and takes the leader id from that mode's
 * model. Update lowers the count by the server time elapsed, refreshes the count and a random tip,
 * and closes the dialog when the count reaches zero. CancelMatch, offered only to the leader,
 * sends the cancel to the mode's model and closes.
 */
using UnityEngine;
using UnityEngine.UI;


using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Adventure;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Util;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.Society;
using Galletor.Hunter.View.Common;

namespace Galletor.Hunter.View.Dialog
{
    [global::Galletor.Hunter.RequirePrefab("GUI/Adventure/Abattoir/AbattoirMatchDialog")]
	public class AbattoirMatchDialog : DialogBase
	{
        public Text SecondText;
        public Text TipsText;
        public Button CancelBtn;

        private int _localtime;
        /// <summary>
        /// Starts at 60. Awake shows the same 60 before Init runs, and Init resets the count on
        /// each use.
        /// </summary>
        private int _second=60;
        public enum MathDlgType
        {
            Abattoir,
            ManorFight,
        }
        /// <summary>
        /// Chosen in Init and read by CancelMatch to route the cancel to AbattoirModel or
        /// SocietyManorModel.
        /// </summary>
        private MathDlgType type;

        protected override void Awake()
        {
            string cancelPath = ResourceManager.GetPath(false, true, "Adventure/Abattoir/zi_quxiaopipei");
            CachedTransform.Find("canel_btn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(cancelPath);
            SecondText.text = LanguageSystem.Instance.getReplaceTxt("Abattoir", "match", 60);
        }

        public void Init(MathDlgType type)
        {
            // The countdown is measured from this server time; Update moves it forward after each
            // tick.
            _localtime = TimeManager.NowServer;
            _second = 60;
            this.type = type;
            string leaderId=string.Empty;
            switch (type)
            {
                case MathDlgType.Abattoir:
                    CachedTransform.FindChild("TopName/name").GetComponent<Text>().text = LanguageSystem.Instance.getText("Abattoir", "title");
                    leaderId = AbattoirModel.Instance.GetLeaderId().ToString();
                    break;
                case MathDlgType.ManorFight:
                    CachedTransform.FindChild("TopName/name").GetComponent<Text>().text = LanguageSystem.Instance.getText("SocietyManor", "ManorName");
                    leaderId = SocietyManorModel.Instance.GetLeaderId().ToString();
                    break;
            }
            // Only the leader of the chosen mode sees Cancel. RemoveAllListeners keeps a single
            // CancelMatch handler across repeated Init calls.
            if (leaderId == UserModel.Instance.Uid)
            {
                CancelBtn.gameObject.SetActive(true);
                CancelBtn.onClick.RemoveAllListeners();
                CancelBtn.onClick.AddListener(CancelMatch);
            }
            else
            {
                CancelBtn.gameObject.SetActive(false);
            }
        }

        private void CancelMatch()
        {
            switch (type)
            {
                case MathDlgType.Abattoir:
                    AbattoirModel.Instance.CancelMatch();
                    break;
                case MathDlgType.ManorFight:
                    SocietyManorModel.Instance.CancelMatch();
                    break;
            }
            close();
        }

        protected void Update()
        {
            // Only whole steps of elapsed server time count. With _second 60 and 3 elapsed since
            // _localtime, _second becomes 57 and _localtime moves to now. A large jump can push
            // _second below 0, which the check below handles like 0.
            if (_second > 0 && TimeManager.NowServer - _localtime >= 1)
            {
                _second -= TimeManager.NowServer - _localtime;
                _localtime = TimeManager.NowServer;
                SecondText.text = LanguageSystem.Instance.getReplaceTxt("Abattoir", "match", _second);

                // Each tick also swaps in a new random tip, fetched with notice type 5.
                TipsText.text = StaticHttpData.Instance.GetRandomNoticeByType(5);
            }
            // When the count runs out, the dialog closes itself without calling CancelMatch, so no
            // cancel is sent.
            if (_second <= 0)
            {
                close();
            }
        }
	}
}
