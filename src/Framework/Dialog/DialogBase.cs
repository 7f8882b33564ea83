/*
 * Base class for dialog views. On show it plays a pop-in effect: scale 0.1 up to 1.1, then down to
 * 1, in two 0.1-second tweens. On start it adds a translucent black mask, and if isClickMaskClose
 * is set, clicking the mask closes the dialog. close informs DialogSystem first and then disposes
 * the view.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Galletor.Hunter.Controller;
using Galletor.Hunter.Framework.Config;

namespace Galletor.Hunter.Framework.Dialog
{
    /// <summary>
    /// 游戏中所有 Dialog 都是模态的。一个新的对话框出现，之前显示的对话框消失。
    /// </summary>
    public class DialogBase : MonoView
    {
        public event EventHandler Closed;

        public bool isClickMaskClose = false;
        public bool hasShowComplete = false;

        /// <summary>
        /// 关闭　dialog 界面，用户手动调用，提供给外面调用
        /// </summary>
        public virtual void close()
        {
            DialogSystem.Instance.Close(this);
            Dispose();
        }

        protected override void Awake()
        {
            base.Awake();
        }

        protected virtual void OnMaskClick(BaseEventData arg0)
        {
            close();
        }

        protected virtual void ShowEffect()
        {
            hasShowComplete = false;
            // hasShowComplete stays false until the second tween ends, so callers can tell whether
            // the pop-in is still running.
            transform.localScale = new Vector3(0.1f, 0.1f, 1f);
            transform.DOScale(new Vector3(1.1f, 1.1f, 1f), 0.1f)
                .OnComplete(()=>{
                    transform.DOScale(Vector3.one, 0.1f)
                        .OnComplete(()=>{
                            hasShowComplete = true;
                        });
                });
        }


        protected override void OnShow ()
        {
            base.OnShow ();
            ShowEffect();

        }

        protected override void OnStart ()
        {
            base.OnStart();

            var maskGo = new GameObject()
            {
                name = "BackMask"
            };
            maskGo.transform.SetParent(CachedTransform);

            var rect = maskGo.AddComponent<RectTransform>();
            rect.localScale = Vector3.one;
            rect.localPosition = Vector3.zero;

            var aspectRatio = maskGo.AddComponent<AspectRatioFitter>();
            // EnvelopeParent lets the mask cover the whole parent whatever its aspect ratio.
            aspectRatio.aspectMode = AspectRatioFitter.AspectMode.EnvelopeParent;

            var image = maskGo.AddComponent<Image>();
            image.color = new Color(0, 0, 0, 0.78f);
            // As the first sibling, the mask is drawn before, and so behind, the dialog's own
            // content.
            maskGo.transform.SetAsFirstSibling();

            // The flag is read only once here, so it must be set before OnStart runs.
            if (isClickMaskClose) {
                var trigger = maskGo.AddComponent<EventTrigger>();
                trigger.delegates = new System.Collections.Generic.List<EventTrigger.Entry>();
                var entry = new EventTrigger.Entry()
                {
                    eventID = EventTriggerType.PointerClick,
                    callback = new EventTrigger.TriggerEvent()
                };
                entry.callback.AddListener(OnMaskClick);
                trigger.delegates.Add(entry);
            }
        }

    }
}
