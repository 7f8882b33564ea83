namespace Galletor.Hunter.Model.Society
{
    /// <summary>
    /// A guild, as in Sociaty.main/search lists and Sociaty.getSociaty sociatyInfo.
    /// </summary>
    public class SocietyVO
    {
        public int id;
        public string name;
        public int level;
        /// <summary>uid of the guild leader.</summary>
        public int leader;
        public int memberNum;
        /// <summary>1 when joining needs the leader's approval.</summary>
        public int needApply;
        public string notice;
    }
}
