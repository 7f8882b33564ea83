using System;
using UnityEngine;

namespace Galletor.Hunter.View.Forge
{
	/// <summary>
	/// The forge's sophistication tab panel (prefab "GUI/Forge/Sophistication").
	/// </summary>
	public class SophisticationView : MonoBehaviour
	{
		public void Init() {
			throw new NotImplementedException("forge: sophistication tab");
		}
	}

	/// <summary>
	/// The forge's mosaic tab panel (prefab "GUI/Forge/MosaicView").
	/// </summary>
	public class MosaicView : MonoBehaviour
	{
		public void Init() {
			throw new NotImplementedException("forge: mosaic tab");
		}
	}

	/// <summary>
	/// The forge's compose tab panel (prefab "GUI/Forge/CompoundView").
	/// </summary>
	public class ComposeView : MonoBehaviour
	{
		public void InitChooseView() {
			throw new NotImplementedException("forge: compose tab");
		}
	}
}
