/*
 * Controller base for dialogs: Show runs the base show and then hands View, created on demand by
 * CreateView, to DialogSystem; CreateView links the new view back to this controller.
 */
using Galletor.Framework.Log;

namespace Galletor.Hunter.Framework.Dialog
{
    public class DialogBaseController<T> : MonoViewController<T>
        where T : DialogBase
    {
        public override void Show()
        {
            base.Show();
            DialogSystem.Instance.Show(View);
        }

        protected override T CreateView()
        {
            var request = MonoView.Create<T>();
            T view = request.View;
            view.Controller = this;
            return request.View;
        }
    }
}
