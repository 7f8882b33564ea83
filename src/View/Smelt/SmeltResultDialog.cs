using System;
using Galletor.Hunter.Model.Package;
using UnityEngine;

namespace Galletor.Hunter.View.Smelt
{
	/// <summary>
	/// Shows the points and items a smelt gave.
	/// </summary>
	public class SmeltResultDialog : MonoBehaviour
	{
		public void Init (int point, PackageInfoVO[] items)
		{
			throw new NotImplementedException ("smelt: smelt equipment into smelt points");
		}
	}
}
