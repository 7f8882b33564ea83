using UnityEngine.UI;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Dialog;

namespace Galletor.Hunter.View.Adventure.SenceCopy
{
    /// <summary>
    /// The cleared dungeon's name and the exp and gold it gave, shown when its last fight ends.
    /// </summary>
    [RequirePrefab("GUI/Adventure/SenceCopy/SenceCopyEndDialog")]
    public class SenceCopyEndDialog : DialogBase
    {
        public Text Txt_Name;
        public Text Txt_Award;
        public Button Btn_Close;

        public void Init(string name, int exp, int gold)
        {
            Txt_Name.text = name;
            Txt_Award.text = string.Format("获得经验：<color={0}>{1}</color>\n获得金钱：<color={0}>{2}</color>", "#4FDD09", exp, gold);
            Btn_Close.onClick.AddListener(close);
        }
    }
}
