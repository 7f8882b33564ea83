using UnityEngine;

namespace Galletor.Hunter.Framework
{
    public class ControllerBase
    {
        public ControllerBase()
        {
        }
    }
}
namespace Galletor.Hunter.Framework
{
    public class ControllerBase<T> : ControllerBase, IController where T : IView
    {
        public ControllerBase() { }

        /// <summary>
        /// A view of any type other than T throws InvalidCastException.
        /// </summary>
        public void Bind(IView view)
        {
            OnBind((T)view);
        }

        public void Unbind(IView view)
        {
            OnUnbind((T)view);
        }

        private T _view;
        public T View
        {
            get
            {
                // A null or disposed view is recreated on every access. The base CreateView
                // returns default, so subclasses must override it.
                if (_view == null || _view.IsDisposed)
                    _view = CreateView();

                return _view;
            }
            set { _view = value; }
        }

        public bool IsViewAlive
        {
            get
            {
                // This checks liveness without creating a view.
                return !(_view == null || _view.IsDisposed);
            }
        }

        protected virtual void OnBind(T view) { }

        protected virtual void OnUnbind(T view) { }

        protected virtual T CreateView() { return default(T); }
    }
}
