using System.Linq;
using Galletor.Hunter.Config;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Model.VO.User;
using Galletor.Hunter.Util;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Galletor.Hunter.Controller.Martial
{
	/// <summary>
	/// The skill tab: skill points with their recovery countdown, the carried skill slots (UserVO.skills in slot
	/// order), the list of skills that can go into an empty slot and the state panel of a carried skill.
	/// </summary>
	public class MartialDetail : MonoBehaviour
	{
		private const string ItemPath = "GUI/Martial/MartialItem";

		public const int SlotCount = 4;

		private int _points;
		private float _ct;
		private int _max;
		private int _recover;
		private int _bring;

		private Transform Slots { get { return transform.FindChild ("Slots"); } }

		private Transform ListPanel { get { return transform.FindChild ("MartialList"); } }

		private Transform StatePanel { get { return transform.FindChild ("MartialState"); } }

		/// <summary> Puts the tab under parent with its slots built once; the list and state panels start hidden. </summary>
		public void ShowMartial (Transform parent)
		{
			if (transform.parent != parent)
				transform.SetParent (parent, false);
			for (int i = Slots.childCount; i < SlotCount; i++)
				DisplayUtils.CreateUiToParent (ItemPath, Slots).name = "Slot" + (i + 1);
			ListPanel.gameObject.SetActive (false);
			StatePanel.gameObject.SetActive (false);
		}

		/// <summary> ct is the seconds left until the next point (0 when full). </summary>
		public void SetSkillPoint (int points, int ct, int max, int recover)
		{
			_points = points;
			_ct = ct;
			_max = max;
			_recover = recover;
			ShowPoints ();
		}

		private void Update ()
		{
			if (_points >= _max || _recover <= 0)
				return;
			int before = (int)System.Math.Ceiling (_ct);
			_ct -= Time.deltaTime;
			if (_ct <= 0) {
				_points++;
				_ct = _points < _max ? _ct + _recover : 0;
				MartialController.Instance.skill_point = _points;
				ShowPoints ();
				SetSkill ();
			} else if ((int)System.Math.Ceiling (_ct) != before)
				ShowPoints ();
		}

		private void ShowPoints ()
		{
			var lang = LanguageSystem.Instance;
			transform.FindChild ("Points").GetComponent<Text> ().text = lang.getReplaceTxt ("martial", "points", _points, _max);
			int s = (int)System.Math.Ceiling (_ct);
			transform.FindChild ("Recover").GetComponent<Text> ().text = _points >= _max ? lang.getText ("martial", "full")
				: lang.getReplaceTxt ("martial", "recover", string.Format ("{0:D2}:{1:D2}", s / 60, s % 60));
		}

		/// <summary> Slot i shows the i-th carried skill (state 1) or is empty (state 0). </summary>
		public void SetSkill ()
		{
			int[] skills = UserModel.Instance.Skills ?? new int[0];
			for (int i = 0; i < SlotCount && i < Slots.childCount; i++) {
				var item = Slots.GetChild (i).GetComponent<MartialItem> ();
				item.transform.FindChild ("choose").gameObject.SetActive (false);
				var skill = i < skills.Length ? StaticHttpData.Instance.GetSkill (skills [i]) : null;
				item.SetMartialItem (this, i + 1, skill == null ? 0 : 1, skill);
			}
		}

		/// <summary>
		/// The skills that can go into slot bring: the first level of every chain not carried yet, state 2 when
		/// the player's level unlocks it, otherwise state 3.
		/// </summary>
		public void SetMartialList (int bring, SkillVO skill)
		{
			_bring = bring;
			StatePanel.gameObject.SetActive (false);
			ListPanel.gameObject.SetActive (true);
			var grid = ListPanel.FindChild ("Grid");
			DisplayUtils.DestoryAllChildren (grid);
			var carried = (UserModel.Instance.Skills ?? new int[0]).Select (id => StaticHttpData.Instance.GetSkill (id)).Where (s => s != null).Select (s => s.ini_id).ToList ();
			foreach (var vo in StaticHttpData.Instance.GetAllSkills ().Where (s => s.id == s.ini_id && !carried.Contains (s.ini_id))) {
				var go = DisplayUtils.CreateUiToParent (ItemPath, grid);
				go.name = vo.id.ToString ();
				go.GetComponent<MartialItem> ().SetMartialItem (this, bring, vo.unlock <= UserModel.Instance.Level ? 2 : 3, vo);
			}
		}

		/// <summary> The carried skill's name, level, description and what its next level needs. </summary>
		public void MartialStatePanel (SkillVO skill, int bring)
		{
			_bring = bring;
			ListPanel.gameObject.SetActive (false);
			StatePanel.gameObject.SetActive (true);
			var lang = LanguageSystem.Instance;
			StatePanel.FindChild ("Name").GetComponent<Text> ().text = skill.name;
			StatePanel.FindChild ("Level").GetComponent<Text> ().text = string.Format ("Lv.{0}", skill.level);
			StatePanel.FindChild ("Desc").GetComponent<Text> ().text = skill.desc;
			var next = skill.next_id == 0 ? null : StaticHttpData.Instance.GetSkill (skill.next_id);
			StatePanel.FindChild ("Next").GetComponent<Text> ().text = next == null ? lang.getText ("martial", "max")
				: lang.getReplaceTxt ("martial", "next", next.unlock, skill.levelup_misc);
			var up = StatePanel.FindChild ("LevelUpBtn").GetComponent<Button> ();
			up.gameObject.SetActive (next != null);
			up.onClick.RemoveAllListeners ();
			up.onClick.AddListener (() => LevelUp (skill));
		}

		/// <summary>
		/// Puts the carried skill up a level (Skill.levelUp). The reply's user holds the points left and the next level's
		/// id in the skill's slot; a refusal (points, level) shows the server's message.
		/// </summary>
		private void LevelUp (SkillVO skill)
		{
			WWWForm wf = new WWWForm ();
			wf.AddField ("skillId", skill.id);
			HTTP.JsonAct (UrlConfig.SKILL_LEVELUP, wf, ret => {
				if (ret.code != 0)
					return;
				UserModel.Instance.SetUserVO (ret.data ["user"].GetType<UserVO> ());
				SetSkill ();
				Slots.GetChild (_bring - 1).FindChild ("choose").gameObject.SetActive (true);
				MartialStatePanel (StaticHttpData.Instance.GetSkill (skill.next_id), _bring);
			}, true, true);
		}

		/// <summary> Carries skill id in the slot the list was opened for (Skill.bring), then redraws the slots. </summary>
		public void LoadSkill (int id)
		{
			WWWForm wf = new WWWForm ();
			wf.AddField ("skillId", id);
			wf.AddField ("pos", _bring);
			HTTP.JsonAct (UrlConfig.SKILL_BRING, wf, ret => {
				if (ret.code != 0)
					return;
				ListPanel.gameObject.SetActive (false);
				UserModel.Instance.SetUserVO (ret.data ["user"].GetType<UserVO> ());
				SetSkill ();
			}, true, true);
		}
	}
}
