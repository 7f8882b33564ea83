/*
 * Drives one slot of a team list. Init stores the member and the team leader's id, then shows
 * either the filled view through SetMemberInfo or the empty view through SetEmptyBtns. The local
 * user, read from UserModel, decides which controls work. If that user leads the team, empty slots
 * offer working invite buttons and other members' slots offer a kick button. Everyone else sees
 * greyed invite buttons and no kick. Awake only swaps the buttons' label sprites.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.Adventure;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.View.Common;
using Galletor.Hunter.Manager;
namespace Galletor.Hunter.View.Adventure
{
    public class AbattoirMemberView : MonoBehaviour
	{
        public GameObject HasMemberGO;
        public GameObject AddMemberGO;
        public GameObject VIPGO;

        public Text LevelText;
        public Text NameText;
        public Text RankText;
        public Text ScoreText;

        public ImgStrView BattleISV;

        public GameObject LeaderIconGO;
        public Button Btn_Kick;
        public Button Btn_InviteFriend;
        public Button Btn_InviteSociety;

        /// <summary>
        /// _memberInfo is null for an empty slot. _leaderId is the team leader's uid, compared
        /// against UserModel.Instance.Uid, which is a string.
        /// </summary>
        private AbattoirMemberVO _memberInfo;
        private int _leaderId;
        private void Awake()
        {
            Transform tran = transform;
            string path = ResourceManager.GetPath(false, true, "Adventure/Abattoir/zi_gonghuihaozhao");
            tran.Find("AddMember/Btn_InviteSociety/Image").GetComponent<UnityEngine.UI.Image>().sprite = UnityEngine.Resources.Load<UnityEngine.Sprite>(path);
            path = ResourceManager.GetPath(false, true, "Adventure/Abattoir/zi_yaoqinghaoyou");
            tran.Find("AddMember/Btn_InviteFriend/Image").GetComponent<UnityEngine.UI.Image>().sprite = UnityEngine.Resources.Load<UnityEngine.Sprite>(path);
            path = ResourceManager.GetPath(false, true, "CombatUI/tichu");
            tran.Find("HasMember/KickBtn/Image").GetComponent<UnityEngine.UI.Image>().sprite = UnityEngine.Resources.Load<UnityEngine.Sprite>(path);
        }

        /// <summary>
        /// A null info marks the slot as empty; id is the leader's uid for the whole team, not this
        /// member's.
        /// </summary>
        public void Init(AbattoirMemberVO info, int id)
        {
            _memberInfo = info;
            _leaderId = id;
            if (info == null)
            {
                HasMemberGO.gameObject.SetActive(false);
                AddMemberGO.gameObject.SetActive(true);
                SetEmptyBtns();
            }
            else
            {
                HasMemberGO.gameObject.SetActive(true);
                AddMemberGO.gameObject.SetActive(false);
                SetMemberInfo();
            }
        }

        private void SetEmptyBtns()
        {
            HasMemberGO.gameObject.SetActive(false);
            AddMemberGO.gameObject.SetActive(true);
            // This leader check compares strings, so leader id 1024 matches the Uid "1024".
            // SetMemberInfo parses Uid as an int instead.
            if (UserModel.Instance.Uid == _leaderId.ToString())
            {
                Btn_InviteSociety.interactable = true;
                // Clearing the material drops any grey material the else branch set on an earlier
                // call, which restores the normal look.
                Btn_InviteSociety.GetComponent<Image>().material = null;
                Btn_InviteSociety.transform.FindChild("Image").GetComponent<Image>().material = null;
                // Listeners are cleared before adding so each button keeps a single handler. The
                // society button sends SocietyTeamCall(0) and the friend button sends
                // SocietyTeamCall(1).
                Btn_InviteSociety.onClick.RemoveAllListeners();
                Btn_InviteSociety.onClick.AddListener(() =>
                {
                    AbattoirModel.Instance.SocietyTeamCall(0);
                });
                Btn_InviteFriend.interactable =  true;
                Btn_InviteFriend.GetComponent<Image>().material = null;
                Btn_InviteFriend.transform.FindChild("Image").GetComponent<Image>().material = null;
                Btn_InviteFriend.onClick.RemoveAllListeners();
                Btn_InviteFriend.onClick.AddListener(() =>
                {
                    AbattoirModel.Instance.SocietyTeamCall(1);
                });
            }
            else
            {
                Btn_InviteSociety.interactable = false;
                // Non-leaders get the same grey material on each button and on its inner label
                // image. With interactable false, a click does not invoke the listeners.
                Material mat = Resources.Load<Material>("Materials/Grey Material");
                Btn_InviteSociety.GetComponent<Image>().material = mat;
                Btn_InviteSociety.transform.FindChild("Image").GetComponent<Image>().material = mat;
                Btn_InviteFriend.interactable = false;
                Btn_InviteFriend.GetComponent<Image>().material = mat;
                Btn_InviteFriend.transform.FindChild("Image").GetComponent<Image>().material = mat;
            }
        }

        public void SetMemberInfo()
        {
            // Every field below is read from _memberInfo, so this public method must run only
            // after Init with a non-null info.
            LevelText.text = string.Format("LV{0}",_memberInfo.lv);
            NameText.text = _memberInfo.name;
            // The rank number is wrapped in fixed text, the same format AbattoirRankDetail uses.
            RankText.text = string.Format("第{0}名", _memberInfo.rank);
            ScoreText.text = _memberInfo.score.ToString();
            BattleISV.SetValue(_memberInfo.fightVal);
            if (_memberInfo.viplv > 0)
            {
                VIPGO.transform.FindChild("VIP").gameObject.SetActive(false);
                VIPGO.transform.FindChild("VIP2").gameObject.SetActive(true);
            }
            else {
                VIPGO.transform.FindChild("VIP").gameObject.SetActive(true);
                VIPGO.transform.FindChild("VIP2").gameObject.SetActive(false);
            }
            // Activates the child named after the VIP level, e.g. "Num/4", after hiding the
            // others. A level with no such child makes FindChild return null and throws here.
            foreach (Transform num in VIPGO.transform.FindChild("Num"))
                num.gameObject.SetActive(false);
            VIPGO.transform.FindChild("Num/" + _memberInfo.viplv).gameObject.SetActive(true);
            // The leader icon and kick button are hidden first, so a slot reused for another
            // member starts clean.
            LeaderIconGO.gameObject.SetActive(false);
            Btn_Kick.gameObject.SetActive(false);
            // The leader's own row shows the leader icon and never a kick button. Other rows show
            // kick only when the viewer is the leader.
            if (_memberInfo.uid == _leaderId)
            {
                LeaderIconGO.gameObject.SetActive(true);
            }
            else if (_leaderId == int.Parse(UserModel.Instance.Uid))
            {
                Btn_Kick.gameObject.SetActive(true);
                Btn_Kick.onClick.RemoveAllListeners();
                Btn_Kick.onClick.AddListener(()=>
                {
                    // The lambda reads _memberInfo when clicked, not when added, so it kicks
                    // whoever the slot holds at that moment.
                    AbattoirModel.Instance.KickTeam(_memberInfo.uid);
                });
            }
        }
	}
}
