/*
 * Base controller for a MonoView type T: it creates its view from the prefab declared on T and
 * shows or hides that view. Show with a callback reuses a live view or waits for a
 * CreateViewRequest to finish, gives the view this controller, shows it and then runs the
 * callback.
 */
using System;
using System.Collections;
using UnityEngine;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Log;
using Galletor.Hunter.Framework.Manager;

namespace Galletor.Hunter.Framework
{
    /// <summary>
    /// 描述一个unity界面控制器
    /// </summary>
    public abstract class MonoViewController<T> : ControllerBase<T> where T : MonoView
    {
        protected MonoViewController() { }

        public virtual void Show()
        {
            View.Show();
        }

        public virtual void Hide()
        {
            View.Hide();
        }

        public virtual void Show(Action callback)
        {
            M6Main.Instance.StartCoroutine(CreateViewAsync(() =>
            {
                View.Show();
                callback();
            }));
        }

        protected override T CreateView()
        {
            // Returns right after Create, so the request's content loading may still be running,
            // and the view, which that loading hides, is not shown here.
            var request = MonoView.Create<T>();
            var view = request.View;
            view.Controller = this;
            return request.View;
        }

        protected virtual IEnumerator CreateViewAsync(Action callback)
        {
            if (IsViewAlive)
            {
                callback();
                yield break;
            }
            var request = MonoView.Create<T>();
            while (!request.IsDone) yield return null;
            var view = request.View;
            // The controller is assigned before View is set, and the binding itself happens in the
            // view's Controller setter or in its Start. The callback runs even when the request
            // ended with an error.
            view.Controller = this;
            View = request.View;
            if (!string.IsNullOrEmpty(request.Error))
            {
                Debug.LogError("Error->" + request.Error);
            }
            callback();
        }

        protected override void OnBind(T view)
        {
            base.OnBind(view);
        }

        protected override void OnUnbind(T view)
        {
            base.OnUnbind(view);
        }
    }
}
