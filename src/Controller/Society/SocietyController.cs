using UnityEngine;
using System;
using System.Collections.Generic;
using Galletor.Hunter.Model.Config;
using Galletor.Hunter.Model.Society;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Controller.Backpack;
using Galletor.Hunter.Framework.Listener;
using Galletor.Hunter.Controller.Hunter;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Model.VO.User;
using Galletor.Hunter.Controller.Shop;
using Galletor.Hunter.Framework.Io.Resource;
using LitJson;
using System.Linq;
using Galletor.Hunter.View.Society;
using Galletor.Hunter.View.Shop;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.SystemPrompt;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.Framework.Config;
using Galletor.Hunter.BaseDataConfig.Cfg;
using Galletor.Hunter.Controller.ChangeSceneController;
using Galletor.Hunter.Controller;
using Galletor.Hunter.Controller.Common;

// ReSharper disable once CheckNamespace

namespace Galletor.Hunter.Controller.Society
{
    public class SocietyController : BasicSceneController<SocietyView>
    {
        private static readonly SocietyController mInstance = new SocietyController();
        private UnityEngine.UI.Button _currentBtn;

        private UnityEngine.UI.Button CurrentBtn
        {
            get { return _currentBtn; }
            set
            {
                if (value == View.Btn_CreateSociety || value == View.Btn_SearchSociety || value == View.Btn_SocietyList)
                {
                    View.transform.FindChild("SocietyBtns/CreateSocietyBtns").gameObject.SetActive(true);
                    View.transform.FindChild("SocietyBtns/HasSocietyBtns").gameObject.SetActive(false);
                }
                else
                {
                    View.transform.FindChild("SocietyBtns/CreateSocietyBtns").gameObject.SetActive(false);
                    View.transform.FindChild("SocietyBtns/HasSocietyBtns").gameObject.SetActive(true);
                }
                _currentBtn = value;

            }
        }

        private int SocietyId;

        public bool sociaty_guide;

        public SocietyController()
        {
            ShowIconTipsController.Instance.RegisterValidate(ShowIconTipsController.ButtonName.Society_Sign.ToString(),
                ValidateShowSociety);
        }
        public void Init()
        {
            SocietyId = Singleton<UserModel>.Instance.SocietyId;
            HUDController.Instance.SetHudState(HUDViewState.PlayerBar | HUDViewState.TopBtns | HUDViewState.Bottom);

            View.Show();
            if (SocietyId == 0)
            {
                SetCreateSocietyPanel();
            }
            else
            {
                GetSocietyInfo();
            }
        }

        protected override void OnBind(SocietyView view)
        {
            base.OnBind(view);
            View.Create_CreateSocietyBtn.onClick.AddListener(CreateSocietyBtn);
            View.Btn_Search.onClick.AddListener(SearchSociety);
            view.Btn_CreateSociety.onClick.AddListener(SetCreateSocietyPanel);
            view.Btn_SocietyList.onClick.AddListener(ShowSocietyList);
            view.Btn_SearchSociety.onClick.AddListener(InitSearchSociety);
            view.Btn_Left.onClick.AddListener(LeftBtnClick);
            view.Btn_Right.onClick.AddListener(RightBtnClick);
            view.Btn_Info.onClick.AddListener(GetSocietyInfo);
            view.Btn_Manage.onClick.AddListener(PostBtnClick);
            view.Btn_Welfare.onClick.AddListener(SocietyWealfare);
            view.Btn_Dup.onClick.AddListener(SocietySence);
            view.Btn_Manor.onClick.AddListener(SocietyManor);
        }

        private SocietyVO SocietyInfo;
        private List<UserVO> SocietyUsers;
        public void RefreshSocietyInfo()
        {
            HTTP.json(Framework.Config.Config.HTTPROOT + "?act=Sociaty.getSociaty", null, (ret) =>
            {
                SocietyInfo = ret.data["sociatyInfo"].GetType<SocietyVO>();
                SocietyUsers = ret.data["memberInfos"].GetType<UserVO[]>().ToList();
                View.SocietyInfoPanel.InitPostView(SocietyInfo);
            });
        }
        public void RefreshSocietySence(JsonData data)
        {
            View.Show();
            View.SocietySencePanel.InitWithJson(SocietyInfo, data);
        }
        #region 无公会操作

