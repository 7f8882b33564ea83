/*
 * Generic controller for scene views. It creates its view either at once or in a coroutine that
 * waits for the load, wraps the view's object in a UI layer and points the view back at this
 * controller. On bind it listens for the view's Shown event and makes every button on the view,
 * and on its children, play a click sound. Unbind removes the Shown handler. Close, Home and
 * Return just forward to the view.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.UI;
using Galletor.Hunter.Manager;
using Galletor.Hunter.View;

namespace Galletor.Hunter.Controller
{
    public class BasicSceneController<T> : MonoViewController<T> where T : SceneBase
    {
        #region PUBLIC METHODS

        /// <summary>
        /// Does nothing when no view exists.
        /// </summary>
        public virtual void Close()
        {
            if (View != null)
            {
                View.Close();
            }
        }

        #endregion PUBLIC METHODS


        #region HOOKS

        protected override T CreateView()
        {
            MonoView.CreateViewRequest<T> request = MonoView.Create<T>();
            UILayer.Create(request.View.CachedGameObject);
            T view = request.View;
            view.Controller = this;
            // Unlike CreateViewAsync, this returns the view without assigning View.
            return request.View;
        }

        protected override IEnumerator CreateViewAsync(Action callback)
        {
            // If a view already exists, callback runs at once and no second view is created.
            if (IsViewAlive)
            {
                callback();
                yield break;
            }

            MonoView.CreateViewRequest<T> request = MonoView.Create<T>();
            // Polls once per frame until the request finishes.
            while (!request.IsDone)
            {
                yield return null;
            }

            UILayer.Create(request.View.CachedGameObject);
            T view = request.View;
            view.Controller = this;

            View = request.View;

            // An error is only logged; View is still set and callback still runs.
            if (!string.IsNullOrEmpty(request.Error))
            {
                Debug.LogError("Error->" + request.Error);
            }

            callback();
        }

        void PlaySFX()
        {
            foreach (Button item in View.GetComponents<Button>())
            {
                item.onClick.AddListener(() => 
                {
                    AudioManager.Instance.PlayClick();
                });
            }

            // Passing true also reaches buttons on inactive children. The root's own buttons, which
            // this also returns, have theirs from the loop above.
            foreach (Button item in View.GetComponentsInChildren<Button>(true))
            {
                if (item.gameObject == View.gameObject)
                    continue;
                item.onClick.AddListener(() =>
                {
                    AudioManager.Instance.PlayClick();
                });
            }


        }

        protected override void OnBind(T view)
        {
            view.Shown += OnViewShown;

            PlaySFX();

            base.OnBind(view);
        }

        protected virtual void OnHomeButtonClicked()
        {
            View.Home();
        }

        protected virtual void OnReturnButtonClicked()
        {
            View.Close();
        }

        protected override void OnUnbind(T view)
        {
            // Base unbind runs before the Shown handler is removed, the reverse of the order in
            // OnBind.
            base.OnUnbind(view);
            view.Shown -= OnViewShown;
        }

        /// <summary>
        /// Empty hook that subclasses override to react when the view raises Shown.
        /// </summary>
        protected virtual void OnViewShown()
        {
        }

        #endregion HOOKS
    }
}
