using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Controller.Society;
using Galletor.Hunter.Model.Society;

namespace Galletor.Hunter.View.Society
{
    /// <summary>
    /// One row of the guild list or search result (prefab "GUI/Society/SocietyDetail"): name,
    /// level, members, and an apply button.
    /// </summary>
    public class SocietyListDetail : MonoBehaviour
    {
        public Text NameText;
        public Text LevelText;
        public Text MemberText;
        public Button ApplyBtn;

        private SocietyVO _vo;

        public void InitSociety(SocietyVO vo)
        {
            _vo = vo;
            NameText.text = vo.name;
            LevelText.text = string.Format("LV.{0}", vo.level);
            MemberText.text = vo.memberNum.ToString();
            ApplyBtn.onClick.RemoveAllListeners();
            // The same confirm-and-apply flow as an application from chat.
            ApplyBtn.onClick.AddListener(() => SocietyController.Instance.ApplySocietyInChat(_vo.id, _vo.name));
        }
    }
}
