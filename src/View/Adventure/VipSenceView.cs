/*
 * Requests the player's VIP scene list from the server and rebuilds the grid from it. Each entry
 * becomes one row, matched with its static config by sid and given that entry's count.
 */
using System.Collections.Generic;
using UnityEngine;
using Galletor.Hunter.Model.VO.Common;
using LitJson;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Util;
using Galletor.Hunter.Framework.Common;

namespace Galletor.Hunter.View.Adventure
{
	public class VipSenceView : MonoBehaviour
	{
		public GameObject SenceGrid;
	
		public void Show()
		{		
			HTTP.JsonAct("?act=Fight.showVipSence" , null , delegate(GameResponse ret)
			{
				// Clearing inside the callback keeps the old rows until the response arrives.
				DisplayUtils.DestoryAllChildren(SenceGrid.transform);
				List<JsonData> list = ret.data["senceCount"].asList();
				for (int i = 0; i < list.Count; i++)
				{
					VipSenceVO vipSenceVO = Singleton<StaticHttpData>.Instance.GetVipSenceBySid((int)list[i]["sid"]);
					GameObject VipItem = DisplayUtils.CreateUiToParent("GUI/Adventure/VipSenceItem", SenceGrid.transform);
					VipItem.GetComponent<VipSenceDetail>().SetData(vipSenceVO, (int)list[i]["count"]);	
				}
			}
			,true, false);
		}	
	}
}
