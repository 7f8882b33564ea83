using Galletor.Hunter.Framework.Dialog;

namespace Galletor.Hunter.View.Dialog
{
    /// <summary>
    /// First recharge gift (首充礼包): opened from the HUD first-recharge button. Tapping the mask closes it.
    /// </summary>
    [RequirePrefab("GUI/Dialog/FirstRechargeDialog")]
    public class FirstRechargeDialog : DialogBase
    {
        protected override void Awake()
        {
            base.Awake();
            isClickMaskClose = true;
        }
    }
}
