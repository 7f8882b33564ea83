using Galletor.Hunter.Config;
using Galletor.Hunter.Util;
using UnityEngine;
using UnityEngine.UI;

namespace Galletor.Hunter.View.Martial
{
	/// <summary>
	/// The martial screen's regulating tab ("bottom/RegulatingDetail").
	/// </summary>
	public class RegulatingDetail : MonoBehaviour
	{
		/// <summary> Opens the tab under the name of its system (Meridian). </summary>
		public void Init() {
			gameObject.SetActive(true);
			transform.FindChild("Title").GetComponent<Text>().text = StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.Meridian).system;
		}
	}

	/// <summary>
	/// The martial screen's understand tab ("bottom/GodBody").
	/// </summary>
	public class GodSacrificeView : MonoBehaviour
	{
		/// <summary> Opens the tab under the name of its system (GodSacrifice). </summary>
		public void Init() {
			gameObject.SetActive(true);
			transform.FindChild("Title").GetComponent<Text>().text = StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.GodSacrifice).system;
		}
	}
}
