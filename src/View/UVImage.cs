using UnityEngine;
using UnityEngine.UI;

namespace Galletor.Hunter.View
{
	/// <summary>
	/// Shows one cell of a sheet of equal cells (Columns x Rows, read left to right, top to bottom) on the RawImage.
	/// </summary>
	public class UVImage : MonoBehaviour
	{
		public int Columns = 10;

		public int Rows = 1;

		public void SetCur (int cur)
		{
			var w = 1f / Columns;
			var h = 1f / Rows;
			GetComponent<RawImage> ().uvRect = new Rect (cur % Columns * w, 1f - (cur / Columns % Rows + 1) * h, w, h);
		}
	}
}