        void SetCreateSocietyPanel()
        {
            if (CurrentBtn != null && CurrentBtn == View.Btn_CreateSociety) return;
            SetPanelAllOffExpact(View.CreateSocietyPanel);
            if (CurrentBtn != null)
                CurrentBtn.transform.FindChild("Choose").gameObject.SetActive(false);
            CurrentBtn = View.Btn_CreateSociety;
            CurrentBtn.transform.FindChild("Choose").gameObject.SetActive(true);

            //条件1
            SetSocietyCondition(0, "30", Singleton<UserModel>.Instance.Level >= 30);
            SetSocietyCondition(1, "1",Singleton<UserModel>.Instance.Viplv>=1);
            SetSocietyCondition(2, "3,000,000", Singleton<UserModel>.Instance.Gold >= 3000000);
            SetSocietyCondition(3, "500", Singleton<UserModel>.Instance.Diamond >= 500);
        }

        void SetSocietyCondition(int num, string condition, bool isComplete)
        {
            var color = new[] { "#E41401", "#57F10B" };
            var textColor = isComplete ? color[1] : color[0];
            View.CreateInfoText.transform.GetChild(num).GetComponent<UnityEngine.UI.Text>().text = Singleton<LanguageSystem>.Instance.getReplaceTxt("society",
                "create society" + num, textColor, condition);
            if (isComplete)
            {
                View.CreateInfoText.transform.GetChild(num).FindChild("Image").gameObject.SetActive(true);
            }
            else
            {
                View.CreateInfoText.transform.GetChild(num).FindChild("Image").gameObject.SetActive(false);
            }
        }

        void CreateSocietyBtn()
        {
            var name = View.Create_Input.text;
            if (name == string.Empty)
            {
                DialogSystem.Instance.ShowConfirmDialog("请输入公会名称");

                return;
            }
            if (name.Length > 7)
            {
                DialogSystem.Instance.ShowConfirmDialog("公会名称大于七个字");
                return;
            }
            if (Singleton<UserModel>.Instance.Level < 30 || Singleton<UserModel>.Instance.Viplv < 1 ||
                Singleton<UserModel>.Instance.Gold < 3000000 || Singleton<UserModel>.Instance.Diamond < 500)
            {
                DialogSystem.Instance.ShowConfirmDialog("条件不满足无法创建");
                return;
            }
            var form = new WWWForm();
            form.AddField("name", name);
            HTTP.json(Framework.Config.Config.HTTPROOT + "?act=Sociaty.create", form, (ret) =>
            {
                if (ret.IsError) return;
                Singleton<UserModel>.Instance.SetUserVO(ret.data["user"].GetType<UserVO>());
                DialogSystem.Instance.ShowConfirmDialog("创建成功",() => { GetSocietyInfo(); });
            }, true, true);
        }
        #endregion
        #region 公会列表
        int currentPage = 1;
        List<SocietyVO> SocietyList;
        //获取公会列表
        void ShowSocietyList()
        {
            if (CurrentBtn != null && CurrentBtn == View.Btn_SocietyList) return;
            SetPanelAllOffExpact(View.SocietyListPanel);
            if (CurrentBtn != null)
                CurrentBtn.transform.FindChild("Choose").gameObject.SetActive(false);
            CurrentBtn = View.Btn_SocietyList;
            CurrentBtn.transform.FindChild("Choose").gameObject.SetActive(true);
            currentPage = 1;

            HTTP.JsonAct("?act=Sociaty.main", null, (ret) =>
            {
                SocietyList = ret.Data["list"].GetType<SocietyVO[]>().ToList();
                CreateSocietyList();
            });
        }
        void CreateSocietyList()
        {
            if (currentPage == 1)
            {
                View.Btn_Left.gameObject.SetActive(false);
            }
            else
            {
                View.Btn_Left.gameObject.SetActive(true);
            }
            var maxPage = SocietyList.Count % 10 == 0 ? SocietyList.Count / 10 : SocietyList.Count / 10 + 1;
            if (currentPage >= maxPage)
            {
                View.Btn_Right.gameObject.SetActive(false);
            }
            else
            {
                View.Btn_Right.gameObject.SetActive(true);
            }
            RemoveAllChild(View.List_SocietyList);
#if UNITY_EDITOR
            Debug.Log("max page ::" + maxPage + "SocietyList count :" + SocietyList.Count);
#endif
            View.SocietyListPage.text = string.Format("{0}/{1}", maxPage == 0 ? "0" : currentPage.ToString(), maxPage);

            for (var i = (currentPage - 1) * 10; i < ((currentPage - 1) * 10 + 10); i++)
            {
                if (i >= SocietyList.Count)
                {
                    break;
                }
                var go = CreateUi("GUI/Society/SocietyDetail", View.List_SocietyList);
                go.GetComponent<SocietyListDetail>().InitSociety(SocietyList[i]);
            }
        }

