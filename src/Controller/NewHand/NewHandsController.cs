using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Common;

namespace Galletor.Hunter.Controller.NewHand
{
    /// <summary>
    /// Tutorial (新手引导): steps 1..22 of UserModel.NewHand, a pointer on the button to press and a
    /// tip box. Clear drops both when the game restarts.
    /// </summary>
    public class NewHandsController : Singleton<NewHandsController>
    {
        private GameObject _point;
        private GameObject _tips;

        /// <summary>Current tutorial step, 0 when no tutorial runs.</summary>
        public int Step { get; private set; }

        public void Init(int step)
        {
            Step = step;
        }

        /// <summary>
        /// The player pressed what the step pointed at: pointer and tip go, the next step begins.
        /// </summary>
        public void ClickBG(string name)
        {
            DestoryPoint();
            DestoryTips();
            Step++;
        }

        /// <summary>
        /// Puts the pointing hand on target, under parent; flip mirrors it to point from the other side.
        /// </summary>
        public void SetPointByGO(GameObject target, bool flip, Transform parent)
        {
            DestoryPoint();
            _point = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("GUI/NewHands/Point"));
            _point.transform.SetParent(parent, false);
            _point.transform.position = target.transform.position;
            _point.transform.localScale = new Vector3(flip ? -1f : 1f, 1f, 1f);
        }

        /// <summary>
        /// Shows the tip box with text at the local position under parent.
        /// </summary>
        public void SetTipsDialog(Transform parent, string text, Vector3 position)
        {
            DestoryTips();
            _tips = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("GUI/NewHands/TipsDialog"));
            _tips.transform.SetParent(parent, false);
            _tips.transform.localPosition = position;
            _tips.transform.Find("Text").GetComponent<Text>().text = text;
        }

        public void DestoryPoint()
        {
            if (_point != null) UnityEngine.Object.Destroy(_point);
            _point = null;
        }

        public void DestoryTips()
        {
            if (_tips != null) UnityEngine.Object.Destroy(_tips);
            _tips = null;
        }

        /// <summary>
        /// Ends any running tutorial: removes pointer and tip and forgets the step.
        /// </summary>
        public void Clear()
        {
            DestoryPoint();
            DestoryTips();
            Step = 0;
        }
    }
}
