namespace Galletor.Hunter.Controller.Leaderboard
{
    /// <summary>
    /// Arena tabs; the value indexes LeaderboardView.GO_Children and the SelectBar children.
    /// </summary>
    public enum LeaderboardType
    {
        Challenge,
        TotalList,
        Exchage,
        Reward
    }
}
