namespace Galletor.Hunter.Model.Leaderboard
{
    /// <summary>
    /// One arena opponent or one row of the total ranking.
    /// </summary>
    public class LeaderChallengeEnemyVO
    {
        public string uid;
        public string name;
        public int level;
        public int totalForce;
        public int rank;
        public int outbreak;
        /// <summary>1 man, 2 woman, 3 barbarian.</summary>
        public int sex;
        public int viplv;
    }
}
