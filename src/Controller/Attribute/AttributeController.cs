/*
 * Runs the attribute panel, which shows either the signed-in player's info or another player's,
 * and links to the artifact and god-head sub-panels. Show and ShowUser fetch the user info from
 * the server and render it on the last chosen artifact tab, switching game status and HUD when the
 * uid is not the player's own. The constructor registers badge validators with
 * ShowIconTipsController, and Init re-runs them whenever the package changes. The artifact
 * validators compare owned material counts with static cost tables and return false while another
 * player is being viewed. The god-head methods wrap the Godhood endpoints and pass results to
 * GodHeadController and the view.
 */
using System;
using UnityEngine;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Common;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Util;
using Galletor.Hunter.Controller.Common;
using Galletor.Hunter.Controller.Equipment;
using Galletor.Hunter.Config;
using Galletor.Hunter.Model.Equipment;
using LitJson;
using Galletor.Hunter.Model.Attribute;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Platform;
using Galletor.Hunter.Platform.VO;
using Galletor.Hunter.Controller.SystemPromption;
using Galletor.Hunter.Controller.NewHand;

namespace Galletor.Hunter.Controller.Attribute
{
    public class AttributeController : BasicSceneController<View.Attribute.AttributeView>
    {
        private static readonly AttributeController mInstance = new AttributeController();

        /// <summary>
        /// The callback given to ShowUser. It is stored only when the info response arrives, then
        /// run and cleared by the close button.
        /// </summary>
        private System.Action _closeAction;

        /// <summary>
        /// The tab the view opens on. Show() without an argument keeps whatever kind was set last.
        /// </summary>
        private ArtifactType _type;

        /// <summary>
        /// Tutorial flag for the artifact advance step; ArtifactController clears it once the
        /// auto-advance guide step has been reported.
        /// </summary>
        public bool artifact_advance;

        /// <summary>
        /// Written as a side effect of ValidateShowHudAttri; true when some equipment slot has a
        /// recommended item other than the one equipped.
        /// </summary>
        public bool showBestAttriBtn;

        public void Show(ArtifactType type)
        {
            _type = type;
            Show();
        }

        /// <summary>
        /// 显示属性
        /// </summary>
        public override void Show()
        {
            // Always the signed-in user's own uid; ShowUser is the way to open someone else's
            // info.
            RequestUserInfo(UserModel.Instance.Uid);
        }

        public void ShowUser(String uid, System.Action callback = null)
        {
            RequestUserInfo(uid, callback);
        }

        protected override void OnBind(View.Attribute.AttributeView view)
        {
            base.OnBind(view);

            View.Btn_Advance.onClick.AddListener(ShowArtifactAdvance);
            // Close restores the previous game status, then runs the caller's callback once, clears
            // it and closes the panel. Without a callback it closes the panel back to the main screen.
            View.Btn_Close.onClick.AddListener(() => 
            {

                MpassportController.Instance().RestoreLastGameStatus();

                if (_closeAction != null)
                {
                    _closeAction();
                    _closeAction = null;
                    Close();
                }
                else
                {
                    Close();
                    HUDController.Instance.SetHudState(HUDViewState.PlayerBar | HUDViewState.TopBtns | HUDViewState.Bottom);
                }
            });
        }

        public AttributeController()
        {
            // The validators are registered in the constructor, so they exist as soon as Instance
            // is first touched, before Init ties them to package changes.
            Controller.Common.ShowIconTipsController.Instance.RegisterValidate(ShowIconTipsController.ButtonName.HUD_AttributeBtn.ToString(), ValidateShowHudAttri);
            
            ShowIconTipsController.Instance.RegisterValidate(ShowIconTipsController.ButtonName.Attri_Mount.ToString(), ValidateShowMount);
            ShowIconTipsController.Instance.RegisterValidate(ShowIconTipsController.ButtonName.Attri_Likewise.ToString(), ValidateShowLikewise);
            ShowIconTipsController.Instance.RegisterValidate(ShowIconTipsController.ButtonName.Attri_Eternal.ToString(), ValidateShowEternal);
            ShowIconTipsController.Instance.RegisterValidate(ShowIconTipsController.ButtonName.Attri_GodHead.ToString(), ValidateShowGodHead);

        }

