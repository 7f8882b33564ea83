namespace Galletor.Hunter.Util.VO
{
	/// <summary>
	/// Device ids cached in PlayerPrefs, one key per name.
	/// </summary>
	public enum DeviceInfoMode
	{
		DeviceTOKEN,
		DeviceUUID,
		DeviceMAC,
		DeviceIMEI,
		DeviceIDFA
	}
}
