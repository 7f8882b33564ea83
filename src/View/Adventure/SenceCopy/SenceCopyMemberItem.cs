using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Model.Adventure.SenceCopy;

namespace Galletor.Hunter.View.Adventure.SenceCopy
{
    /// <summary>
    /// One team member row: name, power and the captain mark.
    /// </summary>
    public class SenceCopyMemberItem : MonoBehaviour
    {
        public Text Txt_Name;
        public Text Txt_Power;
        public GameObject Img_Captain;

        public void SetData(SenceMemberVO vo)
        {
            Txt_Name.text = vo.name;
            Txt_Power.text = vo.power.ToString();
            Img_Captain.SetActive(vo.isCaptain);
        }
    }
}
