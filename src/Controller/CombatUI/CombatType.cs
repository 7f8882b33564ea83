namespace Galletor.Hunter.Controller.CombatUI
{
    /// <summary>
    /// The fight the combat screen is running. None = no fight running.
    /// </summary>
    public enum CombatType
    {
        None,
        AutoCombat,
        Tower,
        VipSence,
        SenceCopyBoss,
        WorldBoss,
    }
}
