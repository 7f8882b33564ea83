/*
 * Drives the Abattoir team screen as three panels, of which only one is active at a time: the hall
 * (MainGO), the team list (AbattoirTeamGO) and the member panel (AddMemberGO). Init chooses the
 * member panel when the shared model already holds a team, and the hall otherwise. The hall's
 * button loads the team list and shows it through ShowTeams. While the view is enabled, every
 * model ChangedEvent reruns UpdateMember. UpdateMember falls back to the hall once the model has
 * no team. All team, score and open-state data is read from the AbattoirModel singleton; only the
 * page number is held here.
 */
using UnityEngine;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.Adventure;
using Galletor.Hunter.Model.Adventure.SenceCopy;
using Galletor.Hunter.Util;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.Package;
using UnityEngine.UI;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Controller.Props;
using Galletor.Hunter.View.Activity;
using Galletor.Hunter.View.Adventure.SenceCopy;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.View.Common;
using Galletor.Hunter.Manager;

namespace Galletor.Hunter.View.Adventure
{
    public class AbattoirView : MonoBehaviour
    {
        /// <summary>
        /// Shared singleton, so the data read here is the same data the model's requests update and
        /// the data other views see.
        /// </summary>
        private AbattoirModel _model = Singleton<AbattoirModel>.Instance;
        /// <summary>
        /// 主界面
        /// </summary>
        public GameObject MainGO;
        public GameObject AwardItemList;
        public UnityEngine.UI.Button Btn_CreateTeam;
        public Text NotOpenText;
        /// <summary>
        /// 组队界面
        /// </summary>
        //Team_item 预制体
        public GameObject TeamListGrid;
        //Team界面
        public GameObject AbattoirTeamGO;
        //创建队伍按钮
        public UnityEngine.UI.Button AbattoirCreateBtn;
        //快速加入队伍
        public UnityEngine.UI.Button FastAddTeamBtn;

        /// <summary>
        /// One-based page index into AbattoirTeams, with ten teams per page; ShowTeams resets it to
        /// 1.
        /// </summary>
        private int currentPage = 1;
        public Text PageText;
        public UnityEngine.UI.Button PageLeftBtn;
        public UnityEngine.UI.Button PageRightBtn;

        public Text ScoreText;
        /// <summary>
        /// 成员界面
        /// </summary>
        public GameObject AddMemberGO;
        public GameObject MemberGrid;
        /// <summary>
        /// 积分排名
        /// </summary>
        public UnityEngine.UI.Button Btn_ScoreRank;
        //开始匹配
        public UnityEngine.UI.Button Btn_StartBattle;

        public UnityEngine.UI.Button Btn_ExitTeam;

