using Galletor.Hunter.Framework;
using UnityEngine.UI;

namespace Galletor.Hunter.View.Martial
{
	/// <summary>
	/// The skills screen with its three tabs (children bottom/MartialDetail, bottom/RegulatingDetail, bottom/GodBody).
	/// </summary>
	[RequirePrefab ("GUI/Martial/MartialView")]
	public class MartialView : SceneBase
	{
		public Button martialBtn;

		public Button RegulatingBtn;

		public Button UnderstandBtn;
	}
}
