using System;
using Galletor.Hunter.Framework.Common;

namespace Galletor.Hunter.Controller.Recharge
{
    /// <summary>
    /// Recharge (充值) screen, opened from the HUD recharge buttons.
    /// </summary>
    public class RechargeController : Singleton<RechargeController>
    {
        public void Init()
        {
            throw new NotImplementedException("recharge: open the recharge screen");
        }
    }
}
