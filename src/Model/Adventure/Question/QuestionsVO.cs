/*
 * Data shapes for the quiz event's state, reward rank ranges and ranking as received from the
 * server; Questioning reads st, total, per_questeon_sec and showSec from QuestionsVO to build its
 * schedule.
 */
namespace Galletor.Hunter.Model.Adventure.Question
{
    public class QuestionsVO
    {
        public int st;                  //活动开始时间（时间戳）
        public int et;                  //活动结束时间（时间戳）
        public int total;               //活动总题目数量
        /// <summary>
        /// Added after each question's answering window, so consecutive questions start
        /// per_questeon_sec + showSec seconds apart.
        /// </summary>
        public int showSec;             //问题回合没回答完时锁定查看与下一题间隔时间
        public int per_questeon_sec;    //每道题时长（秒）
        public bool signUp;             //0玩家没报名1玩家已报名
        public QuestionReward[] rewards;//奖励配置 
        public QuestionRankVO[] rankList;//排行榜

        public int rank;                //玩家活动排名
        public int score;               //玩家活动得分
    }

    public class QuestionRankVO
    {
        public int uid;
        public string name;
        public int rank;        //排名
        public int score;       //积分
    }

    public class QuestionReward
    {
        public int start;       //排名开始
        public int end;         //排名结束
        public int itemId;      //奖品Id
    }
}
