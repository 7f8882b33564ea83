/*
 * Shows a power number and, for a short time, the signed change from the last value set.
 * SetPowerNum keeps the previous value in _power, so the first call measures the change from 0.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.View.Common;

namespace Galletor.Hunter.View.Attribute
{
	using Galletor.Hunter.Framework.Language;
	using Galletor.Hunter.Manager;

	public class PowerNumView : MonoBehaviour {

		// 战力
		public ImgStrView Isv_power;
		// 变化战力显示
		public GameObject PlusNumGO;
		public ImgStrView Isv_addPower;

		int _power;

		void Awake()
		{
            string path = ResourceManager.GetPath(false, true, "Common/WenZi/zi-zongzhanli");
			transform.Find("Label").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
		}
		/// <summary>
		/// 对面板战力数值进行设置
		/// </summary>
		/// <param name="power">设置数值</param>
		/// <param name="plusNumShowTime">数值显示动画时间</param>
		/// <param name="showEffect">是否显示变化动画</param>
		/// <PARAM name="showPlus">是否显示变化值</PARAM>
		public void SetPowerNum(int power, float plusNumShowTime = 1, bool showEffect = true, bool showPlus = true)
		{
			// For example, going from 1200 to 1500 gives plusNum 300. The main number animates if
			// showEffect is set, the Plus icon shows, and 300 stays visible until plusNumShowTime
			// passes.
			int plusNum = power - _power;
			Isv_power.SetValue(power, plusNum!=0&&showEffect, ImgStrView.PivotType.Left);
			_power = power;

			//显示战力数值变化数字
			if (!showPlus)
				return;

			PlusNumGO.gameObject.SetActive(true);
			// A change of zero keeps whichever of Plus or Reduce was active before and shows 0.
			// Each call schedules its own hide.
			if (plusNum > 0)
			{
				PlusNumGO.transform.FindChild("Front/Plus").gameObject.SetActive(true);
				PlusNumGO.transform.FindChild("Front/Reduce").gameObject.SetActive(false);
			}
			else if (plusNum < 0)
			{
				PlusNumGO.transform.FindChild("Front/Plus").gameObject.SetActive(false);
				PlusNumGO.transform.FindChild("Front/Reduce").gameObject.SetActive(true);
			}
			Isv_addPower.SetValue(Math.Abs(plusNum), false, ImgStrView.PivotType.Left);
			M6Main.Instance.DelayExecute(plusNumShowTime, () =>
			{
				PlusNumGO.gameObject.SetActive(false);
			});
		}
	}
}
