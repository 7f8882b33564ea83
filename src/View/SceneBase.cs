using Galletor.Hunter.Framework;

namespace Galletor.Hunter.View
{
    /// <summary>
    /// A full-screen view under the SceneLayer.
    /// </summary>
    public class SceneBase : MonoView
    {
        /// <summary>
        /// Closes this scene; its controller recreates it on the next show.
        /// </summary>
        public virtual void Close()
        {
            Dispose();
        }

        /// <summary>
        /// Back to the main screen: every open scene closes, leaving the HUD.
        /// </summary>
        public virtual void Home()
        {
            UISystem.Instance.Clear();
        }
    }
}
