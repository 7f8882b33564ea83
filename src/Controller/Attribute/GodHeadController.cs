/*
 * Runs the god-head panel. Init stores the god-head data handed over by the attribute panel and
 * renders it. The buttons then raise the star within the current level, once or on a repeating
 * timer, or advance to the next level. Unless auto-buy is on, both actions check the needed item
 * locally, then post to a Godhood endpoint, apply the package change and replace the stored data
 * from the response. AttributeController reads the stored GodHeadVO for its badge check and
 * updates its equipped items through SetGodHeadEquip.
 */
using System;
using UnityEngine;
using Galletor.Hunter.Config;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Attribute;
using Galletor.Hunter.Model.Common;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Util;
using static Galletor.Hunter.Model.Package.PackageInfoVO;

namespace Galletor.Hunter.Controller.Attribute
{
    public class GodHeadController : BasicSceneController<View.Attribute.GodHeadView>
    {
        private static readonly GodHeadController mInstance = new GodHeadController();

        public bool IsAutoAdvance { get; private set; }

        private GodHeadVO _godHead = null;

        /// <summary>
        /// The getter never returns null. With nothing stored it returns a new empty GodHeadVO,
        /// which is not kept.
        /// </summary>
        public GodHeadVO GodHead
        {
            get
            {
                if(_godHead == null)
                {
                    return new GodHeadVO();
                }
                return _godHead;
            }
            set
            {
                _godHead = value;
            }
        }


        public void Init(GodHeadVO godHead)
        {
            HUDController.Instance.SetHudState(HUDViewState.Bottom);

            _godHead = godHead;
            View.ShowGodHead(godHead);
        }

        protected override void OnBind(View.Attribute.GodHeadView view)
        {
            base.OnBind(view);

            // 绑定事件
            View.Btn_Return.onClick.AddListener(OnReturnClick);
            View.Btn_StarUp.onClick.AddListener(OnAdvanceClick);
            View.Btn_Advance.onClick.AddListener(GodHeadAdvance);
            View.Btn_AutoAdvance.onClick.AddListener(OnAutoAdvanceClick);
            View.Btn_StopAutoAdvance.onClick.AddListener(StopAutoAdvance);
            
        }

        private void OnReturnClick()
        {
            // Always reopens the attribute panel on the god-head tab, which also fetches the user
            // info again.
            AttributeController.Instance.Show(ArtifactType.godhead);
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
        }

        public void StopAutoAdvance()
        {
            IsAutoAdvance = false;
        }

        private void RequestAdvance()
        {
            int isPadded = View.Toggle_AutoBuy.isOn ? 1 : 0;

            // The row for the current star is read before the request, so the check after the
            // response compares against the pre-request star_exp. Example: level 3 star 10 reads
            // row 30.
            var currentstar = StaticHttpData.Instance.GetGodHeadStarById((_godHead.godHood.lv - 1) * 10 + _godHead.godHood.star);

            if (isPadded == 0)
            {
                // Example: a cost of 8 with 5 GodHeadLvUP items owned opens the buy dialog for 3.
                int currentNum = PackageModel.Instance.GetItemNumById(ItemIdEnum.GodHeadLvUP, IsJcmj: true);
                if (currentNum < currentstar.num)
                {
                    DialogSystem.Instance.ShowAttrBuyItemDialog(ItemIdEnum.GodHeadLvUP, currentstar.num - currentNum, null);

                    View.Btn_AutoAdvance.gameObject.SetActive(true);
                    View.Btn_StopAutoAdvance.gameObject.SetActive(false);

                    StopAutoAdvance();

                    return;
                }
            }

            WWWForm wf = new WWWForm();
            wf.AddField("isPadded", isPadded);
            HTTP.JsonAct("?act=Godhood.starLevelup", wf, delegate (GameResponse ret)
             {
                 if (ret.Data.Contains("packageChange"))
                 {
                     PackageChangeVO packageChange = ret.Data["packageChange"].GetType<PackageChangeVO>();
                     PackageModel.Instance.ModifyPackage(packageChange);
                 }


                // Only the godHood part is replaced; the equipment and the rest of the VO are
                // kept.
                _godHead.godHood = ret.data["godhood"].GetType<GodHeadInfo>();


                // Reaching that star_exp, or star 10, counts as a finished step and gets a full
                // redraw with the loop stopped; otherwise the lighter UpdateGodHead path runs.
                if (_godHead.godHood.exp == currentstar.star_exp || _godHead.godHood.star == 10)
                {
                    View.ShowGodHead(_godHead);
                    StopAutoAdvance();
                }
                 else
                 {
                     View.UpdateGodHead(true);
                 }

                // StopAutoAdvance runs first in the finished case, so the 0.3-second repeat only
                // follows partial progress.
                if (IsAutoAdvance)
                {
                    M6Main.Instance.DelayExecute(0.3f, RequestAdvance);
                }

             },true,true);
        }

