/*
 * A singleton dialog controller for item tips that only declares which kind of tip is open and the
 * names of each kind's buttons. PropsButton lists the tip kinds, and each nested class groups the
 * constant names of the buttons that one kind shows. The names are plain strings, so a caller
 * picks the class that matches the PropsButton value it is showing.
 */
using UnityEngine;

using Galletor.Hunter.Framework;
using Galletor.Hunter.Util;
using Galletor.Hunter.Config;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.Job;
using Galletor.Hunter.View.Props;
using LitJson;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Util.Tips.Button;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Controller;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Controller.Mail;
using Galletor.Hunter.Controller.Package;
using Galletor.Hunter.Controller.Equipment;
using Galletor.Hunter.Controller.Forge;
using Galletor.Hunter.Controller.Common;
using Galletor.Hunter.Common.Vo;

namespace Galletor.Hunter.Controller.Props
{
    public class PropsController : DialogBaseController<PropsView>
    {
        #region 单例对象
        /// <summary>
        /// Created once when the type is first used and shared through Instance.
        /// </summary>
        private static readonly PropsController mInstance = new PropsController();

        public static PropsController Instance
        {

            get
            {
                return mInstance;
            }
        }
        #endregion
        #region 对话框类型
        /// <summary>
        /// NullBtn comes first, so a default-initialised PropsButton means no tip kind.
        /// </summary>
        public enum PropsButton
        {
            NullBtn,
            /// <summary>
            /// 背包
            /// </summary>
            Package,
            /// <summary>
            /// 装备提示_购买
            /// </summary>
            EquipBuy,
            /// <summary>
            ///  Attr装备提示_使用
            /// </summary>
            AttrUser,
            /// <summary>
            /// 材料提示_使用出售
            /// </summary>
            material,
            /// <summary>
            /// 消耗品提示_使用出售
            /// </summary>
            useItem,
            /// <summary>
            /// 购买提示。
            /// </summary>
            ItemBuy
        }
        #endregion
        #region button名称
        #region 背包
        /// <summary>
        /// Sell_Btn here holds the same string as in MaterialBtnName and UseItemBtnName, so the
        /// string alone does not show which dialog raised it.
        /// </summary>
        public class PackageBtnName
        {
            /// <summary>
            /// 装备按钮。
            /// </summary>
            public const string Equip_Btn = "equip_Btn";
            /// <summary>
            /// 出售按钮。
            /// </summary>
            public const string Sell_Btn = "sell_btn";
        }
        #endregion

        #region 装备提示_购买

        /// <summary>
        /// 装备提示_购买
        /// </summary>
        public class EquipBuyBtnName
        {
            /// <summary>
            /// 购买按钮。
            /// </summary>
            public const string Buy_Btn = "buy_Btn";
        }

        #endregion

        #region Attr装备提示_使用

        /// <summary>
        /// The three actions offered on an equipment attribute tip; their string values differ from
        /// every other class's names.
        /// </summary>
        public class AttrUserBtnName
        {
            /// <summary>
            /// 锻造按钮。
            /// </summary>
            public const string Forge_Btn = "forge_Btn";
            /// <summary>
            /// 分解按钮。
            /// </summary>
            public const string Disboard_Btn = "disboard_Btn";
            /// <summary>
            /// 更换按钮。
            /// </summary>
            public const string Change_Btn = "change_Btn";

        }

        #endregion

        #region 材料提示_使用出售

        /// <summary>
        /// Close_Btn is the only cancel name declared; the other tip kinds list no close button.
        /// </summary>
        public class MaterialBtnName
        {
            /// <summary>
            /// 出售。
            /// </summary>
            public const string Sell_Btn = "sell_btn";
            /// <summary>
            /// 取消。
            /// </summary>
            public const string Close_Btn = "close_btn";
        }

        #endregion

        #region 消耗品提示_使用出售

        /// <summary>
        /// The consumable tip offers use alongside the shared sell name.
        /// </summary>
        public class UseItemBtnName
        {
            /// <summary>
            /// 出售。
            /// </summary>
            public const string Sell_Btn = "sell_btn";
            /// <summary>
            /// 使用。
            /// </summary>
            public const string Use_Btn = "use_btn";

        }
        #endregion

        #region 购买提示

        /// <summary>
        /// 物品购买提示。
        /// </summary>
        public class ItemBuyBtnName
        {
            /// <summary>
            /// 购买按钮。
            /// </summary>
            public const string Buy_Btn = "buy_Btn";
        }

        #endregion
        #endregion
    }

}
