namespace Galletor.Hunter.Controller.Common
{
	/// <summary>
	/// Game-server reply filter; the version check is off until the game-server login starts.
	/// </summary>
	public class FilterController
	{
		private static readonly FilterController mInstance = new FilterController ();
		public static FilterController Instance { get { return mInstance; } }

		public bool NeedCheckVersion;

		public void Initialize ()
		{
			NeedCheckVersion = true;
		}
	}
}
