namespace Galletor.Hunter.Model.Package
{
	/// <summary>
	/// A change of the bag sent with a reply. addItems: gains (num is the amount gained; a known userItemId adds to its stack);
	/// updateItems: stacks whose new state replaces the held one; delItems: stacks removed (by userItemId).
	/// </summary>
	public class PackageChangeVO
	{
		public PackageInfoVO[] addItems;

		public PackageInfoVO[] updateItems;

		public PackageInfoVO[] delItems;
	}
}
