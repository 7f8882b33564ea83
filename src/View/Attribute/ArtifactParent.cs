using System;
using UnityEngine;

namespace Galletor.Hunter.View.Attribute
{
	/// <summary>
	/// Holds the artifact model shown by UI3DCamera.
	/// </summary>
	public class ArtifactParent : MonoBehaviour
	{
		public void ShowArtifact (string wname, Vector3 position, Quaternion rotation, int moveTo)
		{
			throw new NotImplementedException ("artifact: show the artifact model");
		}
	}
}
