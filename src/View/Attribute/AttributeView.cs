/*
 * Shows a player's attribute panel. Show stores the info and, when the uid is the player's own,
 * loads it into the user, equipment, bag and god head models. It then binds the buttons once,
 * hides the sibling scenes, opens the scene, shows the role on a UI3DCamera and draws. Redraw
 * fills the name, stats and ten equipment slots, then the artifact or god head panel for CurType.
 * The bound listeners read _info and CurType only when clicked, so a later Show with other info
 * reuses them unchanged.
 */
using System;
using System.Collections.Generic;
using Galletor.Hunter.Controller.Attribute;
using Galletor.Hunter.Controller.Equipment;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.Attribute;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Equipment;
using UnityEngine;
using UnityEngine.UI;

namespace Galletor.Hunter.View.Attribute
{
	/// <summary>
	/// My or another player's attributes, equipment and artifacts. Tabs/&lt;ArtifactType&gt; switch the panel;
	/// Equips/&lt;part&gt; open the equipment dialog and GodHead/* lead to the god head (own panel only).
	/// It hides the other scenes (the artifact and god-head screens return here). One's own panel reloads
	/// the bag (the equipment and material counts read it); another player's panel shows the hidden
	/// scenes again when it closes.
	/// </summary>
	[RequirePrefab ("GUI/Attribute/AttributeView")]
	public class AttributeView : SceneBase
	{
		public Button Btn_Advance;

		public Button Btn_Close;

		public ArtifactType CurType;

		/// <summary>
		/// Set by Show; IsMine and every draw read it, so Show must run before any redraw or click.
		/// </summary>
		private AttrUserInfoVO _info;

		/// <summary>
		/// Keeps Bind from adding listeners again when Show runs a second time.
		/// </summary>
		private bool _bound;

		/// <summary>
		/// Scenes hidden while another player's panel is open, turned back on by Close; on one's
		/// own panel the list stays empty.
		/// </summary>
		private readonly List<GameObject> _covered = new List<GameObject> ();

		/// <summary>
		/// The three parts a god head wears; each has a field of the same name in
		/// GodHeadVO.GodHeadEquips, read by reflection.
		/// </summary>
		private static readonly EquipmentPart[] GodHeadParts = { EquipmentPart.weapon, EquipmentPart.clothe, EquipmentPart.belt };

		private bool IsMine { get { return _info.user.uid == UserModel.Instance.Uid; } }

		public void Show (ArtifactType type, AttrUserInfoVO info)
		{
			CurType = type;
			_info = info;
			if (IsMine) {
				UserModel.Instance.SetUserVO (info.user);
				UserModel.Instance.SetEquips (info.equip);
				PackageModel.Instance.GetBag ();
				// A god head at level 0 is not stored in the controller.
				if (info.godHoodInfo != null && info.godHoodInfo.godHood.lv > 0)
					GodHeadController.Instance.GodHead = info.godHoodInfo;
			}
			Bind ();
			// Every active sibling under the same parent is hidden, but they are remembered only
			// for another player's panel.
			foreach (Transform scene in CachedTransform.parent)
				if (scene != CachedTransform && scene.gameObject.activeSelf) {
					if (!IsMine)
						_covered.Add (scene.gameObject);
					scene.gameObject.SetActive (false);
				}
			Show ();
			var camera = FindObjectOfType<UI3DCamera> ();
			if (camera != null)
				camera.ShowRole (info.user.sex, this);
			Redraw ();
		}

		public override void Close ()
		{
			// Destroyed scenes compare equal to null in Unity and are skipped.
			foreach (var scene in _covered)
				if (scene != null)
					scene.SetActive (true);
			base.Close ();
		}

		protected override void OnHide ()
		{
			base.OnHide ();
			// The role is taken off the shared camera under this view as its owner.
			var camera = FindObjectOfType<UI3DCamera> ();
			if (camera != null)
				camera.HideRole (this);
		}

		public void UpdateGodHead ()
		{
			_info.godHoodInfo = GodHeadController.Instance.GodHead;
			ShowGodHeadPanel ();
		}

		private void Bind ()
		{
			if (_bound)
				return;
			_bound = true;
			// Each enum value needs a button at Tabs/<name>; the copy in type gives each lambda
			// its own value instead of the loop variable.
			foreach (ArtifactType t in Enum.GetValues (typeof(ArtifactType))) {
				var type = t;
				Child ("Tabs/" + type).GetComponent<Button> ().onClick.AddListener (() => {
					CurType = type;
					Redraw ();
					// Switching to the god head tab on one's own unlocked god head asks the server
					// again and redraws the panel with the answer.
					if (type == ArtifactType.godhead && IsMine && _info.godHoodInfo != null && _info.godHoodInfo.godHood.lv > 0)
						AttributeController.Instance.RequestGodHeadInfo (data => {
							GodHeadController.Instance.GodHead = data.GetType<GodHeadVO> ();
							UpdateGodHead ();
						});
				});
			}
			// Parts are taken as the ints 0 to 9, and each needs a button at Equips/<part>.
			for (int i = 0; i < 10; i++) {
				var part = (EquipmentPart)i;
				Child ("Equips/" + part).GetComponent<Button> ().onClick.AddListener (() => OnEquipClick (part));
			}
			foreach (var p in GodHeadParts) {
				var part = p;
				Child ("GodHead/Equips/" + part).GetComponent<Button> ().onClick.AddListener (() => {
					if (IsMine && _info.godHoodInfo.godHood.lv > 0)
						DialogSystem.Instance.Show (EquipmentDialog.CreateEquip (part, vo => AttributeController.Instance.EquipGodHead (vo.PackageInfo, 0)));
				});
			}
			Child ("GodHead/UnlockBtn").GetComponent<Button> ().onClick.AddListener (() =>
				AttributeController.Instance.UnlockGodHead (data => AttributeController.Instance.Show (ArtifactType.godhead)));
			Child ("GodHead/EnterBtn").GetComponent<Button> ().onClick.AddListener (() =>
				AttributeController.Instance.ShowGodHeadAdvance (_info.godHoodInfo));
		}