        private void ShowArtifactAdvance()
        {
            ArtifactController.Instance.Show(View.CurType);
        }

        public void ShowGodHeadAdvance(GodHeadVO info)
        {
            GodHeadController.Instance.Init(info);
        }

        /// <summary>
        /// 请求玩家信息
        /// </summary>
        /// <param name="callback"></param>
        private void RequestUserInfo(string uid, System.Action callback = null)
        {
            WWWForm wf = new WWWForm();
            wf.AddField("uid", uid);

            HTTP.JsonAct(Config.UrlConfig.SHOW_USER_INFO, wf, delegate (GameResponse ret)
            {
                _closeAction = callback;

                // Viewing another uid switches the game status. ValidateShow reads that status to
                // hide the artifact badges, and the close button restores the previous status.
                if (uid != UserModel.Instance.Uid)
                {
                    MpassportController.Instance().SetGameStatus(GameStatusMode.ShowOtherUser);
                }

                var info = ret.data.GetType<AttrUserInfoVO>();

                View.Show(_type, info);

                // Decided from the game status rather than the uid, so the HUD stays hidden for as
                // long as the other-user status is active.
                if (MpassportController.Instance().CurGameStatusMode == GameStatusMode.ShowOtherUser)
                {
                    HUDController.Instance.SetHudState(HUDViewState.None);
                }
                else
                {
                    HUDController.Instance.SetHudState(HUDViewState.PlayerBar | HUDViewState.Bottom);
                }
            }, true, false);
        }

        public void RequestGodHeadInfo(Action<JsonData> callback)
        {
            // The call sends no form, and the raw response data is passed to the caller without
            // parsing.
            HTTP.JsonAct("?act=Godhood.main",null, delegate (GameResponse ret)
               {
                   callback(ret.data);
               },true,false);
        }

        public void UnlockGodHead(Action<JsonData> callback)
        {
            HTTP.JsonAct("?act=Godhood.deblocking", null, delegate (GameResponse ret)
            {
                // The caller gets the data before the package change is applied, so any package
                // counts it reads at that moment are still the old ones.
                callback(ret.data);

                var packageChange = ret.data["packageChange"].GetType<PackageChangeVO>();
                PackageModel.Instance.ModifyPackage(packageChange);

            }, true, false);
        }

        public void EquipGodHead(PackageInfoVO item,int skillPos)
        {
            WWWForm wf = new WWWForm();
            wf.AddField("userItemId", item.userItemId);
            // skillPos 0 stands for a non-skill slot and the field is left out; SetGodHeadEquip
            // then places the item by its sub type.
            if (skillPos != 0)
            {
                wf.AddField("skillPos", skillPos);
            }

            HTTP.JsonAct("?act=Godhood.fitup", wf, delegate (GameResponse ret)
            {

                var packageChange = ret.data["packageChange"].GetType<PackageChangeVO>();
                PackageModel.Instance.ModifyPackage(packageChange);

                GodHeadController.Instance.SetGodHeadEquip(item, skillPos);
                View.UpdateGodHead();

            }, true, false);
        }

