using Galletor.Hunter.Framework;
using UnityEngine;
using UnityEngine.UI;

namespace Galletor.Hunter.View.Smelt
{
	/// <summary>
	/// The smelt screen: six slots, the points and the result panel.
	/// </summary>
	[RequirePrefab ("GUI/Smelt/SmeltView")]
	public class SmeltView : SceneBase
	{
		public Button ChangeViewButton;

		public Button FillButton;

		public Button SmeltButton;

		public GameObject SmeltMartialPanel;

		public Text SmeltNumText;

		public GameObject SmeltResult;
	}
}
