/*
 * Summary of one joinable dungeon team, as listed by SenceCopyModel.RequestTeamList.
 */
namespace Galletor.Hunter.Model.Adventure.SenceCopy
{
    public class SenceCopyTeamVO
    {
        public int teamId;
        public int fightVal;
        public int memberNum;
        public string teamLeaderName;
        public bool isLock;
    }
}
