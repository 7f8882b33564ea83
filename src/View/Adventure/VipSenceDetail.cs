/*
 * One row in the VIP scene list. SetData stores the scene config and today's clear count, draws
 * the row and rebinds the drop-preview and row-click listeners. A row click checks the remaining
 * count and the VIP level before sending a fight request. When combat playback ends, a win adds
 * one to the count and the row is redrawn.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Combat.Data;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Common;
using LitJson;
using Galletor.Hunter.Manager ;

namespace Galletor.Hunter.View.Adventure
{
	public class VipSenceDetail : MonoBehaviour
	{
		#region Public UI Object
		
		public Image SenceIcon;
		
		public Text SenceName;
		
		public Text SenceStatue;
		
		public ImgStrView VipLvISV;
		
		public Button ViewDropBtn;
		
		#endregion
		
		#region Private Members
		VipSenceVO data;
		/// <summary>
		/// Today's clear count for this scene as received from the list request; raised by one
		/// locally after each won fight.
		/// </summary>
		int fightTime;
		#endregion
		
		void Awake()
		{
			Transform tf = transform;

			string path = ResourceManager.GetPath(false, true, "Adventure/diaoluo");
			tf.Find("DropIcon/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);

			path = ResourceManager.GetPath(false, true, "Adventure/zhuanshufuben");
			tf.Find("VIPNum/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
		}
		
		public void SetData(VipSenceVO info, int time)
		{
			data = info;
			fightTime = time;
			SetVipSenceInfo();
			
			// Listeners are cleared before being added, so calling SetData again on the same row
			// leaves one handler per button.
			ViewDropBtn.onClick.RemoveAllListeners();
		
			ViewDropBtn.onClick.AddListener(ClickDropBtn);
			
			GetComponent<Button>().onClick.RemoveAllListeners();
			
			GetComponent<Button>().onClick.AddListener(ClickVipSence);
		}
		private void SetVipSenceInfo()
		{
			SenceIcon.overrideSprite = Resources.Load<Sprite>("icon/VipSence/" + data.scene_icon);
			// Red while fightTime is below limit_num and green once it reaches it, so 1 of 3 is
			// red and 3 of 3 is green. The status text uses the same test.
			string color = fightTime < data.limit_num ? "#E41401" : "#57F10B";
			SenceName.text = string.Format("{0} <color={1}>({2}/{3})</color>", data.name, color, fightTime, data.limit_num);
			SenceStatue.text = string.Format("<color={0}>今日{1}通关</color>", color, fightTime < data.limit_num ? "未" : "已"); 
			VipLvISV.SetValue(data.vip_lv);
		}
		
		private void ClickDropBtn()
		{	
			DialogSystem.Instance.ShowVipDropDlg(data.drop_id);
		}
		
		/// <summary>
		/// Checks run in order: the remaining count first, then the VIP level, and only then the
		/// server request.
		/// </summary>
		private void ClickVipSence()
		{
			if ( fightTime >= data.limit_num )
			{
				DialogSystem.Instance.ShowConfirmDialog("今日次数已用完");
			}
			else if (Singleton<UserModel>.Instance.Viplv < data.vip_lv) 
			{
				DialogSystem.Instance.ShowConfirmDialog("主宰VIP等级不够");
			}
			else 
			{
				BattleVipSence();
			}
		}

		private void BattleVipSence()
		{
			WWWForm form = new WWWForm();
			form.AddField("sid", data.sid);
			// After the server returns the combat log, its playback runs. When playback ends, a
			// win adds one to the count and the row is redrawn.
			HTTP.JsonAct("?act=Fight.fightVipSence", form, (GameResponse ret) => 
			{
				CombatLog cl = ret.data.GetType<CombatLog>();
				M6Main.Instance.StartCoroutine(CombatUIController.Instance.GiveVipSenceData(cl, delegate {
					if (cl.IsWin)
					{
						fightTime++;
					}
					SetVipSenceInfo();
				}));
			}, true, false);
		}
	}
}
