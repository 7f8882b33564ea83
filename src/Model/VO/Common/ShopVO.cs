using LitJson;

namespace Galletor.Hunter.Model.VO.Common
{
	/// <summary>
	/// Shop state from the server. mallInfo stays raw JsonData and is not parsed into typed fields
	/// here.
	/// </summary>
	public class ShopVo
	{
		public int limitTimes;

		public int usedTimes;

		public int cdTime;

		public int cd;
		/// <summary>
		/// store 商店；mystore
		/// </summary>
		public JsonData mallInfo;
	}

	/// <summary>
	/// One shop item as the server sends it: its type, count, price, discount and how much has been
	/// bought.
	/// </summary>
	public class ShopItemVo
	{
		public int id;
		/// <summary>
		/// 物品ID
		/// </summary>
		public int item_id;
		/// <summary>
		/// 物品类型
		/// 1:装备
		/// 2:道具
		/// 3:宝石
		/// 4:宠物
		/// 5:祭祀品
		/// </summary>
		public int type;
		/// <summary>
		/// 商品数量
		/// </summary>
		public int count;
		/// <summary>
		/// 商品价格
		/// </summary>
		public int price;
		/// <summary>
		/// 折扣
		/// </summary>
		public int discount;	


		public int bought;

		/// <summary>
		/// 清雾珠所需概率
		/// </summary>
		public int chance;
	}
}
