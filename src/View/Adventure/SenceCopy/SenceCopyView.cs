/*
 * Drives a multi-step team dungeon screen that switches between three panels in ContentChildren:
 * scene list, team list for one scene, and member list of the joined team. Server data arrives
 * through SetData and the shared SenceCopyModel callbacks, each of which rebuilds one panel from
 * prefabs and activates it through ShowChild. _curSid carries the chosen scene between steps, so
 * selection, team creation, quitting and battle-end handling all read the id set earlier.
 * Member-change events are subscribed only while the object is enabled, and the battle-end
 * callback is re-registered on every SetData.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Adventure.SenceCopy;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Adventure.SenceCopy
{
    public class SenceCopyView : MonoBehaviour
    {
        public GameObject[] ContentChildren;
        /// <summary>
        /// Static, so every instance of this view talks to the same model instance fetched once at
        /// class initialisation.
        /// </summary>
        private static readonly SenceCopyModel _model = Singleton<SenceCopyModel>.Instance;

        /// <summary>
        /// Scene id for the current flow; 0 means no scene has been chosen, which the team-creation
        /// and battle-end handlers treat as a reason to do nothing.
        /// </summary>
        private int _curSid;
        /// <summary>
        /// Diamond cost from the last SetData, shown in the mop-up confirmation text.
        /// </summary>
        private int mopUpDiamond;

        public Transform TF_List;
        public Button Btn_MopUp;

        public Text Txt_TeamTitle;
        public Transform TF_TeamList;
        public Button Btn_CreateTeam;

        public Text Txt_MemberTitle;
        public Transform Tf_MemberList;
        public Button Btn_Invite;
        public Button Btn_Fight;
        public Button Btn_Quit;

        private void Awake()
        {
            // Swaps the label images of the five buttons for sprites resolved through
            // ResourceManager.GetPath; the child paths must match the prefab hierarchy, or Find
            // returns null and GetComponent throws.
            var root = transform;
            var team = ResourceManager.GetPath(false, true, "Adventure/zi-chuangjianduiwu");
            root.Find("Content/Team/Btn_CreateTeam/Text").GetComponent<Image>().sprite = Resources.Load<Sprite>(team);
            var member = ResourceManager.GetPath(false, true, "Adventure/SenceCopy/zi-zhaohuanduiyou");
            root.Find("Content/Member/Btn_Invite/Text").GetComponent<Image>().sprite = Resources.Load<Sprite>(member);
            var fight = ResourceManager.GetPath(false, true, "Adventure/SenceCopy/zi-kaishitiaozhan");
            root.Find("Content/Member/Btn_Fight/Text").GetComponent<Image>().sprite = Resources.Load<Sprite>(fight);
            var sence = ResourceManager.GetPath(false, true, "Common/WenZi/zi-yijiansaodang");
            root.Find("Content/Sence/Btn_MopUp/Text").GetComponent<Image>().sprite = Resources.Load<Sprite>(sence);
            var team2 = ResourceManager.GetPath(false, true, "Common/WenZi/zi-tuichuduiwu");
            root.Find("Content/Member/Btn_Quit/Text").GetComponent<Image>().sprite = Resources.Load<Sprite>(team2);
        }

        public void Start()
        {
            Btn_CreateTeam.onClick.AddListener(OnCreateTeamClick);
            Btn_Fight.onClick.AddListener(OnFightClick);
            Btn_Invite.onClick.AddListener(OnInviteClick);
            Btn_Quit.onClick.AddListener(OnQuitClick);
            Btn_MopUp.onClick.AddListener(SenceMopUp);
        }

        public void SetData(SenceCopyVO senceVO)
        {
            // A sid of 0 means the player is not in a team, so the scene list is shown; any other
            // sid opens the member panel for that scene.
            if (senceVO.sid == 0)
            {
                ShowSences(senceVO.list);
            }
            else
            {
                ShowMembers(senceVO.sid,senceVO.memberList);
            }
            mopUpDiamond = senceVO.mopupDiamond;
            // Registered on every SetData so battle results are routed back to this view's
            // OnBattleEnd.
            _model.SetCallback(OnBattleEnd);
		}

        private void ShowChild(int index)
        {
            // Activates only the child at index and hides the rest, e.g. index 2 shows the member
            // panel; an index outside the array hides all of them.
            for (int i = 0; i < ContentChildren.Length; i++)
            {
                ContentChildren[i].SetActive(i == index);
            }
        }

        public void ShowSences(SenceCopyItemVO[] senceVOs)
        {
            DisplayUtils.DestoryAllChildren(TF_List);
            foreach (var vo in senceVOs)
            {
                var go = DisplayUtils.CreateUiToParent("GUI/Adventure/SenceCopy/SenceItem", TF_List);
                var senceItem = go.GetComponent<SenceCopyItem>();
                senceItem.SetData(vo);
                // Only scenes the player's level has reached become clickable: at level 10 a scene
                // with limit_level 12 is listed but gets no ButtonExt.
                if (vo.Config.limit_level <= Singleton<UserModel>.Instance.Level)
                {
                    var button = senceItem.gameObject.AddComponent<ButtonExt>();
                    button.onClickExt += OnSenceItemClick;
                }
            }
            ShowChild(0);
        }

        public void OnSenceItemClick(GameObject go)
        {
            var senceItem = go.GetComponent<SenceCopyItem>();
            // A scene with no attempts left shows a message and sends no team-list request, so
            // _curSid keeps its previous value.
            if (senceItem.LastTime < 1)
            {
                DialogSystem.Instance.ShowConfirmDialog("今日次数已用完", null, null);
                return;
            }
            _curSid = senceItem.Sid;
            _model.RequestTeamList(_curSid, ret =>
            {
                ShowTeams(ret);
            });
        }

        void SenceMopUp()
        {
            // Confirming runs the server mop-up and then reloads the main data, which goes back
            // through SetData to rebuild the scene list.
            DialogSystem.Instance.ShowAffirmDialog(Singleton<LanguageSystem>.Instance.getReplaceTxt("Adventure", "SenceCopyMopUp", mopUpDiamond), Singleton<LanguageSystem>.Instance.getText("EndlessView", "sweep"), () => _model.SenceMopUp(() =>
             {
                 Singleton<SenceCopyModel>.Instance.RequestMain(SetData);
             }),null,false);
        }

        public void ShowTeams(SenceCopyTeamVO[] teams)
        {
            DisplayUtils.DestoryAllChildren(TF_TeamList);
            foreach (var vo in teams)
            {
                var go = DisplayUtils.CreateUiToParent("GUI/Adventure/SenceCopy/SenceCopyTeamItem", TF_TeamList);
                var item = go.GetComponent<SenceCopyTeamItem>();
                item.SetData(vo);
                // Every team entry is clickable; lock and password handling happen in the click
                // handler.
                var button = item.gameObject.AddComponent<ButtonExt>();
                button.onClickExt += OnSenceTeamItemClick;
            }
            Txt_TeamTitle.text = string.Format("{0}-队伍", Singleton<StaticHttpData>.Instance.GetSenceCopy(_curSid).name);
            ShowChild(1);
        }

        private void OnSenceTeamItemClick(GameObject go)
        {
            var item = go.GetComponent<SenceCopyTeamItem>();
            var vo = item.SenceCopyTeamVO;
            if (vo == null)
                return;
            // Locked teams ask for a four-character password first; unlocked ones join with an
            // empty password.
            if (vo.isLock)
            {
                DialogSystem.Instance.ShowInputDialog("请输入四位密码", "组队密码", 4, pswd =>
                {
                    JoinTeam(vo.teamId, pswd);
                }, null);
            }
            else
            {
                JoinTeam(vo.teamId, string.Empty);
            }

        }

        void JoinTeam(int teamId,string pswd)
        {
            // On a successful join the fight queue is primed with the scene's monster before the
            // member panel is shown.
            _model.RequestJoinTeam(teamId, pswd, scv =>
            {
                var vo = Singleton<StaticHttpData>.Instance.GetSenceCopy(_curSid);
                _model.SetFightQueue(vo.monster_id);
                ShowMembers(_curSid, scv);
            });
        }

        private void OnCreateTeamClick()
        {
            // Guards against opening the create dialog before a scene was picked.
            if (_curSid == 0)
            {
                return;
            }
            var dlg = SenceCopyTeamCreateDialog.Create(_curSid);
            dlg.Btn_Create.onClick.AddListener(() =>
            {
                var pwstr = dlg.Input_Power.text.Trim();
                // A blank power field means no power requirement and sends 0.
                var power = string.IsNullOrEmpty(pwstr) ? 0 : int.Parse(pwstr);
                var pswd = dlg.Input_Pswd.text.Trim();
                if (string.IsNullOrEmpty(pswd))
                {
                    pswd = string.Empty;
                }
                Singleton<SenceCopyModel>.Instance.RequestCreateTeam(_curSid, power, pswd, scv =>
                {
                    dlg.close();
                    // The created team's data goes through SetData, which picks the panel from the
                    // returned sid.
                    SetData(scv);
                });
            });
            DialogSystem.Instance.Show(dlg);
        }

        public void ShowMembers(int sid, SenceMemberVO[] vos)
        {
            // Updates _curSid so later quit, fight and battle-end handlers use the scene of this
            // team.
            _curSid = sid;
            Txt_MemberTitle.text = string.Format("{0}-队伍", Singleton<StaticHttpData>.Instance.GetSenceCopy(_curSid).name);
            DisplayUtils.DestoryAllChildren(Tf_MemberList);
            foreach (var vo in vos)
            {
                var go = DisplayUtils.CreateUiToParent("GUI/Adventure/SenceCopy/SenceCopyMemberItem", Tf_MemberList);
                var item = go.GetComponent<SenceCopyMemberItem>();
                item.SetData(vo);
            }
            ShowChild(2);
        }

        void OnQuitClick()
        {
            // After quitting, the returned team list for the same scene is shown again.
            _model.RequestQuitTeam(_curSid, ShowTeams);
        }

        void OnInviteClick()
        {
            _model.RequestInvite(() =>
            {
                Singleton<TopMsgController>.Instance.showMsg("邀请已发送");
            });
        }

        void OnFightClick()
        {
            // Does nothing while the combat controller reports that a special combat cannot start.
            if (!CombatUIController.Instance.CanCombatSpecial) {
                return;
            }	

            _model.RequestFight();
            var vo = Singleton<StaticHttpData>.Instance.GetSenceCopy(_curSid);
            if (vo == null)
            {
                return;
            }
            _model.SetFightQueue(vo.monster_id);

        }

        void OnMemberChange(bool isFull)
        {
            // Only reloads while visible; the isFull flag is not used.
            if (gameObject.activeInHierarchy)
            {
                Singleton<SenceCopyModel>.Instance.RequestMain(SetData);
            }
        }

        /// <summary>
        /// Needs a chosen scene and its static config to show the end dialog with the scene name
        /// and its experience and gold rewards.
        /// </summary>
        void OnBattleEnd(){
            if (_curSid == 0)
            {
                return;
            }
            var vo = Singleton<StaticHttpData>.Instance.GetSenceCopy(_curSid);
            if (vo == null) {
                return;
            }
			DialogSystem.Instance.ShowSenceCopyEndDlg(vo.name, vo.rew_exp, vo.rew_gold);
        }

        protected void OnEnable()
        {
            // Paired with OnDisable so a hidden view stops receiving member-change events.
            _model.MemberChanged+= OnMemberChange;
        }

        protected void OnDisable()
        {
            _model.MemberChanged -= OnMemberChange;
        }
        
    }
}
