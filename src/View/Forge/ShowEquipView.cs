using System;
using Galletor.Hunter.Model.Package;
using UnityEngine;

namespace Galletor.Hunter.View.Forge
{
	/// <summary>
	/// The strengthen/advance panel of the forge for one chosen piece.
	/// </summary>
	public class ShowEquipView : MonoBehaviour
	{
		public void SetStrengInfo (PackageInfoVO item)
		{
			throw new NotImplementedException ("forge: strengthen an equipped piece");
		}

		public void SetAdvanceInfo (PackageInfoVO item)
		{
			throw new NotImplementedException ("forge: advance an equipped piece");
		}
	}
}
