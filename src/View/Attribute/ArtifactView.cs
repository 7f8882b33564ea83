using System;
using Galletor.Hunter.Controller.Attribute;
using Galletor.Hunter.Framework;
using UnityEngine.UI;

namespace Galletor.Hunter.View.Attribute
{
	/// <summary>
	/// Advancing an artifact (mount, likewise, eternal).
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

		public ArtifactType Type;

		public void Show (ArtifactType type)
		{
			throw new NotImplementedException ("artifact: advance an artifact");
		}

		public void UpdateArtifact (bool changed)
		{
			throw new NotImplementedException ("artifact: advance an artifact");
		}
	}
}
