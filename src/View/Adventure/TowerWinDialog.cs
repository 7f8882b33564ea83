/*
 * Result dialog with two modes, tower and endless, chosen by which Create overload is called; each
 * overload builds the view from its prefab and calls the matching SetData. Tower mode shows the
 * floor name, monster icon, this fight's per-second damage and the floor's award items. Endless
 * mode closes any open dialog of this type first, then shows this stage's exp and gold beside
 * totals summed over every endless id up to it. Each SetData activates one of GO_Tower and
 * GO_Endless and hides the other.
 */
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Model.Adventure;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Manager;

namespace Galletor.Hunter.View.Adventure
{
	[RequirePrefab("GUI/Adventure/TowerWinDialog")] 
	public class TowerWinDialog : DialogBase
	{
		public Text Txt_Title;
		public Text Txt_Name;
		public Image Img_Monster;
		public Button Btn_Close;
		public Text Txt_Damage;
		public Transform Tf_AwardList;
		public Text Txt_Endless;
		public GameObject GO_Tower;
		public GameObject GO_Endless;
		
		/// <summary>
		/// Fills the fixed localized labels and the close button image once, whichever mode SetData
		/// later picks.
		/// </summary>
		protected override void Awake ()
		{
			CachedTransform.FindChild("Txt_Title").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("Adventure","Tower win");
			CachedTransform.FindChild("Tower/Txt_Award").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("Adventure","GetAward");
			CachedTransform.FindChild("Tower/Txt_Send").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("Adventure","AwardTips");
			string path = ResourceManager.GetPath(false, true, "Common/WenZi/zi-guanbi-red"); 
			CachedTransform.Find("Btn_Close/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
		}

		protected override void OnStart ()
		{
			base.OnStart ();
			Btn_Close.onClick.AddListener(close);
		}

		/// <summary>
		/// Tower mode: creates the dialog from its prefab and fills it from the floor config and
		/// fight result.
		/// </summary>
		public static TowerWinDialog Create(TowerConfig config, TowerFightVO tfv)
		{
			CreateViewRequest<TowerWinDialog> request = MonoView.Create<TowerWinDialog>();
			TowerWinDialog view = request.View;
			view.SetData(config, tfv);
			return view;
		}
		
		public void SetData(TowerConfig config, TowerFightVO tfv)
		{
			GO_Tower.SetActive(true);
			GO_Endless.SetActive(false);
			NpcVO npcCfg = Singleton<StaticHttpData>.Instance.GetNpc(config.npc_id);

			Txt_Name.text = string.Format("第{0}关：{1}", config.id, npcCfg.name);
			
			Img_Monster.sprite = Resources.Load<Sprite>("icon/head/126X126/" + npcCfg.icon);
			
			Txt_Damage.text = string.Format("本次秒伤：<color={0}>{1}</color>", "#4FDD09", tfv.damage);
			
			DisplayUtils.DestoryAllChildren(Tf_AwardList);
			// Parses config.item with the same ';' and '_' rules as TowerView, stopping at the
			// first blank entry.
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
		}

		 /// <summary>
		 /// Endless mode: an open TowerWinDialog is closed first, so back-to-back endless results
		 /// leave only one dialog.
		 /// </summary>
		 public static TowerWinDialog Create(EndlessConfig config)
		 {
			if (DialogSystem.Instance.CurDialog is TowerWinDialog)
				(DialogSystem.Instance.CurDialog as TowerWinDialog).close();
			 
			 CreateViewRequest<TowerWinDialog> request = MonoView.Create<TowerWinDialog>();
			 TowerWinDialog view = request.View;
			 view.SetData(config);
			 return view;
		 }
		 
		 public void SetData(EndlessConfig config)
		 {
			 GO_Tower.SetActive(false);
			 GO_Endless.SetActive(true);
			 NpcVO npcCfg = Singleton<StaticHttpData>.Instance.GetNpc(config.npc_id);

			 Txt_Name.text =string.Format("恭喜主宰横扫无尽挑战");
			 
			 Img_Monster.sprite = Resources.Load<Sprite>("icon/head/126X126/" + npcCfg.icon);
			 
			 int leftID = config.id;
			 int leftexp = 0;
			 int leftgold = 0;
			 
			 // Sums exp and gold over every endless id from config.id down to 1, so for id 3 with
			 // exp 10, 20 and 30 the total shown is 60. Every id in that range must have a config,
			 // and an id of 0 or less gives totals of 0.
			 while(leftID > 0)
			 {
				 EndlessConfig cfg = Singleton<StaticHttpData>.Instance.GetEndless(leftID);
				 leftexp = leftexp + cfg.exp;
				 leftgold = leftgold + cfg.gold;
				 leftID --;
			 }
			
			 // Shows this stage's own reward beside the running total.
			 Txt_Endless.text = string.Format("获得经验：<color={0}>{1}</color>\n累积获得经验：<color={0}>{2}</color>", "#4FDD09", config.exp, leftexp);
			 
			 Txt_Endless.text += string.Format("\n获得金钱：<color={0}>{1}</color>\n累积获得金钱：<color={0}>{2}</color>", "#4FDD09", config.gold, leftgold);
		 }
	}
}
