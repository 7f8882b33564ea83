namespace Galletor.Hunter.View.Recharge
{
    /// <summary>
    /// The recharge screen under the SceneLayer (RechargeController.Init).
    /// </summary>
    [RequirePrefab("GUI/Recharge/RechargeView")]
    public class RechargeView : SceneBase
    {
    }
}