        public void GodHeadAdvance()
        {
            int isPadded = View.Toggle_AutoBuy.isOn ? 1:0;

            // The level advance cost is keyed by the current level and paid in GodHeadUnlock
            // items.
            var godHeadLv = StaticHttpData.Instance.GetGodHeadLvById(_godHead.godHood.lv);

            if (isPadded == 0)
            {
                int currentNum = PackageModel.Instance.GetItemNumById(ItemIdEnum.GodHeadUnlock, IsJcmj: true);
                if (currentNum < godHeadLv.num)
                {
                    DialogSystem.Instance.ShowAttrBuyItemDialog(ItemIdEnum.GodHeadUnlock, godHeadLv.num - currentNum, null);

                    return;
                }
            }

            WWWForm wf = new WWWForm();
            wf.AddField("isPadded", isPadded);
            HTTP.JsonAct("?act=Godhood.advance", wf, delegate (GameResponse ret)
            {
                if (ret.Data.Contains("packageChange"))
                {
                    PackageChangeVO packageChange = ret.Data["packageChange"].GetType<PackageChangeVO>();
                    PackageModel.Instance.ModifyPackage(packageChange);
                }

                // The whole VO, equipment included, is replaced from the response.
                _godHead = ret.data.GetType<GodHeadVO>();
                // A true flag stores the data and returns to the attribute panel; otherwise the
                // panel is redrawn in place.
                if (ret.data["flag"].GetType<Boolean>())
                {
                    GodHead = _godHead;
                    OnReturnClick();
                }
                else
                {
                    View.ShowGodHead(_godHead);
                }
                if (IsAutoAdvance)
                {
                    M6Main.Instance.DelayExecute(0.3f, RequestAdvance);
                }
            },true,false);

        }

        /// <summary>
        /// 装备完成后需要改变的变量
        /// </summary>
        /// <param name="item"></param>
        /// <param name="SkillPos"></param>
        public void SetGodHeadEquip(PackageInfoVO item, int SkillPos)
        {
            // SkillPos 1 to 3 fill the matching skill slot; any other nonzero value changes
            // nothing.
            if (SkillPos != 0)  //战技
            {
                switch(SkillPos)
                {
                    case 1:
                        GodHead.equip.skill1 = item;
                        break;
                    case 2:
                        GodHead.equip.skill2 = item;
                        break;
                    case 3:
                        GodHead.equip.skill3 = item;
                        break;
                }
            }
            else
            {
                // Non-skill items go to the weapon, clothe or belt slot by sub type; other sub
                // types are ignored.
                switch(item.ItemVO.sub_type)
                {
                    case (int)WeaponType.Weapon:
                        GodHead.equip.weapon = item;
                        break;
                    case (int)WeaponType.Clothe:
                        GodHead.equip.clothe = item;
                        break;
                    case (int)WeaponType.Belt:
                        GodHead.equip.belt = item;
                        break;
                }
            }
        }

        public static GodHeadController Instance
        {
            get
            {
                return mInstance;
            }
        }
    }
}
