/*
 * Runs the artifact advancement panel for the eternal, mount and remaining artifact kinds. Show
 * records the kind and renders the view. The buttons then advance once, start a repeating
 * auto-advance, or pay diamonds after a confirmation. Unless auto-buy is on, each material advance
 * first checks the owned material count locally, then posts to the server, applies any package
 * change and the new artifact values, and either returns to the attribute panel with a next-stage
 * dialog or refreshes the view. IsAutoAdvance is the switch for the repeat loop, and the return
 * and shortage paths clear it so the delayed retries stop.
 */
using System;
using Galletor.Hunter.Model.Common;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Util;
using UnityEngine;
using Galletor.Hunter.Framework.Dialog;
using UnityEngine.UI;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Config;
using Galletor.Hunter.Controller.NewHand;

namespace Galletor.Hunter.Controller.Attribute
{
    public class ArtifactController : BasicSceneController<View.Attribute.ArtifactView>
    {
        /// <summary>
        /// One shared instance, exposed through Instance, so every caller works with the same view
        /// and the same stored kind.
        /// </summary>
        private static readonly ArtifactController mInstance = new ArtifactController();

        /// <summary>
        /// The kind from the last Show call; the return path passes it back so the attribute panel
        /// reopens on the same tab.
        /// </summary>
        private ArtifactType _type;

        public bool IsAutoAdvance { get; private set; }

        public void Show(ArtifactType type)
        {
            _type = type;
            this.View.Show(_type);
            HUDController.Instance.SetHudState(HUDViewState.Bottom);
        }

        protected override void OnBind(View.Attribute.ArtifactView view)
        {
            base.OnBind(view);

            // 绑定事件
            View.Btn_Return.onClick.AddListener(OnReturnClick);
            View.Btn_Advance.onClick.AddListener(OnAdvanceClick);
            View.Btn_AutoAdvance.onClick.AddListener(OnAutoAdvanceClick);
            View.Btn_StopAutoAdvance.onClick.AddListener(StopAutoAdvance);

            View.Btn_DiamondAdvance.onClick.AddListener(DiamondAdvance);
        }

        private void OnReturnClick()
        {
            // Because a successful advance also goes through here, this line is what ends an
            // auto-advance loop after the artifact reaches its next stage.
            IsAutoAdvance = false;
            AttributeController.Instance.Show(_type);
        }

        private void OnAdvanceClick()
        {
            IsAutoAdvance = false;

            RequestAdvance();
        }

        private void OnAutoAdvanceClick()
        {
            IsAutoAdvance = true;

            RequestAdvance();

            // Besides starting the loop, this reports the "artifact_advance" guide step; when the
            // response arrives the tutorial flag on AttributeController is cleared and the guide
            // pointer is removed.
            WWWForm wf = new WWWForm();
            wf.AddField("type", "artifact_advance");
            HTTP.JsonAct("?act=User.updateGuide", wf, delegate (GameResponse ret)
            {
                AttributeController.Instance.artifact_advance = false;
                NewHandsController.Instance.DestoryPoint();
            }, false, false);
        }

        public void StopAutoAdvance()
        {
            IsAutoAdvance = false;
        }

