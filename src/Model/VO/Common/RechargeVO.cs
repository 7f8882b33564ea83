/*
 * Recharge product row, with a category label taken from the language system.
 */
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;

namespace Galletor.Hunter.Model.VO.Common
{
	public class RechargeVO
	{
		public int id;
		
		public string icon;
		/// <summary>
		/// 1特惠推荐，2月卡推荐，3乾族礼卡推荐，4钻石图例，5钻石图例下方按钮
		/// </summary>
		public int type;
		
		public string productid;//游戏平台根据该字段生成订单

		public string cc_productid;

		public string yyh_productid;
		
		public int rmb;                                               
		
		public int diamond;
		
		public int double_reward;
		
		public string pay_code;
		
		public string lenovo_id;
		
		public string product_name;
		
		public string desc;

		public string pyw_productid;

		private string _categoryName = string.Empty;

		public string CategoryName{
			get{
				// Looks up the key "type" plus the type number, e.g. type 2 gives "type2". An
				// empty result is looked up again on the next read, while a non-empty one is kept.
				if (string.IsNullOrEmpty (_categoryName)) {
					_categoryName = Singleton<LanguageSystem>.Instance.getText ("recharge", "type"+type);
				}
				return _categoryName;
			}
		}
	
	}
}
