using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Platform;
using Galletor.Hunter.View.Recharge;
using LitJson;

namespace Galletor.Hunter.Controller.Recharge
{
    /// <summary>
    /// Recharge (充值) screen, opened from the HUD recharge buttons: the goods on sale, each paid through the channel.
    /// </summary>
    public class RechargeController : BasicSceneController<RechargeView>
    {
        private static readonly RechargeController mInstance = new RechargeController();

        public static RechargeController Instance { get { return mInstance; } }

        public void Init()
        {
            Show();
            HTTP.JsonAct(MpassportController.Instance().PayListPath, null, ret =>
            {
                if (!ret.IsError && IsViewAlive)
                    View.SetGoods(ret.data["list"].GetType<RechargeVO[]>(), Pay);
            }, true, true);
        }

        /// <summary>
        /// The channel's answer goes to the screen; diamonds come only from the server, after it hears from the channel.
        /// </summary>
        private void Pay(RechargeVO goods)
        {
            MpassportController.Instance().Pay(goods, (paid, answer) =>
                TopMsgController.Instance.showMsg(paid ? "支付完成，钻石将在到账后发放" : "支付未完成：" + answer));
        }
    }
}
