using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Util;
using Galletor.Hunter.Model.Adventure.Question;

namespace Galletor.Hunter.View.Adventure
{
    /// <summary>
    /// Daily quiz tab of the adventure screen: the quiz's state by the server clock against the start-of-game schedule.
    /// </summary>
    public class QuestionsView : MonoBehaviour
    {
        public Text Txt_State;

        public void UpdateView()
        {
            QuestionsVO vo = Singleton<QuestionsModel>.Instance.QuestionsVO;
            int now = TimeManager.NowServer;
            if (vo == null)
                Txt_State.text = "今日暂无答题活动";
            else if (now < vo.st)
                Txt_State.text = string.Format("答题将于{0:HH:mm}开始", TimeUtil.TimestampDateTime(vo.st));
            else if (now >= vo.et)
                Txt_State.text = "今日答题已结束";
            else
                Txt_State.text = string.Format("答题进行中，得分：{0}", Singleton<QuestionsModel>.Instance.Questioning.Score);
        }
    }
}
