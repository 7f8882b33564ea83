using System;
using Galletor.Hunter.Model.Package;
using UnityEngine;

namespace Galletor.Hunter.View.Smelt
{
	/// <summary>
	/// One smelt slot; it keeps SmeltController's choose list in step with what it holds.
	/// </summary>
	public class SmeltItemDetail : MonoBehaviour
	{
		private PackageInfoVO _item;

		public bool hasItem ()
		{
			return _item != null;
		}

		public void SetButton ()
		{
			throw new NotImplementedException ("smelt: smelt equipment into smelt points");
		}

		public void SetItem (PackageInfoVO item)
		{
			throw new NotImplementedException ("smelt: smelt equipment into smelt points");
		}

		public void DestoryItem ()
		{
			throw new NotImplementedException ("smelt: smelt equipment into smelt points");
		}
	}
}
