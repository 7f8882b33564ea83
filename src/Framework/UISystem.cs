using UnityEngine;
using Galletor.Hunter.Framework.Config;

namespace Galletor.Hunter.Framework
{
    /// <summary>
    /// The scene views under the SceneLayer.
    /// </summary>
    public class UISystem
    {
        private static readonly UISystem mInstance = new UISystem();

        public static UISystem Instance { get { return mInstance; } }

        /// <summary>
        /// Disposes every scene view at once, so their controllers build new ones on the next show.
        /// </summary>
        public void Clear()
        {
            var layer = GameObject.FindWithTag(LayerTagNames.SceneLayer);
            if (layer == null) return;
            foreach (var view in layer.GetComponentsInChildren<MonoView>(true))
            {
                if (view.transform.parent == layer.transform) view.Dispose();
            }
        }
    }
}