		private void OnEquipClick (EquipmentPart part)
		{
			if (!IsMine)
				return;
			// After fitting, the panel is reopened on the current tab so the new piece shows.
			DialogSystem.Instance.Show (EquipmentDialog.CreateEquip (part, vo => EquipmentController.Instance.Fitup (part, vo, () => AttributeController.Instance.Show (CurType))));
		}

		private void Redraw ()
		{
			var user = _info.user;
			var lang = LanguageSystem.Instance;
			Text ("Name", user.name);
			Text ("Level", string.Format ("Lv.{0}", user.lv));
			Text ("Power", user.MilitaryPower.ToString ());
			Text ("Stats", lang.getReplaceTxt ("attribute", "stats", user.hp, user.mp, user.attack, user.armor, user.hit, user.dodge, user.crit, user.uncrit));
			for (int i = 0; i < 10; i++) {
				var part = (EquipmentPart)i;
				// The Equips type must have a field named after each part; part weapon reads the
				// field weapon.
				var field = typeof(Equips).GetField (part.ToString ());
				var piece = _info.equip == null ? null : (PackageInfoVO)field.GetValue (_info.equip);
				// An empty slot, or one whose item isn't found, shows the empty text; a piece at
				// level 3 shows its name followed by +3, and a level 0 piece shows only its name.
				Text ("Equips/" + part + "/Name", piece == null || piece.ItemVO == null ? lang.getText ("attribute", "empty")
					: piece.ItemVO.name + (piece.level > 0 ? " +" + piece.level : ""));
			}
			bool artifact = CurType == ArtifactType.mount || CurType == ArtifactType.likewise || CurType == ArtifactType.eternal;
			Child ("Artifact").gameObject.SetActive (artifact);
			Child ("GodHead").gameObject.SetActive (CurType == ArtifactType.godhead);
			// Advance shows only on one's own panel, on an artifact tab, when an artifact of that
			// kind is worn (id not 0).
			Btn_Advance.gameObject.SetActive (artifact && IsMine && ArtifactId (CurType) != 0);
			if (artifact) {
				var vo = StaticHttpData.Instance.GetArtifact (ArtifactId (CurType));
				Text ("Artifact/Name", vo == null ? lang.getText ("attribute", "no artifact") : vo.name);
				Text ("Artifact/Level", vo == null ? "" : string.Format ("Lv.{0}", vo.level));
			}
			if (CurType == ArtifactType.godhead)
				ShowGodHeadPanel ();
		}

		private void ShowGodHeadPanel ()
		{
			// Without god head info a fresh GodHeadVO is drawn, which counts as locked when its
			// level is below 1.
			var head = _info.godHoodInfo ?? new GodHeadVO ();
			bool locked = head.godHood.lv < 1;
			Text ("GodHead/Level", locked ? LanguageSystem.Instance.getText ("attribute", "godhead locked") : string.Format ("Lv.{0}", head.godHood.lv));
			Text ("GodHead/Star", locked ? "" : LanguageSystem.Instance.getReplaceTxt ("attribute", "stars", head.godHood.star));
			Text ("GodHead/Power", head.Power.ToString ());
			foreach (var part in GodHeadParts) {
				var piece = head.equip == null ? null : (PackageInfoVO)typeof(GodHeadVO.GodHeadEquips).GetField (part.ToString ()).GetValue (head.equip);
				Text ("GodHead/Equips/" + part + "/Name", piece == null || piece.ItemVO == null ? LanguageSystem.Instance.getText ("attribute", "empty") : piece.ItemVO.name);
			}
			// Unlock shows for a locked god head and Enter for an unlocked one; neither shows on
			// another player's panel.
			Child ("GodHead/UnlockBtn").gameObject.SetActive (locked && IsMine);
			Child ("GodHead/EnterBtn").gameObject.SetActive (!locked && IsMine);
		}

		private int ArtifactId (ArtifactType type)
		{
			var user = _info.user;
			// Any type other than mount and likewise reads eternal.
			return type == ArtifactType.mount ? user.mount : type == ArtifactType.likewise ? user.likewise : user.eternal;
		}

		private Transform Child (string path)
		{
			return CachedTransform.FindChild (path);
		}

		private void Text (string path, string text)
		{
			Child (path).GetComponent<Text> ().text = text;
		}
	}
}
