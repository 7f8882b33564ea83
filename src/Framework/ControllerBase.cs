/*
 * Base class for controllers that hold their view only through a WeakReference, so the controller
 * never keeps the view alive. Reading View recreates it through CreateView whenever the reference
 * is dead or the view reports IsDisposed; the base CreateView returns null. Bind stores the view
 * and then calls OnBind. Unbind calls OnUnbind while View is still set, and only then clears the
 * reference.
 */
using System;

namespace Galletor.Hunter.Framework
{
    /// <summary>
    /// Controller 通用基类，自动建立Controller、View 之间的关系
    /// </summary>
    public abstract partial class ControllerBase<T> : IController, IController<T> where T : class, IView
    {
        /// <summary>
        /// 此处必须使用WeakReference，原因是由于正常流程：Controller → View → ViewObject → ViewScript → Controller
        /// 会导致View对象永远存在（这些对象没有正常没销毁，才是问题，本机制就是为了解决这个问题而制定的）
        /// </summary>
        private readonly WeakReference mViewReference = new WeakReference(null);

        protected ControllerBase()
        {
        }

        public bool IsViewAlive
        {
            get
            {
                // The cast only runs when IsAlive is true; a dead target short-circuits the check
                // before the cast.
                if (mViewReference.IsAlive == false || ((IView)(mViewReference.Target)).IsDisposed == true)
                {
                    return false;
                }

                return true;
            }
        }

        public T View
        {
            get
            {
                if (IsViewAlive == false)
                {
                    mViewReference.Target = CreateView();
                }

                return (T)mViewReference.Target;
            }
            protected set
            {
                mViewReference.Target = value;
            }
        }

        /// <summary>
        /// 绑定视图并且双向建立连接（委托给实现类实现逻辑）
        /// </summary>
        /// <param name="view">视图</param>
        public void Bind(IView view)
        {
            Bind((T)view);
        }

        public void Unbind(IView view)
        {
            Unbind((T)view);
        }


        public void Bind(T view)
        {
            View = view;
            OnBind(view);
        }

        public void Unbind(T view)
        {
            OnUnbind(view);
            View = null;
        }

        protected virtual T CreateView()
        {
            return null;
        }
        protected virtual void OnBind(T view)
        {

        }

        protected virtual void OnUnbind(T view)
        {

        }
    }
}
