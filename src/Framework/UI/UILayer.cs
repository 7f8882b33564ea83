/*
 * Reparents a view under the object tagged SceneLayer and stretches it to fill that layer.
 */
using UnityEngine;
using Galletor.Hunter.Framework.Config;

namespace Galletor.Hunter.Framework.UI
{
    /// <summary>
    /// Puts a scene view full-size under the SceneLayer.
    /// </summary>
    public static class UILayer
    {
        public static void Create(GameObject view)
        {
            // The SceneLayer object must already exist, as built by M6Main.createLayers; otherwise
            // this line throws.
            var layer = GameObject.FindWithTag(LayerTagNames.SceneLayer).transform;
            // worldPositionStays is false, so the view keeps its local values, which are then
            // reset relative to the layer.
            view.transform.SetParent(layer, false);
            view.transform.localScale = Vector3.one;
            view.transform.localPosition = Vector3.zero;
            var rect = view.transform as RectTransform;
            if (rect != null)
            {
                // Anchors at both corners and a zero sizeDelta make the rect exactly match its
                // parent; a plain Transform skips this step.
                rect.anchorMin = Vector2.zero;
                rect.anchorMax = Vector2.one;
                rect.sizeDelta = Vector2.zero;
            }
        }
    }
}
