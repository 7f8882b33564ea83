/*
 * Builds the timed schedule for a quiz round from a QuestionsVO and tracks which question the
 * server has reached. The constructor lays the questions out back to back, each with an answering
 * window followed by a viewing gap. The server later fills in each question's id and options
 * through SetSid, which also advances CurSeq, and fills in answers and scores through SetAnswer
 * and SetRecord. CurQuestion checks CurSeq against the server clock, so a question that has been
 * pushed but has not yet started is not shown early.
 */
using Galletor.Hunter.Framework.GameTime;

namespace Galletor.Hunter.Model.Adventure.Question
{
    public class Questioning
    {
        private QuestionsVO _questionsVO;
        public int StartTime { get; private set; }
        public int CurSeq { get; private set; }

        public int Score;
        /// <summary>
        /// Indexed by seq from 1 to total, and slot 0 stays null, so callers must pass 1-based seq
        /// values.
        /// </summary>
        public QuestionRecord[] Questions;

        public QuestionRecord CurQuestion
        {
            get
            {
                // CurSeq stays 0 until SetSid is first called, which means no question has been
                // received yet.
                if (CurSeq == 0)
                    return null;
                long now = TimeManager.NowServerMs;
                int seq = CurSeq;
                QuestionRecord question = Questions[seq];
                // Steps back while the server clock, in milliseconds, is still before the
                // question's start, which is stored in seconds. It stops at seq 1, so the first
                // question is returned even before it starts.
                while (seq > 1 && now < question.start*1000L)
                {
                    seq--;
                    question = Questions[seq];
                }
                return question;
            }
        }

        public Questioning(QuestionsVO vo)
        {
            _questionsVO = vo;
            StartTime = vo.st;
            // One extra slot lets the array be indexed directly by the 1-based seq.
            Questions = new QuestionRecord[vo.total+1];
            for (int i = 1; i <= vo.total; i++)
            {
                var record = new QuestionRecord();
                Questions[i] = record;
                record.seq = i;
                // Example: st 1000, per_questeon_sec 10 and showSec 5 give question 1 start 1000,
                // end 1010 and showEnd 1015, and question 2 start 1015.
                record.start = StartTime + (i - 1) * (vo.per_questeon_sec + vo.showSec);
                record.end = record.start + vo.per_questeon_sec;
                record.showEnd = record.end + vo.showSec;
            }
        }

        public void SetSid(int seq, int sid, int[] answers, int score)
        {
            Questions[seq].sid = sid;
            Questions[seq].answers = answers;
            Score = score;
            // CurSeq changes only here, so it follows the latest question announced, not the
            // clock.
            CurSeq = seq;
        }

        public void SetAnswer(int seq, int index, int addScore)
        {
            Questions[seq].index = index;
            Questions[seq].score = addScore;
        }

        public void SetRecord(int seq, int score)
        {
            Questions[seq].score = score;
        }

    }

    public class QuestionRecord
    {
        public int seq;
        public int sid;
        public int start;
        public int end;
        public int showEnd;
        public int index;
        public int score;
        public int[] answers;

        public QuestionRecord()
        {
            
        }

        public QuestionRecord(int seq, int sid, int start, int end, int score)
        {
            this.seq = seq;
            this.sid = sid;
            this.start = start;
            this.end = end;
            this.score = score;
        }
    }
}