        public void Init()
        {
            // Each call adds another handler, so Init is meant to run once; a second call would
            // run all five checks twice per package change.
            PackageModel.Instance.PackageDataChanged += delegate ()
            {
                // The validators ignore their JsonData argument, so null is passed.
                Controller.Common.ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.HUD_AttributeBtn.ToString(), ValidateShowHudAttri(null));

                ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.Attri_Eternal.ToString(), ValidateShowEternal(null));

                ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.Attri_Likewise.ToString(), ValidateShowLikewise(null));

                ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.Attri_Mount.ToString(), ValidateShowMount(null));

                ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.Attri_GodHead.ToString(), ValidateShowGodHead(null));
            };
        }

        public bool ValidateShowHudAttri(LitJson.JsonData jd)
        {
            showBestAttriBtn = false;
            // Checks parts 0 to 9 and stops at the first slot that is empty but has a
            // recommendation, or whose recommended ItemId differs from the equipped one.
            for (int i = 0; i < 10; i++)
            {
                EquipmentPart part = (EquipmentPart)i;

                EquipmentVO Equip = EquipmentModel.Instance.EquipmentByPart(part);
                EquipmentVO BestEquip = EquipmentModel.Instance.CommendEquipmentsByPart(part);
                if (Equip == null && BestEquip != null || (BestEquip != null && BestEquip.ItemId != Equip.ItemId))
                {
                    showBestAttriBtn = true;
                    break;
                }
            }
            // The god-head check is not part of this result, so the HUD badge only reflects the
            // three artifacts and equipment.
            return ValidateShowMount(jd) || ValidateShowLikewise(jd) || ValidateShowEternal(jd) || showBestAttriBtn;
        }

        public bool ValidateShowMount(LitJson.JsonData jd)
        {
            return ValidateShow(UserModel.Instance.Mount, ModuleEnum.Mount);
        }

        public bool ValidateShowLikewise(LitJson.JsonData jd)
        {
            return ValidateShow(UserModel.Instance.Likewise, ModuleEnum.Likewise);
        }

        public bool ValidateShowEternal(LitJson.JsonData jd)
        {
            // Eternal is gated by the unlock level of the Understand module.
            return ValidateShow(UserModel.Instance.Eternal, ModuleEnum.Understand);
        }

        public bool ValidateShow(int artifactId, ModuleEnum module)
        {
            if (MpassportController.Instance().CurGameStatusMode == GameStatusMode.ShowOtherUser)
            {
                return false;
            }
            else
            {
                // Returns false when no artifact id is set (0) or when the player's level is below
                // the module's unlock_lv.
                if (artifactId != 0 && UserModel.Instance.Level >= StaticHttpData.Instance.GetUnlockSystem(module).unlock_lv)
                {
                    var artifact = StaticHttpData.Instance.GetArtifact(artifactId);

                    // An artifact row with item_id 0 never shows a badge.
                    if (artifact.item_id != 0)
                    {
                        // Same combined count as in ArtifactController. Example: item_num 10 with
                        // 6 and 4 owned gives 10, so the badge shows.
                        int currentNum = PackageModel.Instance.GetItemNumById(artifact.item_id, IsJcmj: true) + PackageModel.Instance.GetItemNumById(artifact.item2_id, IsJcmj: true);
                        if (currentNum >= artifact.item_num)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        public bool ValidateShowGodHead(LitJson.JsonData jd)
        {
            var godHead = GodHeadController.Instance.GodHead;
            // A missing god head, or one below level 1, shows no badge.
            if (godHead == null || godHead.godHood.lv < 1)
            {
                return false;
            }
            // Star rows are keyed as (lv - 1) * 10 + star, so level 2 star 3 reads row 13; each
            // level spans ten rows.
            var godHeadStar = StaticHttpData.Instance.GetGodHeadStarById((godHead.godHood.lv - 1) * 10 + godHead.godHood.star);
            var item = StaticHttpData.Instance.GetItem(ItemIdEnum.GodHeadLvUP);
            // Only the GodHeadLvUP item counts toward the star cost.
            int currentNum = PackageModel.Instance.GetItemNumById(item.itemId, IsJcmj: true);
            if (currentNum >= godHeadStar.num)
            {
                return true;
            }
            return false;
        }

        public static AttributeController Instance
        {
            get
            {
                return mInstance;
            }
        }
    }
}
