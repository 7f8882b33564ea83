using System;
using UnityEngine;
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
            throw new NotImplementedException("tutorial: start at step " + step);
        }

        public void ClickBG(string name)
        {
            throw new NotImplementedException("tutorial: advance a step");
        }

        public void SetPointByGO(GameObject target, bool flip, Transform parent)
        {
            throw new NotImplementedException("tutorial: point at a button");
        }

        public void SetTipsDialog(Transform parent, string text, Vector3 position)
        {
            throw new NotImplementedException("tutorial: show a tip");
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
