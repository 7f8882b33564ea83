namespace Galletor.Hunter.Model.Leaderboard
{
    /// <summary>
    /// Reply of Arena.main: the player's arena state and the opponents offered.
    /// </summary>
    public class LeaderChallengeVO
    {
        public int totalForce;
        public int rank;
        public int score;
        public int remainBattleTimes;
        public int maxBattleTimes;
        public int outBreak;
        public int outBreakCash;
        public int clearCdCash;
        /// <summary>Seconds of cooldown left when the reply was sent.</summary>
        public int cdtime;
        /// <summary>Server time (seconds) when the cooldown ends; set by LeaderboardModel from cdtime.</summary>
        public int CdEndTime;
        public LeaderChallengeEnemyVO[] list;
    }
}
