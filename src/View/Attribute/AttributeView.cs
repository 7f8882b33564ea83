using System;
using Galletor.Hunter.Controller.Attribute;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Model.Attribute;
using UnityEngine.UI;

namespace Galletor.Hunter.View.Attribute
{
	/// <summary>
	/// My or another player's attributes, equipment and artifacts.
	/// </summary>
	[RequirePrefab ("GUI/Attribute/AttributeView")]
	public class AttributeView : SceneBase
	{
		public Button Btn_Advance;

		public Button Btn_Close;

		public ArtifactType CurType;

		public void Show (ArtifactType type, AttrUserInfoVO info)
		{
			throw new NotImplementedException ("attribute: view my or another player's attributes");
		}

		public void UpdateGodHead ()
		{
			throw new NotImplementedException ("god head: equip the god head");
		}
	}
}
