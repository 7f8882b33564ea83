namespace Galletor.Hunter.Platform.VO
{
	/// <summary>
	/// How a platform manages its accounts: None has no account screen, UserCenter opens the SDK's.
	/// </summary>
	public enum UserManagerMode
	{
		None,
		UserCenter
	}
}
