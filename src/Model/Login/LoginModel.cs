using System;
using System.Linq;
using Galletor.Hunter.Model.VO;
using Galletor.Hunter.Model.Systemsetting;

namespace Galletor.Hunter.Model.Login
{
	/// <summary>
	/// The passport's server list, the chosen server and the signed-in passport session.
	/// </summary>
	public class LoginModel
	{
		private static readonly LoginModel mInstance = new LoginModel ();
		public static LoginModel Instance { get { return mInstance; } }

		private SppServerItem mCurrentServer;

		/// <summary>
		/// Raised when CurrentServer changes, so the login view can show it.
		/// </summary>
		public event Action CurrentServerChanged;

		public SppIndex ServerIndex { get; private set; }

		public SppPuinfo Puinfo { get; set; }

		public SppServerItem CurrentServer {
			get { return mCurrentServer; }
			set {
				mCurrentServer = value;
				if (CurrentServerChanged != null)
					CurrentServerChanged ();
			}
		}

		/// <summary>
		/// Keeps the index and picks the server used last if it is still listed, else the default one.
		/// </summary>
		public void setDefaultServer (SppIndex index)
		{
			ServerIndex = index;
			SppServerItem[] list = index.serverList ?? new SppServerItem[0];
			CurrentServer = list.FirstOrDefault (vo => vo.serverId == SystemSettingModel.Instance.lastServer)
				?? list.FirstOrDefault (vo => vo.serverId == index.defaultServerId)
				?? index.defaultServer;
		}
	}
}
