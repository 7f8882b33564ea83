using Galletor.Hunter.Framework.Dialog;

namespace Galletor.Hunter.View.Dialog
{
    /// <summary>
    /// VIP privileges (VIP特权): opened from the HUD head button and from the VIP level-up dialog. Tapping the mask closes it.
    /// </summary>
    [RequirePrefab("GUI/Dialog/VipDialog")]
    public class VipDialog : DialogBase
    {
        protected override void Awake()
        {
            base.Awake();
            isClickMaskClose = true;
        }
    }
}
