/*
 * Shows one tower floor and runs its challenge. SetData stores a TowerVO, shows or hides the Prev
 * and Next buttons and redraws the title, required level, monster icon, rank rows and award items.
 * Prev and Next take the floor from the shared TowerModel, or ask the server for it and then show
 * it. Challenge checks the player's level, confirms through a dialog and sends a fight request.
 * While the fight plays back, an alarm chain refreshes the combat info panel once a second until
 * the end callback shows the win or loss dialog and clears the fight state.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

using Galletor.Hunter.View.Avatar;
using Galletor.Hunter.Manager ;
using Galletor.Hunter.Model.Adventure;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Framework.Common.Log;
using Galletor.Hunter.Util;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.View.Common;

namespace Galletor.Hunter.View.Adventure
{
	public class TowerView : MonoBehaviour
	{
		#region Static Object
		/// <summary>
		/// Shared tower state: the current tower id, the TowerVOs looked up by id, and the server
		/// requests for floor data and fights.
		/// </summary>
		private static readonly TowerModel _model = Singleton<TowerModel>.Instance;
		#endregion
		#region Public UI Object
		public Text Txt_Title;
		public Image Img_Monster;
		public Text [] Txt_List;
		public Button Btn_Prev;
		public Button Btn_Next;
		public Button Btn_Challenge;
		public ImgStrView ISV_Commend;
		public Transform Tf_AwardList;	
		public Text LevelLimitText;											// 等级文本
		#endregion
		
		#region Private Members
		
		private TowerVO _towerVO;
		
		/// <summary>
		/// Per-second damage from the last fight response; set when the fight starts and reset to 0
		/// in the combat-end callback.
		/// </summary>
		private int _secondDamage;
		
		/// <summary>
		/// Server time taken at fight start, then raised by one on each alarm tick; it is the base
		/// for the next alarm time.
		/// </summary>
		private int startTime;			
		
		/// <summary>
		/// True only between the fight response and the combat-end callback; while it is false,
		/// RegisterAlarm schedules no new tick.
		/// </summary>
		private bool startUpdate = false;

		/// <summary>
		/// The single pending refresh alarm, kept so it can be unregistered before a new one is
		/// registered.
		/// </summary>
		private Alarm alarm;
		
		/// <summary>
		/// Text colors indexed by item quality, so the quality of the first award item must be 0 to
		/// 4.
		/// </summary>
		private string[] qualityColor = {
			"#FFFFFF",
			"#57F10B",
			"#3F90FF",
			"#E30BFD",
			"#FF7800"
		};
		
		#endregion

		#region Unity Call
		void Awake()
		{
			Transform tf = transform ;						
			//战斗按钮
			string path = ResourceManager.GetPath(false, true, "Common/WenZi/zi-tiaozhan-red");
			tf.Find("Content/Btn_Challenge/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
			tf.FindChild("Content/LevelLimit/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("activity","level limit");
			tf.FindChild("Content/Recommend/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("Adventure","battlenum limit");
		}
		
		void Start()
		{
			Btn_Prev.onClick.AddListener(PrevTower);
			Btn_Next.onClick.AddListener(NextTower);
			Btn_Challenge.onClick.AddListener(this.clickBattleBtn);
		}
		#endregion

		#region Public Methods

		/// <summary>
		/// Entry point for callers and for Prev and Next. A null TowerVO is accepted: SetButton
		/// skips it and UpdateView hides the whole view.
		/// </summary>
		public void SetData(TowerVO towerVO)
		{
			_towerVO = towerVO;
			SetButton();
			UpdateView();
		}

		#endregion

		#region Private Methods
		
		/// <summary>
		/// The level check runs here, before any dialog; on success, TowerFight is passed to
		/// CombatJumpDialog as its callback.
		/// </summary>
		private void clickBattleBtn ()
		{
			TowerConfig towerCfg = _towerVO.TowerConfig;
			if (Singleton<UserModel>.Instance.Level >= towerCfg.level)
			{
				DialogSystem.Instance.CombatJumpDialog("深渊宝藏挑战", TowerFight);
			}
			else 
			{				
			   DialogSystem.Instance.ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getText("common","level not enough"));
			}
		}
		

		/// <summary>
		/// Rebuilds every part of the view from _towerVO, so moving between floors redraws
		/// everything.
		/// </summary>
		private void UpdateView()
		{
			if (_towerVO == null)
			{
				this.gameObject.SetActive(false);
				return;
			}
			this.gameObject.SetActive(true);

			TowerConfig config = _towerVO.TowerConfig;

			Txt_Title.text = string.Format("深渊宝藏 第{0}层", config.id);

			ISV_Commend.SetValue(config.damage_desc);

			// Red when the required level is above the player's level and green when the player
			// meets it, the same test that clickBattleBtn uses.
			string color = config.level > Singleton<UserModel>.Instance.Level ? "#E41401" : "#57F10B";
			LevelLimitText.text = string.Format("<color={0}>{1}{2}</color>", color, config.level, Singleton<LanguageSystem>.Instance.getText("common","level"));

			Img_Monster.sprite = Resources.Load<Sprite>("icon/head/74X74/" + Singleton<StaticHttpData>.Instance.GetNpc(config.npc_id).icon);

				TowerRankVO[] list = _towerVO.list;

				// Every text row is filled. Rows past the end of the rank list show a placeholder
				// in both columns, so 2 names on 5 rows leave 3 placeholder rows.
				for (int i = 0; i < Txt_List.Length; i++)
				{
					string title, damage;
					if (i < list.Length)
					{
						TowerRankVO rankVo = list[i];
						title = string.Format("<color={0}>{1}</color>", "#ff7800" , rankVo.name);
						damage = string.Format("<color={0}>{1}</color>", "#ff7800" , rankVo.damage);
					}
					else
					{
						title = damage = string.Format("<color={0}>{1}</color>", "#4FDD09", "待定");
					}
					// {0,-50} left-aligns the title in 50 characters, and the color markup counts
					// toward that width.
					Txt_List[i].text = string.Format("{0,-50}秒伤：{1}", title, damage);
				}
			
			// Old award items are destroyed first, so repeated calls do not pile up items.
			DisplayUtils.DestoryAllChildren(Tf_AwardList);
			// Entries are separated by ';' and are either id_num or id_num_level. For example,
			// "1001_2_5;1002_3" gives two awards, and the second has level 0. Parsing stops at
			// the first blank entry, so a trailing ';' adds nothing.
			string[] itemList = config.item.Split(';');
			foreach (string item in itemList)
			{
				if (item.Trim().Length == 0)
					break;
				string[] pair = item.Split('_');
				int id = int.Parse(pair[0]);
				int num = int.Parse(pair[1]);
				int level = pair.Length == 3 ? int.Parse(pair[2]) : 0 ;
				GameObject go = DisplayUtils.CreateUiToParent("GUI/Adventure/AwardItem", Tf_AwardList);
				AwardItem awardItem = go.GetComponent<AwardItem>();
				awardItem.SetData(id, num ,level);
			}
			// The challenge button is shown only on the floor the model marks as current; other
			// floors can be browsed but not fought.
			if (config.id == _model.CurTowerId)
			{
				Btn_Challenge.gameObject.SetActive(true);
			}
			else 
			{
				Btn_Challenge.gameObject.SetActive(false);
			}
		}
		

		private void PrevTower()
		{
			RequestTower(_towerVO.TowerConfig.pre_id);
		}

		private void NextTower()
		{
			RequestTower(_towerVO.TowerConfig.next_id);
		}

		/// <summary>
		/// An id of 0 or less means there is no neighbouring floor. A TowerVO the model already has
		/// is shown at once. Otherwise the floor is requested and the callback looks it up again,
		/// so if it is still missing, SetData gets null and hides the view.
		/// </summary>
		private void RequestTower(int towerId)
		{
			if (towerId <= 0)
				return;

			TowerVO tower = _model.GetTowerVO(towerId);

			if (tower != null)
			{
				SetData(tower);
				return;
			}

			_model.RequestMain(()=>{ SetData(_model.GetTowerVO(towerId)); }, towerId) ;				
		}

		/// <summary>
		/// Prev and Next are visible only when the linked id is positive, the same test
		/// RequestTower uses to ignore a move.
		/// </summary>
		private void SetButton()
		{
			if (_towerVO == null)
			return ;
			
			Btn_Prev.gameObject.SetActive(_towerVO.TowerConfig.pre_id > 0);
			Btn_Next.gameObject.SetActive(_towerVO.TowerConfig.next_id > 0);
		}
		
		/// <summary>
		/// Runs after the player confirms, and returns without doing anything when the combat UI
		/// cannot start a special combat.
		/// </summary>
		private void TowerFight()
		{
			if (!CombatUIController.Instance.CanCombatSpecial)
				return;

			Singleton<TowerModel>.Instance.RequestFight(delegate(TowerFightVO tfv)
			{
				// Playback starts first. The callback passed to it runs when playback ends, shows
				// the win or loss dialog and stops the per-second refresh.
				M6Main.Instance.StartCoroutine(CombatUIController.Instance.GiveTowerData(tfv.fightResult, delegate()
				{
					// Only win == 1 counts as a win; any other value shows the loss dialog.
					if (tfv.fightResult.win == 1)
						DialogSystem.Instance.Show(TowerWinDialog.Create(_model.CurTowerVO.TowerConfig, tfv));
					else
						DialogSystem.Instance.Show(TowerLosDialog.Create(_model.CurTowerVO.TowerConfig, tfv));
					startUpdate = false;
					_secondDamage = 0;
					startTime = 0;
				}
				));

				// These fields are set after the coroutine is started and before the first info
				// panel refresh, which reads them.
				_secondDamage = tfv.damage;
				startTime = TimeManager.NowServer;
				startUpdate = true;
				SetCombatInfo();
			}
			);
		}

		/// <summary>
		/// Builds the reward and damage panel shown during combat and schedules its next refresh.
		/// In auto combat it returns before RegisterAlarm, so no further ticks happen.
		/// </summary>
		private void SetCombatInfo()
		{
			if (CombatUIController.Instance.CurCombatType == CombatType.AutoCombat)
				return;

			string info = string.Empty;
				info += string.Format("<color=#FF7800>经验：{0}</color>\n", _towerVO.TowerConfig.exp);
				info += string.Format("<color=#FF7800>金币：{0}</color>\n", _towerVO.TowerConfig.gold);	
				// Only the first ';' entry is read, split on '_'.
				// With three parts the third is shown as "+n"; otherwise the second is shown as
				// "×n".
				string[] itemList = _towerVO.TowerConfig.item.Split(';')[0].Split('_');			
				ItemVO itemvo = Singleton<StaticHttpData>.Instance.GetItem(int.Parse(itemList[0]));			
				if (itemList.Length == 3)
				{							
					info += string.Format("<color={0}>获得物品：{1} +{2}</color>\n", qualityColor[itemvo.quality], itemvo.name, itemList[2]);	
				}
				else
				{					
					info += string.Format("<color={0}>获得物品：{1} ×{2}</color>\n", qualityColor[itemvo.quality],itemvo.name, itemList[1]);	
				}

			info += "\n";
			
			// The shown damage varies by up to 2% on each refresh: 1000 becomes a value from 980
			// to 1020, truncated toward zero.
			int unitSecondDamage = (int)(_secondDamage * UnityEngine.Random.Range(0.98f, 1.02f));
			// Recommended damage turns green only when the shown damage is strictly above it; an
			// equal or lower value shows it in red.
			if (unitSecondDamage > _towerVO.TowerConfig.damage_desc)
			{
				info += string.Format("<color=#57F10B>推荐秒伤：{0}</color>\n", _towerVO.TowerConfig.damage_desc);
				info += string.Format("<color=#57F10B>您当前秒伤：{0}</color>\n", unitSecondDamage);
			}
			else
			{
				info += string.Format("<color=#E41401>推荐秒伤：{0}</color>\n", _towerVO.TowerConfig.damage_desc);
				info += string.Format("<color=#57F10B>您当前秒伤：{0}</color>\n", unitSecondDamage);
			}

			CombatUIController.Instance.SetInfoPanel("深渊宝藏奖励", info);

			RegisterAlarm();
		}

		/// <summary>
		/// Keeps at most one alarm: the old one is removed before deciding whether to schedule
		/// another.
		/// </summary>
		private void RegisterAlarm()
		{
			if (alarm != null)
				TimeManager.Instance.UnRegisterAlarm(alarm);
			if (!startUpdate)
				return;
			// The alarm time is startTime plus one, times 1000. With startTime 100 it is 101000;
			// the tick raises startTime to 101, and SetCombatInfo then schedules 102000.
			alarm = new Alarm((this.startTime + 1) * 1000L, delegate()
			{
				this.startTime++;				
				SetCombatInfo();
			}
			);
			TimeManager.Instance.RegisterAlarm(alarm);						
		}
		#endregion
	}
}
