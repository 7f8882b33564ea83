using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Util;
using UnityEngine.UI;

namespace Galletor.Hunter.View.Attribute
{
	/// <summary>
	/// Shown after an artifact reached a new tier: the tier's name, level and stats.
	/// </summary>
	[RequirePrefab ("GUI/Attribute/ArtifactAdvanceDialog")]
	public class ArtifactAdvanceDialog : DialogBase
	{
		public Text Txt_Name;

		public Text Txt_Stats;

		public Button Btn_Ok;

		public void Init (int artifactId)
		{
			var vo = StaticHttpData.Instance.GetArtifact (artifactId);
			Txt_Name.text = string.Format ("{0} Lv.{1}", vo.name, vo.level);
			Txt_Stats.text = LanguageSystem.Instance.getReplaceTxt ("attribute", "stats", vo.hp, vo.mp, vo.attack, vo.armor, vo.hit, vo.dodge, vo.crit, vo.uncrit);
			Btn_Ok.onClick.AddListener (close);
		}
	}
}
