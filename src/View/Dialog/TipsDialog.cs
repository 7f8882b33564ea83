/*
 * Shows a tooltip whose text width is chosen by the caller, with a background sized to the wrapped
 * text. A click on the mask closes it, and close disposes the view. The optional callback runs
 * from OnDestroy, so it fires however the tip goes away.
 */
using System;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Dialog;
using UnityEngine;
using UnityEngine.UI;

namespace Galletor.Hunter.View.Dialog
{
     [RequirePrefab("GUI/Dialog/TipsDialog")]
    public class TipsDialog : DialogBase
    {
        public Text TipsText;
         public Image Background;

         private Action _callback;

         /// <summary>
         /// 初始化
         /// </summary>
         /// <param name="showText">提示文字</param>
         /// <param name="width">自定义宽度</param>
         public void Init(string showText, int width,Action callback = null)
         {
             _callback = callback;
             // The width is fixed before the text is set so that preferredHeight below is measured
             // with this wrap width. The height of 100 is only temporary.
             TipsText.GetComponent<RectTransform>().sizeDelta = new Vector2(width, 100);
             TipsText.text = showText;

             // For a width of 400, the background becomes 430 wide and 20 taller than the wrapped
             // text.
             Background.GetComponent<RectTransform>().sizeDelta = new Vector2(width + 30, TipsText.preferredHeight + 20);
         }

        /// <summary>
        /// The callback is tied to destruction, not to close, so it also covers a click on the mask
        /// or a dispose from elsewhere.
        /// </summary>
        protected override void OnDestroy()
        {
            if (_callback != null)
            {
                _callback();
            }
                    
            base.OnDestroy();
        }

        protected override void Awake()
        {
            base.Awake();

            isClickMaskClose = true;
        }

        /// <summary>
        /// Closing disposes the view outright.
        /// </summary>
        public override void close()
        {
            Dispose();
        }

        /// <summary>
        /// 创建
        /// </summary>
        public MonoView.CreateViewRequest<TipsDialog> Create()
        {
            var view = MonoView.Create<TipsDialog>();
            view.View.Show();
            return view;
        }

    }
}