        /// <summary>
        /// Sets button sprites and localized labels once. The loop expects MemberGrid to have at
        /// least three children, one per member slot.
        /// </summary>
        void Awake()
        {
            Transform tran = transform;
            //创建队伍 内容
            string btntext = ResourceManager.GetPath(false,true,"Adventure/Abattoir/zi_chaungjianduiwu");
            tran.Find("Content/Main/Btn_SignUp/Text").GetComponent<Image>().sprite = Resources.Load<Sprite>(btntext);
            //积分排名
            btntext = ResourceManager.GetPath(false, true, "Adventure/Abattoir/zi_jifengpaiming");
            tran.Find("Content/AddMember/Btn_ScoreRank/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(btntext);
            //开始匹配
            btntext = ResourceManager.GetPath(false, true, "Adventure/Abattoir/zi_kaishipipei");
            tran.Find("Content/AddMember/BtnList/Btn_StartBattle/Text").GetComponent<Image>().sprite = Resources.Load<Sprite>(btntext);
            //退出队伍 
             btntext = ResourceManager.GetPath(false, true, "Common/WenZi/zi-tuichuduiwu");
            tran.Find("Content/AddMember/BtnList/Btn_ExitTeam/Text").GetComponent<Image>().sprite = Resources.Load<Sprite>(btntext);
            //创建队伍
             btntext = ResourceManager.GetPath(false, true, "Adventure/zi-chuangjianduiwu");
            tran.Find("Content/Team/Btn_CreateTeam/Text").GetComponent<Image>().sprite = Resources.Load<Sprite>(btntext);
            tran.FindChild("Content/Main/Title").GetComponent<Text>().text = LanguageSystem.Instance.getText("Abattoir", "title");
            tran.FindChild("Content/Main/MiddlePanel/Top/Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("Abattoir", "ruleTitle");
            tran.FindChild("Content/Main/MiddlePanel/Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("Abattoir", "rule");
            tran.FindChild("Content/Main/NotOpen").GetComponent<Text>().text = LanguageSystem.Instance.getText("Abattoir", "notOpen");
            
            
            tran.FindChild("Content/Team/Title/Txt_Title").GetComponent<Text>().text = LanguageSystem.Instance.getText("Abattoir", "title");
            tran.FindChild("Content/AddMember/Title").GetComponent<Text>().text = LanguageSystem.Instance.getText("Abattoir", "title");
            for (int i = 0; i < 3; i++)
            {
                MemberGrid.transform.GetChild(i).FindChild("AddMember/Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("Abattoir", "no member");
            }
        }

        /// <summary>
        /// Entry point from the outside: with an existing team, this goes straight to the member
        /// panel; otherwise it shows the hall.
        /// </summary>
        public void Init()
        {
            //如果已经有队伍了，直接进入队伍成员列表
            if (_model.AbattoirVO != null)
            {
                UpdateMember();
                return;
            }
            SetAbattoirMain();
            
        }
        /// <summary>
        /// 如果没有队伍 现实大厅界面
        /// </summary>
        private void SetAbattoirMain()
        {
            MainGO.SetActive(true);
            AddMemberGO.SetActive(false);
            AbattoirTeamGO.SetActive(false);
            SetItem();
            //没有队伍就显示队伍列表界面
            if (_model.IsOpen)
            {
                this.Btn_CreateTeam.gameObject.SetActive(true);
                this.NotOpenText.gameObject.SetActive(false);
                // Listeners are cleared before being added so that repeated calls do not stack
                // handlers, which would send one team-list request per stacked handler on a single
                // click.
                Btn_CreateTeam.onClick.RemoveAllListeners();
                Btn_CreateTeam.onClick.AddListener(delegate()
                {
                    _model.RequestTeamList(this.ShowTeams);
                });
            }
            else
            {
                this.Btn_CreateTeam.gameObject.SetActive(false);
                this.NotOpenText.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// 现实奖励物品
        /// </summary>
        private void SetItem()
        {
            DisplayUtils.DestoryAllChildren(AwardItemList.transform);
            string[] awarditem = _model.AwardItem;
            if (awarditem == null)
                return;
            for (int i = 0; i < awarditem.Length; i++)
            {
                string[] item = awarditem[i].Split(new string[]{"_"},System.StringSplitOptions.RemoveEmptyEntries);
                PackageInfoVO packageInfoVO = new PackageInfoVO();
                packageInfoVO.itemId = int.Parse(item[0]);
                packageInfoVO.num = int.Parse(item[1]);
                if(item.Length>2)
                packageInfoVO.level = int.Parse(item[2]);
                GameObject icon = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon",AwardItemList.transform);
                icon.GetComponent<ItemIconView>().Init(packageInfoVO, (PackageInfoVO itemInfo, object extra) => 
                {
                    DialogSystem.Instance.ShowItemTipsDialog(itemInfo, null, PropsController.PropsButton.NullBtn, null, 0, null);
                }); 
            }
        }

        /// <summary>
        /// 显示团队界面
        /// </summary>
        public void ShowTeams()
        {           
            MainGO.SetActive(false);
            AddMemberGO.SetActive(false);
            AbattoirTeamGO.SetActive(true);
            currentPage = 1;
            CreateTeamList();
            // The label is the localized prefix followed directly by the model's current score.
            ScoreText.text = LanguageSystem.Instance.getText("Adventure", "AbattoirScore") + _model.currentScore;
            AbattoirCreateBtn.onClick.RemoveAllListeners();
            AbattoirCreateBtn.onClick.AddListener(this.CreateTeamClick);
            FastAddTeamBtn.onClick.RemoveAllListeners();
            FastAddTeamBtn.onClick.AddListener(this._model.FastAddTeam);
            PageLeftBtn.onClick.RemoveAllListeners();
            PageLeftBtn.onClick.AddListener(LeftBtnClick);
            PageRightBtn.onClick.RemoveAllListeners();
            PageRightBtn.onClick.AddListener(RightBtnClick);
        }
        /// <summary>
        /// 建立组队列表
        /// </summary>
        private void CreateTeamList()
        {
            // The left arrow is hidden on the first page, since there is no earlier page to go to.
            if (currentPage == 1)
            {
                PageLeftBtn.gameObject.SetActive(false);
            }
            else
                PageLeftBtn.gameObject.SetActive(true);
            // Ceiling of the team count over ten. For example, 25 teams gives 25/10+1 = 3 pages,
            // 20 teams gives 2 pages, and 0 teams gives 0 pages.
            int maxpage = _model.AbattoirTeams.Length % 10 == 0 ? _model.AbattoirTeams.Length / 10 : (_model.AbattoirTeams.Length / 10+1);
            // The right arrow shows only when a later page exists. On the last page, or with no
            // teams at all, it is hidden.
            if (currentPage < maxpage)
            {
                PageRightBtn.gameObject.SetActive(true);
            }
            else
                PageRightBtn.gameObject.SetActive(false);

            // The grid is emptied first; because the rows are destroyed, their ButtonExt handlers
            // go with them and never pile up.
            DisplayUtils.DestoryAllChildren(TeamListGrid.transform);
            // Covers indices (page-1)*10 to page*10-1. For page 3 of 25 teams this is 20 to 29,
            // and the break stops the loop after index 24.
            for (int i = (currentPage - 1) * 10; i < currentPage * 10; i++)
			{
                if (i >= _model.AbattoirTeams.Length)
                    break;
                GameObject item = DisplayUtils.CreateUiToParent("GUI/Adventure/SenceCopy/SenceCopyTeamItem", this.TeamListGrid.transform);
                SenceCopyTeamItem senceCopyTeamItem = item.GetComponent<SenceCopyTeamItem>();
                senceCopyTeamItem.SetData(_model.AbattoirTeams[i]);
                item.AddComponent<ButtonExt>().onClickExt += this.OnSenceTeamItemClick;
			}
            PageText.text = currentPage.ToString(); 
        }
        private void LeftBtnClick()
        {
            currentPage--;
            CreateTeamList();
        }
        private void RightBtnClick()
        {
            currentPage++;
            CreateTeamList();
        }
        /// <summary>
        /// A row with no team data ignores the click. A locked team asks for a password first and
        /// joins with whatever is entered; an open team joins with an empty password.
        /// </summary>
        private void OnSenceTeamItemClick(GameObject go)
        {
            SenceCopyTeamItem SenceCopyTeamItem = go.GetComponent<SenceCopyTeamItem>();
            SenceCopyTeamVO vo = SenceCopyTeamItem.SenceCopyTeamVO;
            if (vo == null)
            {
                return;
            }
            if (vo.isLock == true)
            {
                DialogSystem.Instance.ShowInputDialog("请输入四位密码", "组队密码", 4, (string pswd) =>
                {
                    _model.AddTeam(vo.teamId, pswd);
                });
            }
            else
            {
                _model.AddTeam(vo.teamId,string.Empty);
            }
        }
        /// <summary>
        /// 创建团队界面
        /// </summary>
        private void CreateTeamClick()
        {
            AbattoirCreateTeamDlg dlg = AbattoirCreateTeamDlg.Create();
            dlg.Btn_Create.onClick.AddListener(delegate()
            {
                string powerstr = dlg.Input_Power.text.Trim();
                int power = string.IsNullOrEmpty(powerstr) ? 0 : int.Parse(powerstr);
                string pswdstr = dlg.Input_Pswd.text.Trim();
                if (string.IsNullOrEmpty(pswdstr))
                {
                    pswdstr = string.Empty;
                }
                this._model.CreateTeam(power,pswdstr);
                dlg.close();
            });
            DialogSystem.Instance.Show(dlg);
        }

        /// <summary>
        /// 如果有队伍了，现实队伍界面
        /// </summary>
        public void UpdateMember()
        {
            if (_model.AbattoirVO == null)
            {
                SetAbattoirMain();
                return;
            }
            MainGO.SetActive(false);
            AbattoirTeamGO.SetActive(false);
            AddMemberGO.SetActive(true);
            // Slots are filled in member order. With two members, slots 0 and 1 get their data and
            // slot 2 gets null from the next loop.
            for (int i = 0; i < _model.AbattoirVO.memberList.Length; i++)
            {
                AbattoirMemberVO abattoirMemberVO= _model.AbattoirVO.memberList[i];
                MemberGrid.transform.GetChild(i).GetComponent<AbattoirMemberView>().Init(abattoirMemberVO,_model.GetLeaderId());
            }
            // The remaining slots, up to three, are passed null so that they show the empty-slot
            // state.
            for (int i = _model.AbattoirVO.memberList.Length; i < 3; i++) 
            {
                MemberGrid.transform.GetChild(i).GetComponent<AbattoirMemberView>().Init(null,_model.GetLeaderId());
            }
            
            SetButton();
        }

        /// <summary>
        /// Opens the rank dialog seeded with the current user's own member entry.
        /// </summary>
        private void GetRank()
        {
            DialogSystem.Instance.ShowAbattoirRankDlg(_model.GetCurrentUserInfo());
        }

        /// <summary>
        /// 设置开始按钮的状态
        /// </summary>
        private void SetButton()
        {
            // The leader id is compared as a string with the user's Uid; only the leader sees and
            // can press the start-match button.
            if (_model.GetLeaderId().ToString() == Singleton<UserModel>.Instance.Uid)
            {
                Btn_StartBattle.gameObject.SetActive(true);
                Btn_StartBattle.onClick.RemoveAllListeners();
                Btn_StartBattle.onClick.AddListener(delegate() {
                    _model.StartMatch();
                }); 
            }
            else
                Btn_StartBattle.gameObject.SetActive(false);
            Btn_ExitTeam.onClick.RemoveAllListeners();
            Btn_ExitTeam.onClick.AddListener(_model.ExitTeam);
            Btn_ScoreRank.onClick.RemoveAllListeners();
            Btn_ScoreRank.onClick.AddListener(GetRank);
        }
 
        /// <summary>
        /// The handler is subscribed only while the view is enabled, and it is removed on disable
        /// so that model changes never refresh a hidden view.
        /// </summary>
        void OnEnable()
        {
            _model.ChangedEvent += UpdateMember;
        }
        void OnDisable()
        {
            _model.ChangedEvent -= UpdateMember;
        }




    }
}
