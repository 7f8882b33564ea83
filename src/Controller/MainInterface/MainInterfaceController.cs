using Galletor.Hunter.Framework.Common;

namespace Galletor.Hunter.Controller.MainInterface
{
    /// <summary>
    /// Main-interface chat settings from initGame.
    /// </summary>
    public class MainInterfaceController : Singleton<MainInterfaceController>
    {
        /// <summary>Seconds a player must wait between two chat messages.</summary>
        public int chatInterval;

        /// <summary>Lowest level allowed to chat.</summary>
        public int chatLimitLv;
    }
}
