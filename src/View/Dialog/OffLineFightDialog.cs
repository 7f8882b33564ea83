using Galletor.Hunter.Framework.Dialog;

namespace Galletor.Hunter.View.Dialog
{
    /// <summary>
    /// Off-line fight (离线战斗) gains: opened after initGame when no tutorial runs. Tapping the mask closes it.
    /// </summary>
    [RequirePrefab("GUI/Dialog/OffLineFightDialog")]
    public class OffLineFightDialog : DialogBase
    {
        protected override void Awake()
        {
            base.Awake();
            isClickMaskClose = true;
        }
    }
}
