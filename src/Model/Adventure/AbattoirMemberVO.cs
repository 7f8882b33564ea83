namespace Galletor.Hunter.Model.Adventure
{
    /// <summary>
    /// One Abattoir player: a team member or a score-ranking row.
    /// </summary>
    public class AbattoirMemberVO
    {
        public int uid;
        public string name;
        public int lv;
        public int viplv;
        public int rank;
        public int score;
        public int fightVal;
    }
}
