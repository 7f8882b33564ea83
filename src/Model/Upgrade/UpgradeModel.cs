namespace Galletor.Hunter.Model.Upgrade
{
	/// <summary>
	/// Version state from the passport's server list.
	/// </summary>
	public class UpgradeModel
	{
		private static readonly UpgradeModel mInstance = new UpgradeModel ();
		public static UpgradeModel Instance { get { return mInstance; } }

		/// <summary>
		/// The newest client version the passport reports.
		/// </summary>
		public string lastVersion;

		public void clean ()
		{
			lastVersion = null;
		}
	}
}
