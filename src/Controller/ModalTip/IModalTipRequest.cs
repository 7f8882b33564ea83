using System;

namespace Galletor.Hunter.Controller.ModalTip
{
    /// <summary>
    /// Tip priority; a higher value is shown first.
    /// </summary>
    public enum Priority
    {
        Low,
        Normal,
        High
    }

    public interface IModalTipRequest
    {
        Priority Priority { get; }

        void Show(Action onClosed);
    }
}
