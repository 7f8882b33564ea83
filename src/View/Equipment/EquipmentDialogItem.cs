/*
 * Shows one equipment entry: level requirement, name with enhancement, power, a level badge, a
 * quality frame and a recommend marker. SetData stores the entry and redraws it through
 * UpdateView. Awake sets up the select button, which sends the stored entry up the hierarchy as an
 * OnItemSelect message. SetCommend reads _data, so it must come after SetData.
 */
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Equipment;
using Galletor.Hunter.View.Package;
using UnityEngine;
using UnityEngine.UI;

namespace Galletor.Hunter.View.Equipment
{
    public class EquipmentDialogItem : MonoBehaviour
    {
        public Image Img_Equipment;
        public Text Txt_Level;
        public Text Txt_Name;
        public Text Txt_Power;
        public GameObject Go_Recommend;
        public ItemQualityFrame IQF_Frame;
        public Button Btn_Select;
        public Text LevelText;
        public Image LevelDiamond;

        private GameObject _equipIcon;
        private GameObject _chooseIcon;
        public EquipmentVO _data;
        private EquipmentDialogType _type;

        /// <summary>
        /// 显示装备信息
        /// </summary>
        /// <param name="type">类型</param>
        /// <param name="data">数据</param>
        public void SetData(EquipmentDialogType type, EquipmentVO data)
        {
            _type = type;
            _data = data;
            UpdateView();
        }

        /// <summary>
        /// 设置推荐装备
        /// </summary>
        public void SetCommend( EquipmentVO vo)
        {
            // The marker shows only when the same owned item is recommended, compared by
            // UserItemId.
            Go_Recommend.SetActive(vo.UserItemId == _data.UserItemId);
        }

        /// <summary>
        /// 更新显示信息
        /// </summary>
        public void UpdateView()
        {
            Txt_Level.text = string.Format("Lv.{0}", _data.RequireLevel);
            Txt_Name.text = _data.Name;
            // An enhancement level above zero is added to the name. For example, level 3 gives
            // "Name +3".
            if (_data.Level > 0)
            {
                Txt_Name.text += string.Format(" +{0}", _data.Level);
            }

            Txt_Power.text = _data.Power.ToString();

            LevelDiamond.gameObject.SetActive(false);
            LevelText.gameObject.SetActive(false);

            // Levels 1 to 9 show a "+n" badge and level 10 shows the diamond. Any other level
            // shows neither, because both were hidden just above.
            if (_data.Level > 0 && _data.Level < 10)
            {
                LevelText.gameObject.SetActive(true);
                LevelText.text = string.Format("+{0}", _data.Level);
            }
            else if (_data.Level == 10)
            {
                LevelDiamond.gameObject.SetActive(true);
            }

            IQF_Frame.Quality = _data.Quality;
            // The icon sprite path is "icon/" plus the entry's Icon value.
            Img_Equipment.overrideSprite = Resources.Load<Sprite>("icon/" + _data.Icon);

            // Only the Equip type changes the buttons. Any other type leaves them as they were.
            switch (_type)
            {
                case EquipmentDialogType.Equip:
                    _equipIcon.SetActive(true);
                    _chooseIcon.SetActive(false);
                    break;
            }
        }

        private void Awake()
        {
            // Both child icons are cached here because UpdateView toggles them and would fail if
            // SetData ran before Awake.
            _equipIcon = Btn_Select.transform.FindChild("EquipIcon").gameObject;
            _chooseIcon = Btn_Select.transform.FindChild("ChooseIcon").gameObject;

            string path = ResourceManager.GetPath(false, true, "Common/WenZi/zi-zhuangbei-blue");
            _equipIcon.GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            // Both icons get the same label sprite.
            _chooseIcon.GetComponent<Image>().sprite = Resources.Load<Sprite>(path);

            Btn_Select.onClick.AddListener(() =>
            {
                // Sends the current _data when clicked, so a later SetData changes what is sent.
                SendMessageUpwards("OnItemSelect", _data);
            });
        }
    }
}
