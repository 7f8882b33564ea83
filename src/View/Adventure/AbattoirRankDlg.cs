/*
 * Shows a ranking dialog. The caller's own entry is filled in at once as a header row. Then ranks
 * 1 to 20 are requested from the server, and one row prefab is created under Grid for each
 * returned entry. Awake only sets the localized title texts.
 */
using UnityEngine;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Util;
using Galletor.Hunter.Model.Adventure;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Net;
using UnityEngine.UI;
using Assets.Scripts.Util;
namespace Galletor.Hunter.View.Adventure
{
    [RequirePrefab("GUI/Adventure/Abattoir/AbattoirRankDlg")]
    public class AbattoirRankDlg : Galletor.Hunter.Framework.Dialog.DialogBase
    {
        public GameObject Grid;
        public AbattoirRankDetail UserRank;
        /// <summary>
        /// Stays null until the rank request answers, which is why SetGrid is called only from
        /// inside that response callback.
        /// </summary>
        private AbattoirMemberVO[] _ranklist=null;
        /// <summary>
        /// The false flag marks the header row for the viewing user; rows built in SetGrid pass
        /// true, so AbattoirRankDetail can lay out list rows differently.
        /// </summary>
        public void Init(AbattoirMemberVO Userinfo)
        {
            UserRank.Init(Userinfo,false);
            WWWForm form = new WWWForm();
            // The start and end fields ask the server for the inclusive rank range 1 to 20.
            form.AddField("start", 1);
            form.AddField("end", 20);
            HTTP.JsonAct("?act=Abattoir.getRankList", form, ret => {
                _ranklist= ret.data["list"].GetType<AbattoirMemberVO[]>();
                SetGrid();
            });
        }
        private void SetGrid()
        {
            for (int i = 0; i < _ranklist.Length; i++)
            {
                // Rows are appended under Grid in array order, so the on-screen order is the order
                // the server returned.
                GameObject row = DisplayUtils.CreateUiToParent("GUI/Adventure/Abattoir/AbattoirRankDetail", Grid.transform);
                AbattoirRankDetail abattoirRankDetail = row.GetComponent<AbattoirRankDetail>();
                abattoirRankDetail.Init(_ranklist[i], true);
            }
        }
        protected override void Awake()
        {
            base.transform.FindChild("Titles").GetComponent<Text>().text = LanguageSystem.Instance.getText("Abattoir", "abattoirRankTitle");
            base.transform.FindChild("TopName/name").GetComponent<Text>().text = LanguageSystem.Instance.getText("Abattoir", "RankDlgTitle");
        }
    }


}
