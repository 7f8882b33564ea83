using System;

namespace Galletor.Hunter.Controller.HUD
{
    /// <summary>
    /// HUD sections; SetHudState switches each one on or off by its flag.
    /// </summary>
    [Flags]
    public enum HUDViewState
    {
        None = 0,
        TopBtns = 1,
        PlayerBar = 2,
        Bottom = 4
    }
}
