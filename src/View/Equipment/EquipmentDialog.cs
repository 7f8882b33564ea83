/*
 * Lists the equipment that can go into one body part and reports the player's pick through a
 * callback. CreateEquip builds the view, fills it through createEquip and stores the callback. The
 * selection comes back as an OnItemSelect message sent up from an EquipmentDialogItem, and it runs
 * the callback and then closes the dialog.
 */
using System;
using Galletor.Hunter.Controller.Equipment;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.Equipment;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Package;
using UnityEngine;
using UnityEngine.UI;

namespace Galletor.Hunter.View.Equipment
{
    [RequirePrefab("GUI/Equipment/EquipmentDialog")]
    public class EquipmentDialog : DialogBase
    {
        private const string _equipmentItemPrefabPath = "GUI/Equipment/EquipmentDialogItem";

        public Text Txt_TopName;
        public Button Btn_Close;
        public Transform Tf_Grid;
        public GameObject GO_EquipNow;

        private EquipmentDialogType _dialogType;
        private Action<EquipmentVO> _onSelect;

        /// <summary>
        /// Read from the singleton when the component is created, and shared with createEquip.
        /// </summary>
        private EquipmentModel _equipmentModel= Singleton<EquipmentModel>.Instance;

        protected override void OnStart()
        {
            base.OnStart();
            Btn_Close.onClick.AddListener(close);
        }


        /// <summary>
        /// Returns an empty dialog with no list and no select callback.
        /// </summary>
        public static EquipmentDialog Create()
        {
            var view = MonoView.Create<EquipmentDialog>();
            return view.View;
        }

        /// <summary>
        /// _onSelect is stored after createEquip has built the list, so nothing that happens during
        /// the build can use it.
        /// </summary>
        public static EquipmentDialog CreateEquip(EquipmentPart part, Action<EquipmentVO> onSelect)
        {
            var view = MonoView.Create<EquipmentDialog>();
            EquipmentDialog dialog = view.View;
            dialog.createEquip(part);
            dialog._onSelect = onSelect;
            return dialog;
        }

        private void createEquip(EquipmentPart part)
        {
            _dialogType = EquipmentDialogType.Equip;
            Txt_TopName.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("EquipmentDialog",
                "TopName", EquipmentPartEntity.Entitys[part.ToString()].Name);

            // 当前装备
            var tf = Tf_Grid.parent.parent as RectTransform;
            var pos = tf.localPosition;
            var equipment = Singleton<EquipmentModel>.Instance.EquipmentByPart(part);
            // With nothing equipped in this part, the current-slot area is hidden and collapsed to
            // zero height at y = 0.
            if (equipment == null)
            {
                GO_EquipNow.SetActive(false);
                tf.localPosition=new Vector3(pos.x,0,pos.z);
				tf.sizeDelta=new Vector2(tf.sizeDelta.x,0);
            }
            else
            {
                GO_EquipNow.SetActive(true);
                var equipItem = GO_EquipNow.transform.FindChild("EquipmentDialogItem").gameObject.GetComponent<EquipmentDialogItem>();
                equipItem.SetData(_dialogType, equipment);
            }

            // 创建可以选择的装备列表
            var equipments = _equipmentModel.GetEquipmentsByType(part, true);
            var recommend = _equipmentModel.CommendEquipmentsByPart(part);

            for (int i = 0; i < equipments.Count; i++)
            {
                var go = DisplayUtils.CreateUiToParent(_equipmentItemPrefabPath, Tf_Grid);

                var equipItem = go.GetComponent<EquipmentDialogItem>();
                equipItem.SetData(_dialogType, equipments[i]);
                equipItem.SetCommend(recommend);
            }
        }

        /// <summary>
        /// Reached by the SendMessageUpwards call in EquipmentDialogItem, which finds private
        /// methods by name. _onSelect must be set, and only CreateEquip sets it.
        /// </summary>
        private void OnItemSelect(EquipmentVO vo)
        {
            _onSelect(vo);
            close();
        }
    }
}
