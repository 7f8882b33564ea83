namespace Galletor.Hunter.Platform.VO
{
	/// <summary>
	/// Build platform; its name is the value of UpgradeConfig.PlatForm.
	/// </summary>
	public enum PlatFormMode
	{
		ANDROID_AMIGO,
		ANDROID_BAIDUGAME,
		ANDROID_HUAWEI,
		ANDROID_LENOVO,
		ANDROID_OPPO,
		ANDROID_QIANBAO,
		ANDROID_TENGXUN,
		STANDALONE_LINUX
	}
}
