/*
 * Dialog that shows one image per earned title id in a grid, closes itself after a fixed delay,
 * and counts the seconds down in a text. Init must run first: it fills the grid, sets
 * countdownTime to 3, schedules the close and starts the alarm chain in RegisterAlarm, which
 * re-registers itself once per tick.
 */
using System;
using UnityEngine.UI;

namespace Galletor.Hunter.View.Attribute
{
    using UnityEngine;
    using Framework.Dialog;
    using Framework;
    using Galletor.Hunter.Framework.Common;
    using Galletor.Hunter.Framework.GameTime;
    using Galletor.Hunter.Framework.Language;
    using Galletor.Hunter.Manager;
    using Galletor.Hunter.Model.VO.Common;
    using Galletor.Hunter.Util;

    [RequirePrefab("GUI/Attribute/GetTitleDialog")]
    public class GetTitleDialog : DialogBase
    {
        public GameObject TitleNameGrid;
        public Text CountDownText;
        Alarm _alarm;
        int countdownTime;

        /// <summary>
        /// Each id is looked up in static title data, and the image sprite is loaded from Resources
        /// under a Title path built from that row's title field.
        /// </summary>
        public void Init(int[] titleId)
        {
            foreach (var id in titleId)
            {
                TitleVo titleVo = Singleton<StaticHttpData>.Instance.getTitleById(id);
                var path = ResourceManager.GetPath(false, true, "Title/" + titleVo.title);
                var image = new GameObject().AddComponent<Image>();
                image.sprite = Resources.Load<Sprite>(path);
                DisplayUtils.SetParentTo(image.transform, TitleNameGrid.transform);
            }
            countdownTime = 3;
            // The close is scheduled apart from the alarm chain, so the countdown text does not
            // decide when the dialog closes.
            M6Main.Instance.DelayExecute(3, close);
            RegisterAlarm();              
        }

		/// <summary>
		/// 注册倒计时单例
		/// </summary>
		void RegisterAlarm()
		{
			// Unregistering the previous alarm first keeps only one alarm live. With countdownTime
			// 3 the text shows 3, then 2, then 1; at 0 the method returns right after the
			// unregister, which ends the chain.
			if (_alarm != null)
			{
                TimeManager.Instance.UnRegisterAlarm(_alarm);
			}
			
			if (countdownTime < 1)
			{
				return;
			}
			
			// 显示倒计时
			CountDownText.text = Singleton<LanguageSystem>.Instance.getReplaceTxt("common", "jump countdown", countdownTime);
			
			// 注册倒计时单例
            _alarm = new Alarm((TimeManager.NowServer+1) * 1000L, () =>
			{
				countdownTime--;
				RegisterAlarm();
			});
			
			TimeManager.Instance.RegisterAlarm(_alarm);
		}
        protected override void  Awake()
	    {
            base.Awake();
            transform.FindChild("Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("attribute", "getTitle");
	    }
    }
}
