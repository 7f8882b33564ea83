using System.Collections;
using Galletor.Hunter.Controller.Common;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Controller.Login;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.Controller.Application
{
	/// <summary>
	/// Starts the game after the game-server login: static tables, then the start-of-game data,
	/// then the loading screen closes onto the main screen.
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
			ShowIconTipsController.Instance.Init ();
			// The loading screen opens once the login view's exit effect ends, which may be after the tables arrive.
			while (!LoginLoadingController.Instance.IsViewAlive || !LoginLoadingController.Instance.View.IsVisible)
				yield return null;
			LoginLoadingController.Instance.Close (HUDController.Instance.Show);
		}
	}
}
