using Galletor.Hunter.Framework.Common;

namespace Galletor.Hunter.Model.Adventure.Question
{
    /// <summary>
    /// The daily quiz: the activity data from initGame and the question schedule built from it.
    /// </summary>
    public class QuestionsModel : Singleton<QuestionsModel>, IModel
    {
        public QuestionsVO QuestionsVO { get; set; }

        /// <summary>Null until Init runs with activity data.</summary>
        public Questioning Questioning { get; private set; }

        public void Init()
        {
            Questioning = QuestionsVO == null ? null : new Questioning(QuestionsVO);
        }
    }
}
