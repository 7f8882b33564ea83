/*
 * One chest entry: an item string and its chance within a type.
 */
namespace Galletor.Hunter.Model.VO.Common
{
	public class DestinyChestVO
	{
		public int sid;
		public int type;
		public string item;
		public int chance;
	}
}
