/*
 * Displays a single reward item: its icon, an "×count" label and a frame chosen by item quality,
 * with a particle-like UV effect for purple and gold items when the effect component is present.
 * SetData stores the id, count and level. Clicking the item opens the item tips dialog with those
 * stored values.
 */
using Galletor.Hunter.Controller.Props;
using Galletor.Hunter.Model.VO.Common;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Util;
using DG.Tweening;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Model.User;

namespace Galletor.Hunter.View.Adventure
{
    /// <summary>
    /// 奖励物品view脚本
    /// </summary>
    public class AwardItem : MonoBehaviour
    {
        private int _itemId;
        public int _num;
        public int _level;
        /// <summary>
        /// The level defaults to 0 when the caller leaves it out.
        /// </summary>
        public void SetData(int itemId,int num,int level=0)
        {
            _itemId = itemId;
            _num = num;
			_level = level;
            ItemVO mItemVO = StaticHttpData.Instance.GetItem(itemId);
			transform.FindChild ( "Item" ).gameObject.SetActive(true);
            // An icon value of "0" falls back to a fixed default item sprite; any other value is
            // loaded from the icon folder.
            if (mItemVO.icon == "0")
            {
                transform.FindChild("Item").GetComponent<Image>().overrideSprite = Resources.Load("icon/item_1", typeof(Sprite)) as Sprite;
            }
            else transform.FindChild("Item").GetComponent<Image>().overrideSprite = Resources.Load("icon/" + mItemVO.icon, typeof(Sprite)) as Sprite;
            transform.FindChild("Item").GetComponent<Image>().SetNativeSize();
            // For example, a count of 5 shows as "×5".
            transform.FindChild("Num").GetComponent<Text>().text = string.Format("×{0}", num);
            UIUVEffectItem mEffect = transform.GetComponent<UIUVEffectItem>();
            // The frame is first set to the base sprite and any old effect is destroyed, so that a
            // reused item does not keep the previous item's frame or effect. A quality outside the
            // four cases keeps this base frame.
            transform.GetComponent<Image>().overrideSprite = Resources.Load("icon/" + 0, typeof(Sprite)) as Sprite;
            if (mEffect != null)
                mEffect.DestoryEffect();
            switch (mItemVO.quality)
            {
                case (int)QualityType.GREEN:
                    transform.GetComponent<Image>().overrideSprite = Resources.Load("icon/" + "Green", typeof(Sprite)) as Sprite;
                      break;
                  case (int)QualityType.BLUE:
                      transform.GetComponent<Image>().overrideSprite = Resources.Load("icon/" + "Blue", typeof(Sprite)) as Sprite;
                      break;
                  case (int)QualityType.PURPLE:
                      transform.GetComponent<Image>().overrideSprite = Resources.Load("icon/" + "Purple", typeof(Sprite)) as Sprite;
                      // The effect is configured only for purple and gold items, and only when a
                      // UIUVEffectItem exists on the same object.
                      if (mEffect != null)
                          mEffect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true);
                      break;
                  case (int)QualityType.GOLD:
                      transform.GetComponent<Image>().overrideSprite = Resources.Load("icon/" + "Yellow", typeof(Sprite)) as Sprite;
                      if (mEffect != null)
                          mEffect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true);
                      break;
            }
        }
        void Awake()
        {
            // The listener is added once, in Awake, so repeated SetData calls reuse the same click
            // handler with the updated fields.
            this.gameObject.GetComponent<Button>().onClick.AddListener(this.OnClick);
        }
        private void OnClick()
        {
			var item = new PackageInfoVO();

			item.itemId = _itemId;
            item.num = _num;
			item.level = _level;
            DialogSystem.Instance.ShowItemTipsDialog(item, null, PropsController.PropsButton.NullBtn, null, 0, null);
        }
    }
}
