using System;

namespace Galletor.Hunter
{
	/// <summary>
	/// Build settings. HUNTER_DEVELOPMENT=true marks a development build; HUNTER_PLATFORM names the platform (a PlatFormMode).
	/// </summary>
	public static class UpgradeConfig
	{
		public static string GameName = "Hunter";
		public static string AppVersion = "1.0.0";
		public static string Lan = "cn";
		public static string PlatForm = string.IsNullOrEmpty(Environment.GetEnvironmentVariable("HUNTER_PLATFORM")) ? "STANDALONE_LINUX" : Environment.GetEnvironmentVariable("HUNTER_PLATFORM");
		public static string PlatFormId = "linux";
		public static bool IsDevelopment = "true".Equals(Environment.GetEnvironmentVariable("HUNTER_DEVELOPMENT"), StringComparison.OrdinalIgnoreCase) || "1" == Environment.GetEnvironmentVariable("HUNTER_DEVELOPMENT");
	}
}
