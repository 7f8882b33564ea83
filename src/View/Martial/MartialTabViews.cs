using System;
using UnityEngine;

namespace Galletor.Hunter.View.Martial
{
	/// <summary>
	/// The martial screen's regulating tab ("bottom/RegulatingDetail").
	/// </summary>
	public class RegulatingDetail : MonoBehaviour
	{
		public void Init() {
			throw new NotImplementedException("skills: regulating tab");
		}
	}

	/// <summary>
	/// The martial screen's understand tab ("bottom/GodBody").
	/// </summary>
	public class GodSacrificeView : MonoBehaviour
	{
		public void Init() {
			throw new NotImplementedException("skills: understand tab");
		}
	}
}
