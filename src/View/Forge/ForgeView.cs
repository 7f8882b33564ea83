using Galletor.Hunter.Controller.Forge;
using Galletor.Hunter.Framework;
using Galletor.Hunter.View.Attribute;
using UnityEngine;
using UnityEngine.UI;

namespace Galletor.Hunter.View.Forge
{
	/// <summary>
	/// The forge screen: five tabs and the panel below them.
	/// </summary>
	[RequirePrefab ("GUI/Forge/ForgeView")]
	public class ForgeView : SceneBase
	{
		public Button Streng_Btn;

		public Button Advance_Btn;

		public Button Mosaic_Btn;

		public Button Change_Btn;

		public Button Compose_Btn;

		public GameObject ButtomPanel;

		public PowerNumView PowerNum;

		/// <summary> Drives the controller's effect timer, which only fires when exec'd. </summary>
		private void Update ()
		{
			var timer = ForgeController.Instance._Timer;
			if (timer != null)
				timer.exec (Time.time);
		}
	}
}
