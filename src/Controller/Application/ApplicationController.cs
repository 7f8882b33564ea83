using System.Collections;
using Galletor.Hunter.Controller.Common;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Controller.Login;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.Controller.Application
{
	/// <summary>
	/// Starts the game after the game-server login: static tables, then the loading screen closes onto the main screen,
	/// then the start-of-game data.
	/// </summary>
	public class ApplicationController
	{
		private static readonly ApplicationController mInstance = new ApplicationController ();
		public static ApplicationController Instance { get { return mInstance; } }

		public void init ()
		{
			M6Main.Instance.StartCoroutine (run ());
		}

		private IEnumerator run ()
		{
			bool loaded = false;
			StaticHttpData.Instance.Load (() => loaded = true);
			while (!loaded)
				yield return null;
			// The loading screen opens once the login view's exit effect ends, which may be after the tables arrive.
			while (!LoginLoadingController.Instance.IsViewAlive || !LoginLoadingController.Instance.View.IsVisible)
				yield return null;
			// The start-of-game data is asked for once the main screen and its markers are up: its reply sets the HUD and the markers' rules.
			// The bag comes with it, so a claim's full-bag check and the smelt badge see the real bag.
			LoginLoadingController.Instance.Close (() => {
				HUDController.Instance.Show ();
				ShowIconTipsController.Instance.Init ();
				PackageModel.Instance.GetBag ();
			});
		}
	}
}
