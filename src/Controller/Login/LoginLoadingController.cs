/*
 * Shows a loading bar that creeps forward by a random 0 to 2 per tick while registered with
 * TimeManager, holding at 99 or above until Close. Close unregisters the tick, sets the bar to
 * 100, and closes the scene and runs the callback on the next frame.
 */
using System;
using Galletor.Hunter.Controller.Login;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.View.Login;
using UnityEngine;

namespace Galletor.Hunter.Controller.Login {
	public class LoginLoadingController : BasicSceneController<LoginLoadingView>, ITick {
		private static readonly LoginLoadingController mInstance = new LoginLoadingController();
		private int _curProgress;
		private int _curStatus;

		public override void Show() {
			TimeManager.Instance.RegisterTick(this);
			_curStatus = 1;
			_curProgress = 0;
			base.Show();
		}

		public void Close (Action callback)
		{
			TimeManager.Instance.UnRegisterTick (this);
			_curProgress = 100;
			this.View.SetProgress (_curProgress);
			M6Main.Instance.ExecuteAtNextFrame (()=>{
				base.Close();
				callback.Invoke();
			});
		}

		public void SetStatus (int status){
			_curStatus = status;
		}

		public void Tick(float deltatime) {
			// Below 1 the bar pauses. Show sets 1, and SetStatus can change it.
			if(_curStatus < 1){
				return;
			}
			if(_curProgress >= 99){
				return;
			}
			_curProgress += UnityEngine.Random.Range(0, 3);
			this.View.SetProgress(_curProgress);
		}

		public static LoginLoadingController Instance {
			get {
				return mInstance;
			}
		}
	}
}
