/*
 * Shows short-lived tip messages and item-move animations under the object tagged TopMsgLayer.
 * Each tip is instantiated from the TipsDialog prefab, placed under the container and destroyed by
 * a 2-second coroutine running on M6Main. Clear removes everything under the container at once.
 */
using DG.Tweening;
using UnityEngine;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Config;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.Adventure;
using Galletor.Hunter.Model.Task;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Dialog;

namespace Galletor.Hunter.Controller.TopMsg
{
    public class TopMsgController:Singleton<TopMsgController>
    {
        public Transform container;
        /// <summary>
        /// The container is looked up by tag once, at construction, so a TopMsgLayer-tagged object
        /// must exist when the singleton is first created.
        /// </summary>
        public TopMsgController()
        {
            container = GameObject.FindWithTag(LayerTagNames.TopMsgLayer).transform;
        }
        /// <summary>
        /// Moves the item under the container and tweens its local position, starting after
        /// delaytime. The item is destroyed when the tween completes.
        /// </summary>
        public void ShowItemMove(GameObject item, Vector3 pos, float time, float delaytime = 0)
        {
            item.transform.SetParent(container);
            item.transform.DOLocalMove(pos, time).SetDelay(delaytime).OnComplete(() =>
            {
                GameObject.Destroy(item.gameObject);
            });
        }
        

        /// <summary>
        /// If the language lookup returns null or empty, the raw key itself is shown.
        /// </summary>
        public void showLangMsg(string group, string msg)
        {
            var str = Singleton<LanguageSystem>.Instance.getText(group, msg);
            if (string.IsNullOrEmpty(str))
            {
                str = msg;
            }
            showMsg(str);
        }

        public void showLangMsg(string group, string msg, Vector3 position)
        {
            var str = Singleton<LanguageSystem>.Instance.getText(group,msg);
            if(string.IsNullOrEmpty(str))
            {
                str = msg;
            }
            showMsg(str, position);
        }

        public void showMsg(string msg)
        {
            createMsg(msg);
        }

        public void showMsg(string msg, Vector3 position)
        {
            var trans = createMsg(msg);
            trans.localPosition = position;
        }

        private Transform createMsg(string msg)
        {
            var obj = Object.Instantiate(Resources.Load("GUI/Dialog/TipsDialog")) as GameObject;
            var dialog = obj.GetComponent<TipsDialog>();
            // The second argument is 20 per character, so a 10-character message passes 200.
            dialog.Init(msg,msg.Length*20,null);
            var tran = obj.transform;
            tran.SetParent(container);
            tran.localScale = Vector3.one;
            tran.localPosition = Vector3.zero;
            tran.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
            M6Main.Instance.StartCoroutine(delayRemove(tran));
            return tran;
        }

        private System.Collections.IEnumerator delayRemove(Transform tran)
        {
            yield return new WaitForSeconds(2f);
            // Clear may already have destroyed the tip within the 2 seconds; Unity's null check on
            // the destroyed transform ends the coroutine early.
            if (tran == null || tran.gameObject == null) yield break;
			GameObject.Destroy(tran.gameObject);
        }

        public void Clear()
        {
            DisplayUtils.DestoryAllChildren(container);
        }
    }
}
