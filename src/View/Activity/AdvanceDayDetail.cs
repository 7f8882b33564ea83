/*
 * Renders one row of the artifact advancement reward list and lets the player claim it. Init looks
 * up the reward record by sid in StaticHttpData, then draws the artifact name and level, the
 * reward item with a quality-coloured frame, and the claim button. A status of 1 makes the button
 * clickable and wires RewardItem, which posts the sid to the ArtifactReward.getAward action. After
 * the reward dialog closes, RewardItem redraws the button as claimed. Awake sets the fixed
 * localized texts and the level image texture.
 */
using UnityEngine;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Package;

namespace Galletor.Hunter.View.Activity
{
    public class AdvanceDayDetail : MonoBehaviour
    {
        public Image ItemBG;
        public Image ItemIcon;
        public Text ItemNum;
        public Button AwardBtn;
        public Image NameImg;
        public UVImage LevelImg;

        /// <summary>
        /// Init sets this field and every other method except Awake reads it, so those methods must
        /// not run before Init.
        /// </summary>
        private ArtifactRewardVO _rewardInfo;

        public void Init(int sid,int status)
        {
            _rewardInfo = Singleton<StaticHttpData>.Instance.GetArtifactRewardBySid(sid);
            SetArtifactName();
            SetItemIcon();
            SetButton(status);
        }

        private void SetItemIcon()
        {
            // item_id is expected as "itemId_count", so "1001_5" gives item 1001 shown as ×5. A
            // value without an underscore hides the whole item frame instead, and non-numeric
            // parts make int.Parse throw.
            string[] itemInfo = _rewardInfo.item_id.Split('_');
            if (itemInfo.Length < 2)
            {
                ItemBG.gameObject.SetActive(false);
                return;
            }
            ItemVO item = Singleton<StaticHttpData>.Instance.GetItem(int.Parse(itemInfo[0]));
            int num = int.Parse(itemInfo[1]);

            // An icon value of "0" falls back to the generic icon/item_1 sprite.
            if (item.icon == "0")
            {
                ItemIcon.overrideSprite = Resources.Load<Sprite>("icon/item_1");
            }
            else
            {
                ItemIcon.overrideSprite = Resources.Load<Sprite>("icon/" + item.icon);
            }
            ItemIcon.SetNativeSize();

            ItemNum.text = string.Format("×{0}", num);
            UIUVEffectItem uiUVEff = ItemBG.GetComponent<UIUVEffectItem>();
            // The frame is reset to icon/0 and any UV effect is destroyed before the switch. A
            // quality that matches no case therefore keeps the plain frame with no effect left
            // over from before.
            ItemBG.overrideSprite = Resources.Load("icon/0", typeof(Sprite)) as Sprite;

            if (uiUVEff != null) uiUVEff.DestoryEffect();
            switch (item.quality)
            {
                case (int)QualityType.GREEN:
                    ItemBG.overrideSprite = Resources.Load<Sprite>("icon/Green");

                    break;
                case (int)QualityType.BLUE:
                    ItemBG.overrideSprite = Resources.Load<Sprite>("icon/Blue");

                    break;
                case (int)QualityType.PURPLE:
                    ItemBG.overrideSprite = Resources.Load<Sprite>("icon/Purple");
                    // Only purple and gold get the UV overlay; each uses its own texture, and the
                    // remaining arguments are the same for both.
                    if (uiUVEff != null)
                        uiUVEff.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14);
                    break;
                case (int)QualityType.GOLD:
                    ItemBG.overrideSprite = Resources.Load<Sprite>("icon/Yellow");
                    if (uiUVEff != null)
                        uiUVEff.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14);
                    break;
            }
        }

        private void SetArtifactName()
        {
            // The name sprite path is built from the artifact id, so artifact 3 gives
            // "Artifact/name_3" passed through ResourceManager.GetPath.
            string namePath = ResourceManager.GetPath(false, true, "Artifact/name_" + _rewardInfo.artifact_id);

            LevelImg.SetCur(_rewardInfo.level);
            NameImg.sprite = Resources.Load<Sprite>(namePath);
        }

        private void SetButton(int status)
        {
            // Status 0 shows the NotAward-2 image and status 2 the HasAward-2 image, both with the
            // button disabled. Any other value except 1 disables the button and keeps the current
            // image.
            if (status != 1)
            {
                AwardBtn.interactable = false;
                if (status == 0)
                {
                    string notAwardImgPath = ResourceManager.GetPath(false, true, "Activity/NotAward-2");
                    AwardBtn.transform.FindChild("Image").GetComponent<Image>().overrideSprite = Resources.Load<Sprite>(notAwardImgPath);
                    AwardBtn.transform.FindChild("Image").GetComponent<Image>().SetNativeSize();
                }
                else if (status == 2)
                {
                    string hasAwardImgPath = ResourceManager.GetPath(false, true, "Activity/HasAward-2");
                    AwardBtn.transform.FindChild("Image").GetComponent<Image>().overrideSprite = Resources.Load<Sprite>(hasAwardImgPath);
                    AwardBtn.transform.FindChild("Image").GetComponent<Image>().SetNativeSize();
                }
            }
            else
            {
                AwardBtn.interactable = true;
                string getAwardImgPath = ResourceManager.GetPath(false, true, "Activity/GetAward-2");
                AwardBtn.transform.FindChild("Image").GetComponent<Image>().overrideSprite = Resources.Load<Sprite>(getAwardImgPath);
                AwardBtn.transform.FindChild("Image").GetComponent<Image>().SetNativeSize();
                // The listener is added only in this branch. The later SetButton(2) disables the
                // button without removing the listener.
                AwardBtn.onClick.AddListener(RewardItem);
            }
        }

        private void RewardItem()
        {
            WWWForm form = new WWWForm();
            form.AddField("sid", _rewardInfo.sid);

            HTTP.JsonAct("?act=ArtifactReward.getAward", form, ret =>
            {
                // Without an award entry nothing changes and the button stays claimable. The
                // switch to status 2 happens only in the dialog's close callback.
                if (ret.data["award"] != null)
                {
                    DialogSystem.Instance.ShowGetItemDialog(ret.data["award"], Singleton<LanguageSystem>.Instance.getText("activity", "artifact reward name"), Singleton<LanguageSystem>.Instance.getText("common", "get item"), () =>
                    {
                        SetButton(2);
                    });
                }
            }, true);
        }

        void Awake()
        {
            ItemBG.transform.FindChild("Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("activity", "limit time");
            transform.FindChild("AdvanceText").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("activity", "advance to");
            string levelImgPath = ResourceManager.GetPath(false, true, "Attribute/advanceLevel");
            // LevelImg's RawImage gets the advanceLevel texture here, and Init later selects the
            // frame with LevelImg.SetCur.
            this.LevelImg.GetComponent<RawImage>().texture = Resources.Load<Texture>(levelImgPath);

        }
    }
}
