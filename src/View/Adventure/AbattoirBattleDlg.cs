/*
 * Shows the two sides of a matched fight for a fixed time, then hands control back to the caller.
 * Init builds one AbattoirMemberDetail row per unit, putting camp 1 under TopGrid and every other
 * camp under BottomGrid. SetUnit fills each row. Init then sets the title from the match type and
 * schedules the callback, followed by close.
 */
using UnityEngine;
using UnityEngine.UI;

using System;
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Util;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.View.Common;
namespace Galletor.Hunter.View.Adventure
{
    [RequirePrefab ("GUI/Adventure/Abattoir/AbattoirBattleDlg")]
    public class AbattoirBattleDlg : DialogBase
    {
        public GameObject TopGrid;
        public GameObject BottomGrid;

        public AbattoirBattleDlg()
        { }

        /// <summary>
        /// UnitData and callback must both be non-null, since each is used without a check. Units
        /// flagged IsGodHead are skipped and get no row.
        /// </summary>
        public void Init(UnitInfo[] UnitData, global::Galletor.Hunter.View.Dialog.AbattoirMatchDialog.MathDlgType type, Action callback)
        {
            for (int i = 0; i < UnitData.Length; i++)
            {
                if (UnitData[i].IsGodHead)
                    continue;
                GameObject parent = (UnitData[i].camp == 1) ? TopGrid : BottomGrid;
                GameObject row = DisplayUtils.CreateUiToParent("GUI/Adventure/Abattoir/AbattoirMemberDetail", parent.transform);
                SetUnit(row, UnitData[i]);
            }
            // The enum is declared on AbattoirMatchDialog, which shows the waiting screen for the
            // same two modes; each value picks its own language-table title.
            switch (type)
            {
                case global::Galletor.Hunter.View.Dialog.AbattoirMatchDialog.MathDlgType.Abattoir:
                    transform.FindChild("Title").GetComponent<Text>().text = LanguageSystem.Instance.getText("Abattoir", "title");
                    break;
                case global::Galletor.Hunter.View.Dialog.AbattoirMatchDialog.MathDlgType.ManorFight:
                    transform.FindChild("Title").GetComponent<Text>().text = LanguageSystem.Instance.getText("SocietyManor", "ManorName");
                    break;
            }

            // After the delay of 2 given to DelayExecute, the callback runs before close, so the
            // caller's follow-up starts while this dialog is still open.
            M6Main.Instance.DelayExecute(2, () => 
            {
                callback();
                close();
            });
        }

        private void SetUnit(GameObject GO, UnitInfo data)
        {
            string path;
            // Sex 1, 2 and 3 pick distinct head icons; any other value, such as 0, falls back to
            // the same icon as 1.
            switch (data.sex)
            {
                case 1:
                    path = "icon/man_74";
                    break;
                case 2:
                    path = "icon/woman_74";
                    break;
                case 3:
                    path = "icon/barbarian_74";
                    break;
                default:
                    path = "icon/man_74";
                    break;
            }
            GO.transform.FindChild("HeadIcon/Head").GetComponent<Image>().overrideSprite = Resources.Load<Sprite>(path);
            // A null or empty society name shows a fixed placeholder; otherwise the name is
            // bracketed, so "Wolves" becomes "[Wolves]".
            GO.transform.FindChild("SocietyText").GetComponent<Text>().text = string.IsNullOrEmpty(data.sociatyName) ? "[暂无工会]" : string.Format("[{0}]", data.sociatyName);
            GO.transform.FindChild("NameText").GetComponent<Text>().text = data.name;
            GO.transform.FindChild("Vip/Num").GetComponent<ImgStrView>().SetValue(data.viplv);
            GO.transform.FindChild("LevelText").GetComponent<Text>().text = string.Format("Lv.{0}",data.lv);
        }

        protected override void Awake()
        { }
    }
}
