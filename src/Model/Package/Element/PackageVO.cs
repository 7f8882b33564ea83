namespace Galletor.Hunter.Model.Package.Element
{
	/// <summary>
	/// Bag size: open slots and the time the next free slot opens.
	/// </summary>
	public class PackageVO
	{
		public int slot;

		public int nextOpenTime;
	}
}
