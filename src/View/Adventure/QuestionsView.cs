/*
 * Runs the daily quiz tab off the server clock. phase() places the moment against QuestionsVO.st
 * and et, and Update compares it with the stored _phase to redraw on transitions; during the quiz
 * it ticks the countdown, disables answers at the question's end and asks for the next question
 * once the current one's showing time is over. Question state lives in the shared QuestionsModel:
 * requestQuestion and answer write server replies into it, and show and showQuestion redraw from
 * it. Update does nothing until UpdateView has set _phase from -1.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Config;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Framework.Util;
using Galletor.Hunter.Model.Adventure.Question;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Adventure
{
    /// <summary>
    /// Daily quiz tab of the adventure screen: by the server clock against the start-of-game schedule, sign-up before
    /// the quiz, the current question with its countdown and four answers during it, and the rank list.
    /// </summary>
    public class QuestionsView : MonoBehaviour
    {
        /// <summary>
        /// Read once when the type is first used and shared by every instance of the view.
        /// </summary>
        private static readonly QuestionsModel _model = Singleton<QuestionsModel>.Instance;

        public Text Txt_State;
        public Button Btn_SignUp;
        public GameObject GO_Question;
        public Text Txt_Topic;
        public Text Txt_Countdown;
        public Button[] Btn_Answers;
        public Text Txt_Result;
        public Text[] Txt_List;
        public Text Txt_Score;

        // 0 no quiz, 1 before it, 2 during it, 3 over; the view redraws when the server clock moves it on.
        private int _phase = -1;
        /// <summary>
        /// True while a QUESTIONS_GET request is out, so Update, which runs every frame, sends no
        /// second one.
        /// </summary>
        private bool _asking;
        // The server may not have opened the (next) question yet by its own clock: asked again a second later.
        private int _retryAt;

        void Start()
        {
            Btn_SignUp.onClick.AddListener(signUp);
            for (int i = 0; i < Btn_Answers.Length; i++)
            {
                int index = i;
                Btn_Answers[i].onClick.AddListener(() => answer(index));
            }
        }

        void Update()
        {
            if (_phase < 0)
                return;
            if (phase() != _phase)
            {
                UpdateView();
                return;
            }
            QuestionRecord rec = _model.Questioning == null ? null : _model.Questioning.CurQuestion;
            int now = TimeManager.NowServer;
            // During the quiz with no question yet, a signed-up player asks for one, at most once
            // a second after each reply.
            if (_phase == 2 && rec == null && _model.QuestionsVO.signUp && !_asking && now >= _retryAt)
                requestQuestion();
            if (_phase != 2 || rec == null)
                return;
            // Math.Max holds the countdown at 0 once the end has passed instead of showing
            // negative seconds.
            Txt_Countdown.text = System.Math.Max(0, rec.end - now) + "秒";
            if (now >= rec.end)
                setAnswerable(false);
            // The next question is asked only after the current one's showing time and while seq
            // is below total; with total 10, nothing follows question 10.
            if (now >= rec.showEnd && rec.seq < _model.QuestionsVO.total && !_asking && now >= _retryAt)
                requestQuestion();
        }

        private int phase()
        {
            QuestionsVO vo = _model.QuestionsVO;
            int now = TimeManager.NowServer;
            // Without a schedule there is no quiz (0); with st 1000 and et 1600, time 999 is phase
            // 1, 1000 to 1599 phase 2, and 1600 on phase 3.
            return vo == null ? 0 : now < vo.st ? 1 : now >= vo.et ? 3 : 2;
        }

        public void UpdateView()
        {
            _phase = phase();
            show();
            // Phase 0 means QuestionsVO is null, so returning here keeps requestMain from writing
            // into a missing VO.
            if (_phase == 0)
                return;
            // Update alone asks for the question (a second reply could turn the answers back on after answering);
            // a reopened screen shows the one already asked.
            if (_phase == 2 && _model.Questioning.CurQuestion != null)
                showQuestion();
            requestMain();
        }

        /// <summary>Fetches the sign-up, the rank list and the player's score and rank, and shows them.</summary>
        private void requestMain()
        {
            HTTP.JsonAct(UrlConfig.QUESTIONS_MAIN, null, ret =>
            {
                if (ret.IsError)
                    return;
                // Only these four fields are copied into the model's QuestionsVO, so its schedule
                // and question total stay as they were.
                QuestionsVO main = ret.data.GetType<QuestionsVO>();
                QuestionsVO vo = _model.QuestionsVO;
                vo.signUp = main.signUp;
                vo.rankList = main.rankList;
                vo.rank = main.rank;
                vo.score = main.score;
                show();
            });
        }

        private void show()
        {
            QuestionsVO vo = _model.QuestionsVO;
            // Sign-up shows only before the quiz; the question panel only during it, to a
            // signed-up player holding a question.
            Btn_SignUp.gameObject.SetActive(_phase == 1 && !vo.signUp);
            GO_Question.SetActive(_phase == 2 && vo.signUp && _model.Questioning.CurQuestion != null);
            if (_phase == 0)
                Txt_State.text = "今日暂无答题活动";
            else if (_phase == 1)
                Txt_State.text = string.Format("答题将于{0:HH:mm}开始", TimeUtil.TimestampDateTime(vo.st)) + (vo.signUp ? "，已报名" : "");
            else if (_phase == 3)
                Txt_State.text = "今日答题已结束";
            else if (!vo.signUp)
                Txt_State.text = "答题进行中，未报名";
            else
                Txt_State.text = string.Format("答题进行中，得分：{0}", _model.Questioning.Score);
            for (int i = 0; i < Txt_List.Length; i++)
            {
                // Slots past the rank list's length are blanked, so a short list leaves no stale
                // names.
                QuestionRankVO item = vo != null && vo.rankList != null && i < vo.rankList.Length ? vo.rankList[i] : null;
                Txt_List[i].text = item == null ? "" : item.rank + ". " + item.name + "  " + item.score;
            }
            Txt_Score.text = vo == null ? "" : "我的积分：" + vo.score + "  排名：" + (vo.rank > 0 ? vo.rank.ToString() : "未上榜");
        }

        private void signUp()
        {
            HTTP.JsonAct(UrlConfig.QUESTIONS_SIGNUP, null, ret =>
            {
                if (ret.IsError)
                    return;
                _model.QuestionsVO.signUp = true;
                UpdateView();
            }, false, true);
        }

        private void requestQuestion()
        {
            _asking = true;
            HTTP.JsonAct(UrlConfig.QUESTIONS_GET, null, ret =>
            {
                _asking = false;
                // The retry time is set on every reply, error or not, so Update waits at least a
                // second before asking again.
                _retryAt = TimeManager.NowServer + 1;
                if (ret.IsError)
                    return;
                int seq = (int)ret.data["seq"];
                _model.Questioning.SetSid(seq, (int)ret.data["sid"], ret.data["answers"].GetType<int[]>(), (int)ret.data["score"]);
                showQuestion();
            });
        }

        private void showQuestion()
        {
            show();
            QuestionRecord rec = _model.Questioning.CurQuestion;
            QuestionConfig cfg = StaticHttpData.Instance.GetQuestion(rec.sid);
            string[] texts = { cfg.answer_1, cfg.answer_2, cfg.answer_3, cfg.answer_4 };
            Txt_Topic.text = string.Format("第{0}/{1}题：{2}", rec.seq, _model.QuestionsVO.total, cfg.topic_dsec);
            for (int i = 0; i < Btn_Answers.Length; i++)
                Btn_Answers[i].GetComponentInChildren<Text>().text = texts[rec.answers[i] - 1];
            Txt_Result.text = "";
            // Answers are enabled only while the question is unanswered (index 0) and its time has
            // not run out.
            setAnswerable(rec.index == 0 && TimeManager.NowServer < rec.end);
        }

        private void setAnswerable(bool on)
        {
            for (int i = 0; i < Btn_Answers.Length; i++)
                Btn_Answers[i].interactable = on;
        }

        private void answer(int i)
        {
            QuestionRecord rec = _model.Questioning.CurQuestion;
            // An index other than 0 means this question was already answered, so a further click
            // sends nothing.
            if (rec == null || rec.index != 0)
                return;
            // Buttons are disabled before the request so repeated clicks cannot send several
            // answers; an error reply leaves them off.
            setAnswerable(false);
            WWWForm form = new WWWForm();
            form.AddField("seq", rec.seq);
            // The server gets the option number shown on the button, not the button's position.
            form.AddField("index", rec.answers[i]);
            HTTP.JsonAct(UrlConfig.QUESTIONS_ANSWER, form, ret =>
            {
                if (ret.IsError)
                    return;
                int addScore = (int)ret.data["addScore"];
                _model.Questioning.SetAnswer((int)ret.data["seq"], (int)ret.data["index"], addScore);
                // The new total goes to both the questioning record, which the state line reads,
                // and QuestionsVO, which the score line reads.
                _model.Questioning.Score = _model.QuestionsVO.score = (int)ret.data["score"];
                Txt_Result.text = (bool)ret.data["right"] ? "回答正确，积分+" + addScore : "回答错误";
                show();
                // The score change can move the player's rank, so the rank list is fetched again.
                requestMain();
            }, false, true);
        }
    }
}
