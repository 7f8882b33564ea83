using Galletor.Hunter.Framework;
using UnityEngine;
using UnityEngine.UI;

namespace Galletor.Hunter.View.Package
{
	/// <summary>
	/// The bag screen; PackageController fills the grid and binds the buttons.
	/// </summary>
	[RequirePrefab ("GUI/Package/PackageView")]
	public class PackageView : SceneBase
	{
		public Text text;

		public ScrollRect SRect;

		public Button buildBtn;

		public Button smeltingBtn;

		public Button LeftBtn;

		public Button RightBtn;

		public Text PageText;

		public GameObject Grid;
	}
}