        void LeftBtnClick()
        {
            currentPage -= 1;
            CreateSocietyList();
        }
        void RightBtnClick()
        {
            currentPage += 1;
            CreateSocietyList();
        }
        #endregion
        #region	查找公会
        void InitSearchSociety()
        {
            if (CurrentBtn != null && CurrentBtn == View.Btn_SearchSociety) return;
            SetPanelAllOffExpact(View.SearchSocietyPanel);
            if (CurrentBtn != null)
                CurrentBtn.transform.FindChild("Choose").gameObject.SetActive(false);
            CurrentBtn = View.Btn_SearchSociety;
            CurrentBtn.transform.FindChild("Choose").gameObject.SetActive(true);

        }
        void SearchSociety()
        {
            var name = View.SearchInput.text;
            if (string.IsNullOrEmpty(name))
            {
                return;
            }
            WWWForm post = new WWWForm();
            post.AddField("name", name);
            HTTP.JsonAct("?act=Sociaty.search", post, (ret) =>
            {
                var list = ret.Data["list"].GetType<SocietyVO[]>().ToList();
                RemoveAllChild(View.SearchGridList);
                if(list.Count<1){
                    DialogSystem.Instance.ShowConfirmDialog("未找到任何公会");
                }
                for (int i = 0; i < list.Count; i++)
                {
                    var go = CreateUi("GUI/Society/SocietyDetail", View.SearchGridList);
                    go.GetComponent<SocietyListDetail>().InitSociety(list[i]);
                }
            });
        }
        #endregion
        #region 我的公会
        void SetPanelAllOffExpact(GameObject expactGO)
        {
            for (int i = 0; i < View.transform.childCount; i++)
            {
                var child = View.transform.GetChild(i).gameObject;
                if (child.name == "background" || child.name == "SocietyBtns")
                {
                    child.SetActive(true);
                }
                else if (expactGO.name == child.name)
                {
                    child.SetActive(true);
                }
                else
                {
                    child.SetActive(false);
                }
            }
        }

        public void GetSocietyInfo()
        {
            if (CurrentBtn != null && CurrentBtn == View.Btn_Info) return;
            SetPanelAllOffExpact(View.SocietyMemberPanel.gameObject);
            if (CurrentBtn != null)
                CurrentBtn.transform.FindChild("Choose").gameObject.SetActive(false);
            CurrentBtn = View.Btn_Info;
            CurrentBtn.transform.FindChild("Choose").gameObject.SetActive(true);

            HTTP.json(Framework.Config.Config.HTTPROOT + "?act=Sociaty.getSociaty", null, (ret) =>
            {
                SocietyInfo = ret.data["sociatyInfo"].GetType<SocietyVO>();
                SocietyUsers = ret.data["memberInfos"].GetType<UserVO[]>().ToList();
                View.SocietyMemberPanel.InitSocietyMember(SocietyInfo, SocietyUsers);
            });
        }
        public int GetSocietyLv()
        {
            return SocietyInfo.level;
        }
        public int GetAllBattleNum()
        {
            int all = 0;
            for (var i = 0; i < SocietyUsers.Count; i++)
            {
                all += SocietyUsers[i].MilitaryPower;
            }
            return all;
        }
        public string GetLeaderName()
        {
            string name = string.Empty;
            foreach (UserVO vo in SocietyUsers)
            {
                if (vo.uid == SocietyInfo.leader.ToString())
                {
                    name = vo.name;
                }
            }
            return name;
        }


