using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Model.Adventure.SenceCopy;

namespace Galletor.Hunter.View.Adventure.SenceCopy
{
    /// <summary>
    /// One team row (dungeon or Abattoir): leader name, required fight value, members and the lock.
    /// </summary>
    public class SenceCopyTeamItem : MonoBehaviour
    {
        public const int MaxMember = 3;

        public Text Txt_Leader;
        public Text Txt_FightVal;
        public Text Txt_Member;
        public GameObject Img_Lock;

        public SenceCopyTeamVO SenceCopyTeamVO { get; private set; }

        public void SetData(SenceCopyTeamVO vo)
        {
            SenceCopyTeamVO = vo;
            Txt_Leader.text = vo.teamLeaderName;
            Txt_FightVal.text = vo.fightVal.ToString();
            Txt_Member.text = string.Format("{0}/{1}", vo.memberNum, MaxMember);
            Img_Lock.SetActive(vo.isLock);
        }
    }
}
