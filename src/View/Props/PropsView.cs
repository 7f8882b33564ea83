using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Dialog;

namespace Galletor.Hunter.View.Props
{
	/// <summary>
	/// The item-tips dialog; its buttons are named as PropsController's button-name constants.
	/// </summary>
	[RequirePrefab ("GUI/Props/PropsView")]
	public class PropsView : DialogBase
	{
	}
}
