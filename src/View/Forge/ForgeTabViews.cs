using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using UnityEngine;
using UnityEngine.UI;

namespace Galletor.Hunter.View.Forge
{
	/// <summary>
	/// The forge's sophistication tab panel (prefab "GUI/Forge/Sophistication").
	/// </summary>
	public class SophisticationView : MonoBehaviour
	{
		public void Init() {
			ForgeTab.Open(gameObject, "sophistication tips");
		}
	}

	/// <summary>
	/// The forge's mosaic tab panel (prefab "GUI/Forge/MosaicView").
	/// </summary>
	public class MosaicView : MonoBehaviour
	{
		public void Init() {
			ForgeTab.Open(gameObject, "mosaic tips");
		}
	}

	/// <summary>
	/// The forge's compose tab panel (prefab "GUI/Forge/CompoundView").
	/// </summary>
	public class ComposeView : MonoBehaviour
	{
		public void InitChooseView() {
			ForgeTab.Open(gameObject, "compose tips");
		}
	}

	/// <summary>
	/// Opens a tab panel with its introduction (forge/&lt;key&gt;).
	/// </summary>
	static class ForgeTab
	{
		public static void Open(GameObject panel, string key) {
			panel.SetActive(true);
			panel.transform.Find("IntroduceTxt").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("forge", key);
		}
	}
}
