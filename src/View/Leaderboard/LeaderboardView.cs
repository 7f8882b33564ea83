/*
 * Drives the leaderboard panel, which has four child pages picked by Show(type). The challenge
 * page is filled by UpdateChallengeView from one LeaderChallengeVO into five pooled ChallengeItem
 * rows. The total list is filled by UpdateTotalView with up to ten pooled rows per page. Update
 * refreshes the cooldown label every frame. LeaderChallenge receives the rank sent up by a row and
 * either starts a battle or first offers to pay diamonds to clear the cooldown. UpdateOutbreak,
 * LeaderChallenge and ShowOutBreakTips all read _vo, so UpdateChallengeView must run before them.
 * Show should run before the update methods, because rows take their board type from _type.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Model.Leaderboard;
using Galletor.Hunter.Controller.Leaderboard;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Common;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Util;
using Galletor.Hunter.Framework.ResourceLoad;
using Galletor.Hunter.Controller.Attribute;
using Galletor.Hunter.View.Dialog;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Frameworks.Net;
using Galletor.Hunter.Framework.Drag;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Controller.Welfare;
using Galletor.Hunter.Controller.MainUI;
using Galletor.Hunter.ViewEffect;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Store;
using Galletor.Hunter.Model.Equip;
using Galletor.Hunter.Controller.Store;
using Galletor.Hunter.Controller.CommonWarn;
using Galletor.Hunter.Model.Task;
using Lanrotra.UnityConsoleLog;
using Galletor.Hunter.Util.Net;
using Galletor.Hunter.Controller.ExpPool;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Controller.Tips;
using Galletor.Hunter.Controller.Exchange;
using Galletor.Hunter.Util.Card;
using Galletor.Hunter.Controller.Skill;
using Alberen;
using Galletor.Hunter.Model.User;

namespace Galletor.Hunter.View.Leaderboard
{
	[RequirePrefab("GUI/Leaderboard/LeaderboardView")]
    public class LeaderboardView : SceneBase
    {
		#region Enum  
		#endregion  
		#region Variable  
		public ImgStrView Isv_Power;
		public Text Txt_Rank;
		public Text Txt_Time;
		public Text Txt_CD;
		public Text Txt_Outbreak;
		public Button Btn_Outbreak;
		public Button Btn_Refresh;
		public SelectBar SBar;
		public Transform Tf_ItemList;
		public GameObject Prefab_ChallengeItem;
		public GameObject[] GO_Children;
		public Button Btn_OutBreakImg;

		public Button ExchangeBtn;

		/// <summary>
		/// Created once on the first UpdateChallengeView call and reused afterwards, and the same
		/// applies to _totalItems.
		/// </summary>
		private GameObject[] _ChallengeItems;
		LeaderChallengeVO _vo;
		LeaderboardType _type;

		public Transform Tf_TotalList;
		public Button Btn_Prev;
		public Button Btn_Next;
		public Text PageText;
		private GameObject[] _totalItems;
		#endregion  

		#region Function(enum Event)  
		//排名奖励界面 不调用父类 ,调用Show(type)  type=LeaderboardType.Reward
		//其它界面 不调用父类 ,调用Show(type)  type= LeaderboardType.Challenge 或 LeaderboardType.TotalList
		#endregion  

		#region Function(public)  
		protected override void Awake()
		{
            string url = ResourceManager.GetPath(false, true, "Leaderboard/zi-duihuan-bai");
			CachedTransform.Find("Center/SelectBar/ExchangeBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(url);
            url = ResourceManager.GetPath(false, true, "Leaderboard/zi-zongzhanli");
            CachedTransform.Find("Top/Power/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(url);
            url = ResourceManager.GetPath(false, true, "Leaderboard/zi-zongbang-bai");
            CachedTransform.Find("Center/SelectBar/TotalListBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(url);
            url = ResourceManager.GetPath(false, true, "Leaderboard/zi-tiaozhan-bai");
            CachedTransform.Find("Center/SelectBar/ChallengeBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(url);
            url = ResourceManager.GetPath(false, true, "Leaderboard/zi-huanyipi");
            CachedTransform.Find("Center/Content/Challenge/Btns/RefreshBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(url);
            url = ResourceManager.GetPath(false, true, "Leaderboard/zi-paimingjiangli-bai");
            CachedTransform.Find("Center/SelectBar/RewardBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(url);
            url = ResourceManager.GetPath(false, true, "Leaderboard/zi-baofa");
            CachedTransform.Find("Center/Content/Challenge/Btns/OutburstBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(url);
		}
		/// <summary>
		/// The enum's integer value is the page index, so a type whose value is 2 activates only
		/// GO_Children[2]. A value outside 0 to 3 hides all four pages.
		/// </summary>
		public void Show(LeaderboardType type)
		{
			_type = type;
			int index = (int)type;
			for (int i = 0; i < 4; i++)
			{
				GO_Children[i].SetActive(index == i);
			}
		}
		#endregion  
		#region Function(public)  

		public void UpdateChallengeView(LeaderChallengeVO vo)
		{
			_vo = vo;
			Isv_Power.SetValue(vo.totalForce.ToString(), ImgStrView.PivotType.Left);
			Txt_Rank.text = string.Format("当前排名：<color=\"#57f10b\">第{0}名</color>      天榜声望：<color=\"#57f10b\">{1}</color>", vo.rank, vo.score);
			Txt_Time.text = string.Format("今日剩余挑战次数: <color=\"#57f10b\">{0}/{1}</color>", vo.remainBattleTimes, vo.maxBattleTimes);

			UpdateOutbreak();

			if (_ChallengeItems == null)
			{
				// The row height fits five rows into the parent's height minus 24. A 524-high
				// parent gives rows 100 high.
				Tf_ItemList.GetComponent<GridLayoutGroup>().cellSize = new Vector2(610, (Tf_ItemList.parent.GetComponent<RectTransform>().rect.height - 24) / 5f);
				_ChallengeItems = new GameObject[5];
				for (int i = 0; i < 5; i++)
				{
					GameObject go = Instantiate(Prefab_ChallengeItem);
					_ChallengeItems[i] = go;
					go.transform.SetParentTo(Tf_ItemList);
				}
			}
			// Entries past the end of vo.list leave their rows hidden. Only the first five entries
			// of a longer list are shown.
			for (int i = 0; i < 5; i++)
			{
				if (i < vo.list.Length)
				{
					_ChallengeItems[i].SetActive(true);
					_ChallengeItems[i].GetComponent<ChallengeItem>().SetData(_type, vo.list[i]);
				}
				else
				{
					_ChallengeItems[i].SetActive(false);
				}
			}
		}
		
		public void UpdateOutbreak()
		{
			Txt_Outbreak.text = string.Format("X{0}", _vo.outBreak);
		}
		#endregion


		#region Function(public_tips)  


		public void LeaderChallenge(string rank)
		{
			// When special combat is not allowed the request is dropped with no message.
			if (!CombatUIController.Instance.CanCombatSpecial)
			{
				return;
			}
			if (Singleton<LeaderboardModel>.Instance.NeedClearCd)
			{
                DialogSystem.Instance.ShowAffirmDialog(
                    string.Format("清除CD将消耗{0}钻石", _vo.clearCdCash.ToString())
                    , "提示"
					, delegate()
					{
						// An affordable clear first requests the cooldown purchase. The battle is
						// requested only from its completion callback, so it never starts before
						// the cooldown is bought.
						if (Singleton<UserModel>.Instance.Diamond < _vo.clearCdCash)
						{
							// 钻石不足
							DialogSystem.Instance.ShowAffirmDialog("您的钻石不足，是否需要进行充值？", "确认充值");

						}
						else
						{
						    Singleton<LeaderboardModel>.Instance.RequestArenaBuycd(
						            () => { Singleton<LeaderboardModel>.Instance.RequestBattle(rank); });
						}
					}
					, null
					, false
				);
			}
			else
			{
                Singleton<LeaderboardModel>.Instance.RequestBattle(rank);
			}
		}

		public void ShowOutBreakTips()
		{
			// The percentage is 100 plus 10 per outbreak, so 2 outbreaks show 120%.
			string tips = string.Format("<color=#E30BFD>潜力爆发</color> <color=#57F10B>{0}%</color>\n", 100 + _vo.outBreak * 10);
			tips += "效果说明：每次爆发提升全属性10%\n";
			tips += "消耗钻石：<color=#57F10B>10</color>\n";

			tips += string.Format("当前爆发次数：<color=#57F10B>{0}次</color>", _vo.outBreak);

			DialogSystem.Instance.ShowTipsDialog(tips, 500);
		}

		#endregion
		void Update()
		{
			// The label only changes while the challenge page is active and challenge data has
			// arrived.
			if (_type == LeaderboardType.Challenge && _vo != null)
			{
				string cdTime = "00:00";
				// With CdEndTime 1000 and server time 940, diff is 60, which is formatted and
				// shown in red. A CdEndTime of 0, a negative diff or an empty formatted label all
				// leave "00:00".
				int diff = _vo.CdEndTime - TimeManager.NowServer;
				if (_vo.CdEndTime != 0 && diff >= 0)
				{
					string label = TimeUtil.FormatSeconds(diff);
					if (label.Length > 0)
						cdTime = string.Format("<color=red>{0}</color>", label);
				}
				Txt_CD.text = string.Format("挑战冷却时间：{0}", cdTime);
			}
		}
		
        //################################total
		public void UpdateTotalView( List<LeaderChallengeEnemyVO> list, int currentPage)
		{
			// currentPage counts from zero, so page 0 is shown as "1".
			PageText.text = (currentPage + 1).ToString();
			if (_totalItems == null)
			{
				// The cell size is computed the same way as in the challenge list, so it also
				// divides the parent height by 5.
				Tf_TotalList.GetComponent<GridLayoutGroup>().cellSize = new Vector2(610, (Tf_TotalList.parent.GetComponent<RectTransform>().rect.height - 24) / 5f);
				_totalItems = new GameObject[10];
				for (int i = 0; i < 10; i++)
				{
					GameObject go = Instantiate(Prefab_ChallengeItem);
					_totalItems[i] = go;
					go.transform.SetParentTo(Tf_TotalList);
				}
			}
			for (int i = 0; i < 10; i++)
			{
				// Rows past list.Count stay hidden. Entries beyond the tenth are not shown.
				if (i < list.Count)
				{
					_totalItems[i].SetActive(true);
                    _totalItems[i].GetComponent<ChallengeItem>().SetData(_type, list[i]);
				}
				else
				{
					_totalItems[i].SetActive(false);
				}
			}
		}
    }
}
