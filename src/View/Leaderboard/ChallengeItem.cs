/*
 * Shows one opponent row in the leaderboard lists and routes clicks on it. LeaderboardView calls
 * SetData on reused rows, which stores the board type and the entry, redraws the row and rebinds
 * the row click. A click on the row opens a member button list whose choices view the player or
 * send a friend request. The challenge button sends the entry's rank up the hierarchy as a
 * "LeaderChallenge" message. That button is shown only on the challenge board, and OnEnable
 * reapplies that rule.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Model.Attribute;
using Galletor.Hunter.Model.Leaderboard;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.View.Dialog;
using Galletor.Hunter.Controller.Attribute;
using Galletor.Hunter.Model.Friends;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.View.Common;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Controller.Leaderboard;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Controller.CommonWarn;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Leaderboard
{
    public class ChallengeItem : MonoBehaviour
    {
        public Text Txt_Name;
        public Text Txt_Level;
        public Text Txt_Rank;
        public Text Txt_OutBreak;
        public Button Btn_Challenge;
        public ImgStrView Isv_Power;
		public Transform[] GO_Badge;
		public Image PhotoImg;
		public GameObject VipGO;

        /// <summary>
        /// Set only by SetData. Until then it holds the enum's default value, which is what
        /// OnEnable reads if the row is enabled before any data arrives.
        /// </summary>
        LeaderboardType _type;
        LeaderChallengeEnemyVO _data;
        void Awake()
        {
            string url = ResourceManager.GetPath(false, true, "Leaderboard/zi-zongzhanli-xiao");
            transform.Find("Power/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(url);
            url = ResourceManager.GetPath(false, true, "Common/WenZi/zi-tiaozhan-red");
            transform.Find("Btn_Challenge/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(url);
        }
        //################################public method
        public void SetData(LeaderboardType type, LeaderChallengeEnemyVO data)
        {
            _type = type;
            _data = data;
            UpdateView();
            // Rows are pooled and SetData runs again for each refresh, so the old handler is
            // removed first and each click still calls clickChallenge once.
            GetComponent<Button>().onClick.RemoveAllListeners();
            GetComponent<Button>().onClick.AddListener(clickChallenge);
        }

		public void UpdateView()
		{
			//属性
			Isv_Power.SetValue(_data.totalForce, false, ImgStrView.PivotType.Left);
			Txt_Name.text = _data.name;
			string rankColor = "#ffffff";
			// Ranks 1 to 3 each get their own colour and pass GO_Badge[1..3] to ActiveAllChild.
			// Every other rank keeps white and passes null.
			switch (_data.rank)
			{
			case 1://前三加背景
				rankColor = "#b81313";
				DisplayUtils.ActiveAllChild(GO_Badge[0], false, GO_Badge[1]);
				break;
			case 2:
				rankColor = "#ff7800";
				DisplayUtils.ActiveAllChild(GO_Badge[0], false, GO_Badge[2]);
				break;
			case 3:
				rankColor = "#57f10b";
				DisplayUtils.ActiveAllChild(GO_Badge[0], false, GO_Badge[3]);
				break;
			default:
				DisplayUtils.ActiveAllChild(GO_Badge[0], false, null);
				break;
			}


			//LV
			Txt_Level.text = string.Format("LV.{0}", _data.level);
			//rank
			if (_data.rank < 4)
			{
				Txt_Rank.gameObject.SetActive(false);
			}
			else
			{
				Txt_Rank.gameObject.SetActive(true);
			}
			Txt_Rank.text = LanguageSystem.Instance.getReplaceTxt("ChallengeItem", "Txt_Rank", rankColor, _data.rank);
			string photoPath;
			switch (_data.sex)
			{
			case 1:     // 1=男性，2=女性
				photoPath = "icon/man_74";
				break;
			case 2:
				photoPath = "icon/woman_74";
				break;
			case 3:
                photoPath = "icon/barbarian_74";
				break;
			// Any value other than 1, 2 or 3 falls back to the man icon, so a photo is always
			// loaded.
			default:
				photoPath = "icon/man_74";
				break;
			}
			PhotoImg.overrideSprite = Resources.Load<Sprite>(photoPath);

			// The shown value is 100 plus 10 per outbreak, so outbreak 3 gives 130.
			Txt_OutBreak.text = LanguageSystem.Instance.getReplaceTxt("ChallengeItem", "Txt_OutBreak", 100 + 10 * _data.outbreak);
			Btn_Challenge.gameObject.SetActive(_type == LeaderboardType.Challenge);

			// Any VIP level above zero swaps the "VIP" child for "VIP2". The level sprite is
			// loaded either way, so level 0 loads "icon/VipNum/0" and level 5 loads
			// "icon/VipNum/5".
			if (_data.viplv > 0)
			{
				VipGO.transform.FindChild("VIP").gameObject.SetActive(false);
				VipGO.transform.FindChild("VIP2").gameObject.SetActive(true);
			}
			else
			{
				VipGO.transform.FindChild("VIP").gameObject.SetActive(true);
				VipGO.transform.FindChild("VIP2").gameObject.SetActive(false);
			}

			VipGO.transform.FindChild("Num/0").GetComponent<Image>().overrideSprite = Resources.Load<Sprite>("icon/VipNum/" + _data.viplv);
		}

        //################################private method
        void clickChallenge()
        {
            // The button list opens at the pointer position of the click.
            var showPos = Input.mousePosition;
			// Five visibility flags are handed to the dialog as they stand.
			bool[] shown = { true, false, false, false, true };
			DialogSystem.Instance.ShowSocietyMemberBtnList(showPos, null, delegate(MemberBtnListDialog.ButtonName name)
            {
                switch (name)
                {
                    case MemberBtnListDialog.ButtonName.ViewInfo:
                        AttributeController.Instance.ShowUser(_data.uid, LeaderboardController.Instance.Show);
                        break;
                    case MemberBtnListDialog.ButtonName.AddFriend:
                        // The uid is a string here and must parse as an integer, because
                        // Int32.Parse throws otherwise.
                        FriendModel.Instance.AddFriend(Int32.Parse(_data.uid));
                        break;
                }
            }, shown );
        }

        // Use this for initialization
        void Start()
        { 
            // SendMessageUpwards calls a LeaderChallenge(string) method on this object or any
            // ancestor, such as LeaderboardView.LeaderChallenge. DontRequireReceiver makes the
            // call do nothing when no receiver exists.
            Btn_Challenge.onClick.AddListener(
                () => { SendMessageUpwards("LeaderChallenge", _data.rank.ToString(), SendMessageOptions.DontRequireReceiver); }
            );
        }

        void OnEnable()
        {
            Btn_Challenge.gameObject.SetActive(_type == LeaderboardType.Challenge);
        }
    }
}
