/*
 * Tag strings for UI layer objects; TopMsgController finds its container with the TopMsgLayer tag
 * through GameObject.FindWithTag.
 */
namespace Galletor.Hunter.Framework.Config
{
    public class LayerTagNames
    {
        public static readonly string SceneLayer = "SceneLayer";
        public static readonly string HUDLayer = "HUDLayer";
        public static readonly string DialogLayer = "DialogLayer";
        public static readonly string TopMsgLayer = "TopMsgLayer";
        public static readonly string NewHandLayer = "NewHandLayer";
    }
}
