namespace Galletor.Hunter.Model.VO.Common
{
    /// <summary>
    /// Worship ranking categories. The member names are sent to Ranking.main; the order follows the
    /// server's rank-activity type codes (RankActiveDialog).
    /// </summary>
    public enum WorshipType
    {
        none,
        lv,
        likewise,
        mount,
        eternal,
        godhood,
        fight
    }
}
