/*
 * Shows one shared loading view on the TopMsgLayer layer while at least one named request is open,
 * with the open names kept in opens. Show records a name and attaches the view when it has no
 * parent. close drops a name and detaches the view once no names remain, and clear drops every
 * name at once.
 */
using System.Collections.Generic;
using UnityEngine;

using Galletor.Hunter.View.Common;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Config;
using Galletor.Hunter.Model.Common;

namespace Galletor.Hunter.Controller.Common { 
    public class LoadingViewController : ControllerBase<LoadingView> {

        /// <summary>
        /// Used as a set of open request names; the bool values are never read.
        /// </summary>
        Dictionary<string, bool> opens;
        Transform container; 

        public LoadingViewController() {
            opens = new Dictionary<string,bool>(20);
            container = GameObject.FindWithTag(LayerTagNames.TopMsgLayer).transform;
        }

        static readonly LoadingViewController mInstance = new LoadingViewController();
        public static LoadingViewController Instance { get { return mInstance; } }

        /// <summary>
        /// A name that is already open is ignored, so calling Show("a") twice and then close("a")
        /// once leaves no names open and hides the view.
        /// </summary>
        public void Show(string name="default") { 
            if (opens.ContainsKey(name)) {
                return;
            }
            opens.Add(name, true);
            if (View.CachedTransform.parent == null) {
                addViewToLayer();
            }
        }

        private void addViewToLayer() {
            View.Show();
            // SetParent keeps the world transform by default, so scale and position are reset
            // afterwards to put the view at the layer's origin.
            View.CachedTransform.SetParent(container.transform);
            View.CachedTransform.localScale = Vector3.one;
            View.CachedTransform.localPosition = Vector3.zero;
            (View.CachedTransform as RectTransform).sizeDelta = Vector2.zero;
        }

        private void removeViewLayer() {
            View.Hide();
            View.CachedTransform.SetParent(null);
        }
        
        public void close(string name="default")
        {
            if (opens.ContainsKey(name)) {
                opens.Remove(name);
            }
            // This also runs when the name was never opened, so closing an unknown name while
            // nothing is open still hides and detaches the view.
            if (opens.Count == 0) {
                removeViewLayer();
            }
        }

        public void clear()
        {
            opens.Clear();
            removeViewLayer();
        }

        protected override LoadingView CreateView() {
            var request = MonoView.Create<LoadingView>();
            request.View.Controller = this;
            return request.View;
        }
    }
}
