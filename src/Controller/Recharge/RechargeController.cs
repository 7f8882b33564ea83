using Galletor.Hunter.View.Recharge;

namespace Galletor.Hunter.Controller.Recharge
{
    /// <summary>
    /// Recharge (充值) screen, opened from the HUD recharge buttons.
    /// </summary>
    public class RechargeController : BasicSceneController<RechargeView>
    {
        private static readonly RechargeController mInstance = new RechargeController();

        public static RechargeController Instance { get { return mInstance; } }

        public void Init()
        {
            Show();
        }
    }
}
