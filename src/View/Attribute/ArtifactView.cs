/*
 * Shows the advance screen for one artifact kind. Show stores the kind, opens the scene, sets the
 * auto buttons from ArtifactController and draws the data. UpdateArtifact picks the worn id and
 * the progress for the kind from UserModel, looks the tier up in StaticHttpData and counts the
 * held materials in PackageModel. Exactly one of the start and stop auto-advance buttons is shown
 * at a time.
 */
using Galletor.Hunter.Controller.Attribute;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Util;
using UnityEngine.UI;

namespace Galletor.Hunter.View.Attribute
{
	/// <summary>
	/// Advancing an artifact (mount, likewise, eternal): its tier, progress and material cost.
	/// </summary>
	[RequirePrefab ("GUI/Attribute/ArtifactView")]
	public class ArtifactView : SceneBase
	{
		public Button Btn_Return;

		public Button Btn_Advance;

		public Button Btn_AutoAdvance;

		public Button Btn_StopAutoAdvance;

		public Button Btn_DiamondAdvance;

		public Toggle Toggle_AutoBuy;

		public Text Txt_Name;

		public Text Txt_Level;

		public Text Txt_Progress;

		public Text Txt_Consume;

		public ArtifactType Type;

		protected override void Awake ()
		{
			base.Awake ();
			Toggle_AutoBuy.transform.FindChild ("Label").GetComponent<Text> ().text = LanguageSystem.Instance.getText ("artifact", "AdvanceAutoLabel");
			Btn_AutoAdvance.onClick.AddListener (() => SetAuto (true));
			Btn_StopAutoAdvance.onClick.AddListener (() => SetAuto (false));
		}

		public void Show (ArtifactType type)
		{
			Type = type;
			Show ();
			SetAuto (ArtifactController.Instance.IsAutoAdvance);
			UpdateArtifact (false);
		}

		public void UpdateArtifact (bool changed)
		{
			var lang = LanguageSystem.Instance;
			// Only mount and likewise are matched; any other kind reads the eternal id.
			int id = Type == ArtifactType.mount ? UserModel.Instance.Mount : Type == ArtifactType.likewise ? UserModel.Instance.Likewise : UserModel.Instance.Eternal;
			var vo = StaticHttpData.Instance.GetArtifact (id);
			var values = UserModel.Instance.ArtifactValues;
			// Progress is 0 while ArtifactValues is null, and it follows the same mount, likewise,
			// else eternal choice as the id.
			int sch = values == null ? 0 : Type == ArtifactType.mount ? values.mountsch : Type == ArtifactType.likewise ? values.likewisesch : values.eternalsch;
			Txt_Name.text = vo == null ? "" : vo.name;
			Txt_Level.text = vo == null ? "" : string.Format ("Lv.{0}", vo.level);
			Txt_Progress.text = lang.getReplaceTxt ("artifact", "progress", sch);
			// An unknown tier, or one whose item_id is 0, needs no material, so the consume text
			// is cleared.
			if (vo != null && vo.item_id != 0) {
				var item = StaticHttpData.Instance.GetItem (vo.item_id);
				// Both material ids count toward what is held: with 4 of item_id and 2 of
				// item2_id, 6 is shown against item_num.
				int have = PackageModel.Instance.GetItemNumById (vo.item_id, true) + PackageModel.Instance.GetItemNumById (vo.item2_id, true);
				Txt_Consume.text = lang.getReplaceTxt ("GodHeadView", "consume", item.name, have, vo.item_num);
			} else
				Txt_Consume.text = "";
			// Once the controller has stopped auto advance, each redraw swaps the stop button back
			// for the start button.
			if (!ArtifactController.Instance.IsAutoAdvance)
				SetAuto (false);
		}

		private void SetAuto (bool on)
		{
			Btn_AutoAdvance.gameObject.SetActive (!on);
			Btn_StopAutoAdvance.gameObject.SetActive (on);
		}
	}
}
