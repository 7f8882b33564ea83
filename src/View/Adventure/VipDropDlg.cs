/*
 * Fills a drop preview dialog. The ';'-separated string is read as item ids, and each id becomes
 * an icon with a count of 1. Clicking an icon opens item tips with no action buttons.
 */
using System;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Util;
using Galletor.Hunter.Controller.Props;
using Galletor.Hunter.View.Activity;
using Galletor.Hunter.Model.Package;

namespace Galletor.Hunter.View.Adventure
{
	[RequirePrefab("GUI/Adventure/VipSenceDropDlg")]
	public class VipDropDlg : DialogBase
	{
		public UnityEngine.GameObject ItemGrid;
		
		public void Init(string ItemString)
		{
			string[] items = ItemString.Split(';');
			for (int i = 0; i < items.Length; i++)
			{
				// Empty entries are skipped rather than ending the loop, so "1;;2" still gives two
				// icons.
				if (string.IsNullOrEmpty(items[i]))
				{
					continue;
				}
					
				UnityEngine.GameObject item = DisplayUtils.CreateUiToParent("GUI/Activity/RebateActivity/ItemIcon", ItemGrid.transform);
				PackageInfoVO packageVO = new PackageInfoVO();
				packageVO.itemId = int.Parse(items[i]);
				packageVO.num = 1;
			
				item.GetComponent<ItemIconView>().Init(packageVO, delegate(PackageInfoVO info, object obj)
				{
					DialogSystem.Instance.ShowItemTipsDialog(info, null, PropsController.PropsButton.NullBtn);
				}
				);
			}
		}
	}
}
