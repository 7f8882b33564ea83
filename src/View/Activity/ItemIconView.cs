/*
 * Renders one item slot: an icon sprite, a quality frame with an animated effect for purple and
 * gold, and level or count text, plus a blinking badge for an empty add slot. Init and InitAddIcon
 * both call SetMode first to reset every child, then either fill the slot from a PackageInfoVO or
 * start the badge. Both also rebind the Effect's Button so a click reports the stored info and the
 * data set through SetExtraData. The badge blink is a pair of DOTween fades that chain each other
 * through OnComplete while isShow stays true.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Util;
using System;
using Galletor.Hunter.Util.Resource;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Controller.Props;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Controller.Activity;
using LitJson;
using Galletor.Hunter.Framework.Config;
using Galletor.Hunter.Framework.Notice;
using Galletor.Hunter.Model.User;
using DG.Tweening;

namespace Galletor.Hunter.View.Activity
{
    public class ItemIconView : MonoBehaviour
    {

        /// <summary>
        /// Indexed directly by the item quality number in SetItemInfo: 0 white, 1 green, 2 blue, 3
        /// magenta, 4 the orange halfway between red and yellow; a quality above 4 is out of range
        /// and throws.
        /// </summary>
        public static Color[] QualityColor = new Color[]{ Color.white,Color.green, Color.blue, Color.magenta, Color.Lerp(Color.red, Color.yellow, 0.5f)};
        public Image Icon;
        public Text NumText;
        public Text LvText;
        public Image DiamondImg;
        public Image _NewIcon;
        public UIUVEffectItem Effect;

        /// <summary>
        /// Set by Init and read by the click handler when the click happens, so the handler reports
        /// the info from the latest Init.
        /// </summary>
        private PackageInfoVO _info;
        /// <summary>
        /// True while the badge blink loop runs; the fade callbacks check it to decide whether to
        /// keep chaining.
        /// </summary>
        private bool isShow = false;
        /// <summary>
        /// Passed unchanged to whichever click callback is bound; it is read at click time, so
        /// SetExtraData works whether it is called before or after Init.
        /// </summary>
        private object _extraData;

        /// <summary>
        /// Resets the slot, hides the badge, fills the slot from info and replaces any earlier
        /// click listener.
        /// </summary>
        public void Init(PackageInfoVO info, Action<PackageInfoVO, object> click)
        {
            _info = info;
            SetMode(false);
            HideNewNIcon();
            SetItemInfo();
            // Clearing before adding keeps a reused slot from firing every callback it was ever
            // given.
            Effect.GetComponent<Button>().onClick.RemoveAllListeners();
            Effect.GetComponent<Button>().onClick.AddListener(delegate()
            {
                click(_info, _extraData);
            });
        }

        /// <summary>
        /// SetMode(true) hides icon and text and activates the badge. RestartNIcon only acts when a
        /// loop is already running; on a fresh slot ShowNewNIcon starts the loop.
        /// </summary>
        public void InitAddIcon(Action<object> click)
        {
            SetMode(true);
            RestartNIcon();
            ShowNewNIcon();
            Effect.GetComponent<Button>().onClick.RemoveAllListeners();
            Effect.GetComponent<Button>().onClick.AddListener(delegate()
            {
                click(_extraData);
            });
        }

        /// <summary>
        /// SetMode(true) activates _NewIcon, so it is turned off again here to leave a blank slot
        /// without the badge.
        /// </summary>
        public void SetNoneIcon()
        {
            SetMode(true);
            if (_NewIcon != null)
            {
                _NewIcon.gameObject.SetActive(false);
            }
        }

        public void SetExtraData(object extraData)
        {
            _extraData = extraData;
        }

        /// <summary>
        /// Needs _info set; Init calls it after SetMode has hidden LvText and DiamondImg and
        /// cleared the effect.
        /// </summary>
        private void SetItemInfo()
        {
            if (Icon != null)
            {
                // An icon id of "0" falls back to the item_1 sprite; any other id loads icon/<id>
                // from Resources.
                if (_info.ItemVO.icon == "0")
                { 
                    Icon.overrideSprite = Resources.Load("icon/item_1", typeof(Sprite)) as Sprite;
                }
                else
                {
                    Icon.overrideSprite = Resources.Load("icon/" + _info.ItemVO.icon, typeof(Sprite)) as Sprite;
                }            
                // Resizes the Image to the loaded sprite's own pixel size.
                Icon.SetNativeSize();
            }

            if (Effect != null)
            {
                // Resets the frame and clears any running effect before choosing by quality, so a
                // reused slot does not keep the previous item's frame.
                Effect.GetComponent<Image>().overrideSprite = Resources.Load("icon/0", typeof(Sprite)) as Sprite;
                if (Effect != null)
                {
                    Effect.DestoryEffect();
                }

                // Qualities without a case keep the default frame. PURPLE and GOLD also start a
                // texture-sheet effect with the same settings but different textures.
                switch (_info.ItemVO.quality)
                {
                    case (int)QualityType.GREEN:
                        Effect.GetComponent<Image>().overrideSprite = Resources.Load("icon/Green", typeof(Sprite)) as Sprite;
                        break;
                    case (int)QualityType.BLUE:
                        Effect.GetComponent<Image>().overrideSprite = Resources.Load("icon/Blue", typeof(Sprite)) as Sprite;
                        break;
                    case (int)QualityType.PURPLE:
                        Effect.GetComponent<Image>().overrideSprite = Resources.Load("icon/Purple", typeof(Sprite)) as Sprite;
                        Effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true, false);
                        break;
                    case (int)QualityType.GOLD:
                        Effect.GetComponent<Image>().overrideSprite = Resources.Load("icon/Yellow", typeof(Sprite)) as Sprite;
                        Effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true, false);
                        break;
                }
            }
         
            // Layouts without LvText show the item level in the quality color.
            if (NumText != null && LvText == null)
            {
                NumText.color = QualityColor[_info.ItemVO.quality];
                NumText.text = string.Format("LV.{0}", _info.ItemVO.level);
            }
            // With LvText present, the text is red when the item level exceeds the player level
            // and green otherwise. A stack count over 1 wins, so num 3 shows ×3. Otherwise
            // equipment shows its level plus its enhancement, and other single items hide the
            // text.
            if (NumText != null && LvText != null)
            {
                NumText.color = _info.ItemVO.level > Singleton<Model.User.UserModel>.Instance.Level ? new Color(0.9f, 0.08f, 0f) : new Color(0.34f, 0.95f, 0.04f);
                if (_info.num > 1)
                {
                    NumText.text = string.Format("×{0}", _info.num);
                }
                else if (_info.ItemVO.type == (int)PackageType.Equip)
                {
                    NumText.text = string.Format("LV.{0}", _info.ItemVO.level);
                    // Enhancement 1 to 9 shows as +n in LvText, 10 or more shows DiamondImg
                    // instead, and 0 shows neither.
                    if (_info.level > 0)
                    {
                        if (_info.level < 10)
                        {
                            LvText.gameObject.SetActive(true);
                            LvText.text = string.Format("+{0}", _info.level);
                        }
                        else
                        {
                            DiamondImg.gameObject.SetActive(true);
                        }
                    }
                }
                else
                {
                    NumText.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Returns early while a loop runs, so repeated calls don't stack tweens.
        /// </summary>
        private void ShowNewNIcon()
        {
            if (_NewIcon == null || isShow)
            {
                return;
            }

            isShow = true;
            _NewIcon.gameObject.SetActive(true);
            // Fades from the current alpha to 0 first; after that, HideIconFunc and ShowIconFunc
            // call each other on completion, one second per step.
            HideIconFunc();
        }

        private void HideNewNIcon()
        {
            if (_NewIcon == null)
            {
                return;
            }
            // Kills the running fade and snaps alpha back to 1, so showing the badge again starts
            // one loop only.
            isShow = false;
            _NewIcon.DOKill();
            _NewIcon.DOFade(1, 0);
            _NewIcon.gameObject.SetActive(false);

        }

        /// <summary>
        /// Acts only on a running loop: it kills the loop's tweens and starts a fresh loop from the
        /// current alpha.
        /// </summary>
        public void RestartNIcon()
        {
            if (isShow && _NewIcon != null)
            {
                _NewIcon.DOKill();
                isShow = false;
                ShowNewNIcon();
            }
        }

        /// <summary>
        /// Fades back to 1 over one second, then hands over to HideIconFunc. Once isShow is false,
        /// it snaps alpha to 1 instead and ends the chain.
        /// </summary>
        private void ShowIconFunc()
        {
            if (isShow)
            {
                _NewIcon.DOFade(1, 1).OnComplete(HideIconFunc);
            }
            else
            {
                _NewIcon.DOFade(1, 0);
            }
        }

        /// <summary>
        /// Counterpart of ShowIconFunc: it fades to 0 while the loop runs, and otherwise restores
        /// full alpha and stops.
        /// </summary>
        private void HideIconFunc()
        {
            if (isShow)
            {
                _NewIcon.DOFade(0, 1).OnComplete(ShowIconFunc);
            }
            else
            {
                _NewIcon.DOFade(1, 0);
            }
        }
        /// <summary>
        /// Shared reset for every entry point. isNone true shows an empty slot with the badge, and
        /// false shows icon and number. LvText and DiamondImg are hidden in both cases so
        /// SetItemInfo can turn on just the one it needs, and the effect frame is cleared.
        /// </summary>
        private void SetMode(bool isNone)
        {

            if (Icon != null)
            {
                Icon.gameObject.SetActive(!isNone);
            }

            if (NumText != null)
            {
                NumText.gameObject.SetActive(!isNone);
            }

            if (LvText != null)
            {
                LvText.gameObject.SetActive(false);
            }

            if (DiamondImg != null)
            {
                DiamondImg.gameObject.SetActive(false);
            }

            if (_NewIcon != null)
            {
                _NewIcon.gameObject.SetActive(isNone);
            }

            if (Effect != null)
            {
                Effect.GetComponent<Image>().overrideSprite = Resources.Load("icon/0", typeof(Sprite)) as Sprite;
                Effect.DestoryEffect();
            }
        }
    }
}