        #region 公会V管理
        void PostBtnClick()
        {
            if (CurrentBtn != null && CurrentBtn == View.Btn_Manage) return;
            SetPanelAllOffExpact(View.SocietyInfoPanel.gameObject);
            if (CurrentBtn != null)
                CurrentBtn.transform.FindChild("Choose").gameObject.SetActive(false);
            CurrentBtn = View.Btn_Manage;
            CurrentBtn.transform.FindChild("Choose").gameObject.SetActive(true);
            View.SocietyInfoPanel.InitPostView(SocietyInfo);
        }
        #region 公告管理(会长）
        //设置公会申请开关
        public void SetApplyOpen(int apply)
        {
            SocietyInfo.needApply = apply;
            View.SocietyInfoPanel.SetApplyOpen(apply);
        }
        #endregion
        #endregion
        #region 公会福利
        void SocietyWealfare()
        {
            if (CurrentBtn != null && CurrentBtn == View.Btn_Welfare) return;
            SetPanelAllOffExpact(this.View.WelfarePanel.gameObject);
            if (CurrentBtn != null)
                CurrentBtn.transform.FindChild("Choose").gameObject.SetActive(false);
            CurrentBtn = View.Btn_Welfare;
            CurrentBtn.transform.FindChild("Choose").gameObject.SetActive(true);

            HTTP.JsonAct("?act=ExcShop.main", null, (ret) =>
            {
                List<JsonData> goodsList = ret.data["goodsList"].asList();
                CreateExcItem(View.WelfareGrid.transform, goodsList);//增加兑换内容
                SetWelfareContri();
            });
        }
        public void SetWelfareContri()
        {
            View.Wel_ContributeText.text = Singleton<UserModel>.Instance.contribution + "";
        }
        void CreateExcItem(Transform parent, List<JsonData> goodsList)
        {
            DisplayUtils.DestoryAllChildren(parent);
            for (var i = 0; i < goodsList.Count; i++)
            {
                ExcShopVO itemVO = Singleton<StaticHttpData>.Instance.GetExcShopBySid((int)goodsList[i]["id"]);
                if (itemVO.type != 4) continue;
                var remainNum = (int)goodsList[i]["remainNum"];

                var item = DisplayUtils.CreateUiToParent("GUI/Shop/SpecialItem", parent);
                item.GetComponent<ShopItemDetail>().SetExcItemInfo(itemVO, ShopController.ShopType.Contribute, remainNum);
            }
        }
        #endregion
        #region 公会副本

        void SocietySence()
        {
            if (CurrentBtn != null && CurrentBtn == View.Btn_Dup) return;
            SetPanelAllOffExpact(View.SocietySencePanel.gameObject);
            if (CurrentBtn != null)
                CurrentBtn.transform.FindChild("Choose").gameObject.SetActive(false);
            CurrentBtn = View.Btn_Dup;
            CurrentBtn.transform.FindChild("Choose").gameObject.SetActive(true);
            View.SocietySencePanel.InitSence(SocietyInfo);
        }

        #endregion
        #region 公会领地
        void SocietyManor()
        {
            if (CurrentBtn != null && CurrentBtn == View.Btn_Manor) return;
            SetPanelAllOffExpact(this.View.SocietyManorPanel.gameObject);
            if (CurrentBtn != null)
                CurrentBtn.transform.FindChild("Choose").gameObject.SetActive(false);
            CurrentBtn = View.Btn_Manor;
            CurrentBtn.transform.FindChild("Choose").gameObject.SetActive(true);
            View.SocietyManorPanel.Init();
        #endregion
        }
        #endregion
        #region show apply society

        public void ApplySocietyInChat(int societyId, string societyName)
        {
            if (societyId == 0)
            {
                return;
            }
            if (Singleton<UserModel>.Instance.Level < 30)
            {
                DialogSystem.Instance.ShowConfirmDialog("该功能未开启");
                return;
            }
            DialogSystem.Instance.ShowAffirmDialog("您确定要申请加入公会<color=fuchsia>[" + societyName + "]</color>吗?", "申请公会", () =>
            {
                var form = new WWWForm();
                form.AddField("sociatyId", societyId);
                HTTP.JsonAct("?act=Sociaty.apply", form, (ret) =>
                {
                    DialogSystem.Instance.ShowConfirmDialog("申请成功");
                });
            });

        }
        #endregion

        /// <summary>
        /// 判断 是否有公会签到
        /// </summary>
        /// <returns>If has , show red point </returns>
        public bool ValidateShowSociety(JsonData jd)
        {
            return Singleton<UserModel>.Instance.HasUserInfo && !Singleton<UserModel>.Instance.canSign;
        }
        public void InitSociety() { }

        public GameObject CreateUi(string prefabPath, GameObject parent)
        {
            UnityEngine.Object asset = UnityEngine.Resources.Load(prefabPath);
            GameObject go = UnityEngine.Object.Instantiate(asset) as GameObject;
            if (parent != null)
            {
                go.transform.SetParent(parent.transform);
            }
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            go.transform.localEulerAngles = Vector3.zero;
            go.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
            return go;
        }

        public void RemoveAllChild(GameObject parentGameObject)
        {
            while (parentGameObject.transform.childCount > 0)
            {
                Transform child = parentGameObject.transform.GetChild(0);
                child.SetParent(null);
                UnityEngine.Object.Destroy(child.gameObject);
            }
        }

        public static SocietyController Instance { get { return mInstance; } }
    }
}
