/*
 * Invitation popup for joining a team. Awake sets the button label sprites and the localized
 * title. Init shows the invitation text and wires OK to join the given team through
 * AbattoirModel.AddTeam and then close; Cancel only closes.
 */
using UnityEngine;
using UnityEngine.UI;


using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.Adventure;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Framework;

namespace Galletor.Hunter.View.Dialog
{
    [global::Galletor.Hunter.RequirePrefab("GUI/Adventure/Abattoir/AbattoirInviteDialog")]
	public class AbattoirInviteDialog : DialogBase
	{
        public Text ContentText;
        public Button Btn_OK;
        public Button Btn_Cancel;

		public AbattoirInviteDialog ()
		{ }

        protected override void Awake()
        {
            string path = ResourceManager.GetPath(false, true, "Adventure/Abattoir/zi_canrenjujue");
            CachedTransform.Find("btns/cancel_btn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            path = ResourceManager.GetPath(false, true, "Adventure/Abattoir/zi_fengliqianwang");
            CachedTransform.Find("btns/ok_btn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            CachedTransform.FindChild("TopName/name").GetComponent<Text>().text = Galletor.Hunter.Framework.Common.Singleton<LanguageSystem>.Instance.getText("Abattoir", "InviteTitle");
        }

		/// <summary>
		/// Handlers are added without clearing, so each Init call adds another pair. The OK lambda
		/// captures teamId and uses it at click time.
		/// </summary>
		public void Init(int teamId,string content)
		{
            ContentText.text = content;
            Btn_OK.onClick.AddListener(()=>
                {
                    AbattoirModel.Instance.AddTeam(teamId, string.Empty);
                    close();
                });
            Btn_Cancel.onClick.AddListener(close);
		}
	}
}
