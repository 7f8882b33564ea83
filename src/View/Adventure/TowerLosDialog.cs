/*
 * Shows a defeat dialog either for a tower stage or for an endless-mode opponent, chosen by which
 * Create overload is called. Each overload builds the prefab through MonoView.Create and fills the
 * name, portrait, recommended value and result lines from the config and the NPC it references.
 * Awake sets the localized title, tip text and button label sprites, and OnStart wires five
 * buttons that open an attribute page or the shop and then close the dialog.
 */
using System;
using Galletor.Hunter.Controller.Attribute;
using Galletor.Hunter.Controller.Shop;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Model.Adventure;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Manager;
using UnityEngine;
using UnityEngine.UI;

namespace Galletor.Hunter.View.Adventure
{
    [RequirePrefab("GUI/Adventure/TowerLosDialog")]
    public class TowerLosDialog:DialogBase
    {

        public Text Txt_Title;
        public Text Txt_Name;
        public Text Txt_Commend;
        public Text Txt_Damage;
        public Image Img_Monster;
        public Button Btn_Mount;
        public Button Btn_Eternal;
        public Button Btn_Artifact;
        public Button Btn_Attribute;
        public Button Btn_Shop;

        /// <summary>
        /// Each button opens its target screen before calling close, so the dialog is dismissed
        /// only after navigation has been requested.
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();
            Btn_Mount.onClick.AddListener(() =>
            {
                AttributeController.Instance.Show(ArtifactType.mount);
                close();
            });
            Btn_Eternal.onClick.AddListener(() =>
            {
                AttributeController.Instance.Show(ArtifactType.eternal);
                close();
            });
            Btn_Artifact.onClick.AddListener(() =>
            {
                AttributeController.Instance.Show(ArtifactType.likewise);
                close();
            });
            Btn_Attribute.onClick.AddListener(() =>
            {
                AttributeController.Instance.Show(ArtifactType.Attribute);
                close();
            });
            Btn_Shop.onClick.AddListener(() =>
            {
                ShopController.Instance.InitShop(ShopController.ShopType.Shop, ShopController.SubNormalShopType.Normal);
                close();
            });
        }

        /// <summary>
        /// Tower variant: compares the recommended per-second damage from the config with the
        /// damage reached in this fight.
        /// </summary>
        public static TowerLosDialog Create(TowerConfig config, TowerFightVO tfv)
        {
            var req = MonoView.Create<TowerLosDialog>();
            TowerLosDialog dialog = req.View;
            dialog.SetData(config, tfv);
            return dialog;
        }

        public void SetData(TowerConfig config, TowerFightVO tfv)
        {
            NpcVO npcVO = Singleton<StaticHttpData>.Instance.GetNpc(config.npc_id);
            // The name line combines the stage id with the NPC name looked up by config.npc_id; a
            // missing NPC entry would make npcVO null here.
            Txt_Name.text = string.Format("第{0}关：{1}", config.id, npcVO.name);
            Img_Monster.sprite = Resources.Load<Sprite>("icon/head/126X126/" + npcVO.icon);
            Txt_Commend.text = string.Format("推荐通关秒伤：<color={0}>{1}</color>", "#4FDD09", config.damage_desc);
            Txt_Damage.text = string.Format("本次秒伤：<color={0}>{1}</color>", "#4FDD09", tfv.damage);
        }

        /// <summary>
        /// Endless variant: shows the recommended power and the experience accumulated from lower
        /// ranks instead of a damage value.
        /// </summary>
        public static TowerLosDialog Create(EndlessConfig config)
        {
            var req = MonoView.Create<TowerLosDialog>();
            TowerLosDialog dialog = req.View;
            dialog.SetData(config);
            return dialog;
        }

        public void SetData(EndlessConfig config)
        {
            NpcVO npcVO = Singleton<StaticHttpData>.Instance.GetNpc(config.npc_id);
            Txt_Name.text = string.Format("惜败与名人堂第{0}名{1}", config.id, npcVO.name);
            Img_Monster.sprite = Resources.Load<Sprite>("icon/head/126X126/" + npcVO.icon);
            Txt_Commend.text = string.Format("推荐通关战力：<color={0}>{1}</color>", "#4FDD09", config.power);
            int exp = 0;
            var tmpId = config.id;
            // Pre-decrement sums the exp of every entry with an id below config.id: for id 4 it
            // adds entries 3, 2 and 1, and for id 1 the loop never runs and exp stays 0.
            while ((tmpId -= 1) > 0)
            {
                exp += Singleton<StaticHttpData>.Instance.GetEndless(tmpId).exp;
            }
            Txt_Damage.text = string.Format("累计获得：<color={0}>{1}</color>", "#4FDD09", exp + " EXP");
        }

        protected override void Awake()
        {
            // Title and tip texts come from the language table, so they follow the active language
            // instead of the prefab's text.
            var childTitle = CachedTransform.FindChild("Txt_Title").GetComponent<Text>();
            childTitle.text = Singleton<LanguageSystem>.Instance.getText("Adventure", "Tower los");

            var childTips = CachedTransform.FindChild("Txt_Strengthen").GetComponent<Text>();
            childTips.text = Singleton<LanguageSystem>.Instance.getText("Adventure", "streng then");

            // Button label sprites are resolved through ResourceManager.GetPath with the same
            // flags as elsewhere, and each child path must exist in the prefab.
            var mountPath = ResourceManager.GetPath(false, true, "Attribute/zi-zuoqi");
            CachedTransform.Find("MountBtn/Text").GetComponent<Image>().sprite = Resources.Load<Sprite>(mountPath);
            var attributePath = ResourceManager.GetPath(false, true, "Attribute/zi-shuxing");
            CachedTransform.Find("AttributeBtn/Text").GetComponent<Image>().sprite = Resources.Load<Sprite>(attributePath);
            var eternalPath = ResourceManager.GetPath(false, true, "Attribute/zi-wuhun");
            CachedTransform.Find("EternalBtn/Text").GetComponent<Image>().sprite = Resources.Load<Sprite>(eternalPath);
            var artifacPath = ResourceManager.GetPath(false, true, "Attribute/zi-shenbing");
            CachedTransform.Find("ArtifactBtn/Text").GetComponent<Image>().sprite = Resources.Load<Sprite>(artifacPath);
            var shopPath = ResourceManager.GetPath(false, true, "Forge/zi-duihuan");
            CachedTransform.Find("ShopBtn/Text").GetComponent<Image>().sprite = Resources.Load<Sprite>(shopPath);
        }
    }
}
