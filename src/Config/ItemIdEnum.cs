/*
 * Static item ids from the data table, held as static readonly ints and not consts, so callers
 * read them at runtime. Each line holds one id.
 */
namespace Galletor.Hunter.Config
{
	/// <summary>
	/// 物品id枚举
	/// 如果在表里修改了id，这里也要相应修改
	/// </summary>
	public static class ItemIdEnum
	{
		//强化石
		public static readonly int StrengGem = 30001;
		//命运宝藏
		public static readonly int DestinyChest = 30006;
		//喇叭
		public static readonly int BigHorn = 30000;
		//徽章
		public static readonly int SocietyToken1=39001;
		/// <summary>
		/// The four badge ids run consecutively, from 39001 to 39004.
		/// </summary>
		public static readonly int SocietyToken2=39002;
		public static readonly int SocietyToken3=39003;
		public static readonly int SocietyToken4=39004;
		//神将解锁
		public static readonly int GodHeadUnlock = 32001;
		//神将升星
		public static readonly int GodHeadLvUP = 32002;
		//第一个属性的礼包
		public static readonly int FirstPackage = 901;
	}
}