        private void RequestAdvance()
        {
            // 1 when auto-buy is ticked. The local material check below is then skipped and the
            // value is sent to the server as isPadded.
            int isPadded = View.Toggle_AutoBuy.isOn ? 1 : 0;

            int artifactId;
            // The id is used only locally, for the cost lookup and for the success dialog; any
            // kind other than eternal or mount reads the Likewise id.
            switch (View.Type)
            {
                case ArtifactType.eternal:
                    artifactId = UserModel.Instance.Eternal;
                    break;
                case ArtifactType.mount:
                    artifactId = UserModel.Instance.Mount;
                    break;
                default:
                    artifactId = UserModel.Instance.Likewise;
                    break;
            }

            if (isPadded == 0)
            {
                ArtifactVO artifact = StaticHttpData.Instance.GetArtifact(artifactId);
                // Both item ids count toward one cost. Example: item_num 5, holding 2 of item_id
                // and 1 of item2_id gives 3, so the buy dialog asks for 5 - 3 = 2.
                int currentNum = PackageModel.Instance.GetItemNumById(artifact.item_id, IsJcmj: true) + PackageModel.Instance.GetItemNumById(artifact.item2_id, IsJcmj: true);
                if (currentNum < artifact.item_num)
                {
                    DialogSystem.Instance.ShowAttrBuyItemDialog(artifact.item_id, artifact.item_num - currentNum, null);

                    // The buttons are put back to the idle state because an auto run may have been
                    // in progress when the materials ran out.
                    View.Btn_AutoAdvance.gameObject.SetActive(true);
                    View.Btn_StopAutoAdvance.gameObject.SetActive(false);

                    StopAutoAdvance();

                    return;
                }
            }

            WWWForm wf = new WWWForm();
            wf.AddField("type", View.Type.ToString());
            wf.AddField("isPadded", isPadded);
            HTTP.JsonAct(UrlConfig.AdvanceInBag, wf, delegate (GameResponse ret)
            {
                if (ret.Data.Contains("packageChange"))
                {
                    PackageChangeVO packageChange = ret.Data["packageChange"].GetType<PackageChangeVO>();
                    PackageModel.Instance.ModifyPackage(packageChange);
                }

                UserModel.Instance.SetArtifactValues(ret.Data["advance"]);

                // flag 1 means the artifact reached its next stage. artifactId was read before the
                // request, so artifactId + 1 is the stage just reached.
                int flag = (int)ret.Data["flag"];
                if (flag == 1)
                {
                    OnReturnClick();
                    DialogSystem.Instance.ShowArtifactAdvanceDialog(artifactId + 1);
                }
                else
                {
                    View.UpdateArtifact(true);

                    if (IsAutoAdvance)
                    {
                        // The next attempt runs after 0.3 seconds and repeats the material check,
                        // so running short ends the loop through the early return above.
                        M6Main.Instance.DelayExecute(0.3f, RequestAdvance);
                    }
                }
            }, true, true);
        }

        private void DiamondAdvance()
        {
            int artifactId;
            switch (View.Type)
            {
                case ArtifactType.eternal:
                    artifactId = UserModel.Instance.Eternal;
                    break;
                case ArtifactType.mount:
                    artifactId = UserModel.Instance.Mount;
                    break;
                default:
                    artifactId = UserModel.Instance.Likewise;
                    break;
            }

            // The diamond cost comes from the static artifact row and is inserted into the
            // confirmation text; nothing is sent unless the player confirms.
            var artifact = StaticHttpData.Instance.GetArtifact(artifactId);

            DialogSystem.Instance.ShowAffirmDialog(LanguageSystem.Instance.getReplaceTxt("artifact", "advance tips", artifact.diamond),
                LanguageSystem.Instance.getText("artifact", "diamond advance title"), () =>
                {
                    RequestDiamondAdvance(artifactId);
                });
        }

        private void RequestDiamondAdvance(int artifactId)
        {
            WWWForm wf = new WWWForm();
            wf.AddField("type", View.Type.ToString());

            HTTP.JsonAct(UrlConfig.ARTIFACT_DIAMOND, wf, delegate (GameResponse ret)
            {
                if (ret.Data.Contains("packageChange"))
                {
                    PackageChangeVO packageChange = ret.Data["packageChange"].GetType<PackageChangeVO>();
                    PackageModel.Instance.ModifyPackage(packageChange);
                }

                // This response is not checked for a flag: any reply returns to the attribute
                // panel and shows the next-stage dialog.
                OnReturnClick();
                DialogSystem.Instance.ShowArtifactAdvanceDialog(artifactId + 1);

            }, true, false);
        }

        public static ArtifactController Instance
        {
            get
            {
                return mInstance;
            }
        }
    }
}
