namespace Galletor.Hunter.Platform.VO
{
	/// <summary>
	/// Game state reported to the channel SDK.
	/// </summary>
	public enum GameStatusMode
	{
		None,
		LoginSuccess,
		CreateRoleSuccess,
		UserLevelUp,
		ApplicationPause,
		ShowOtherUser
	}
}
