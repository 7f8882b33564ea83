using System;

namespace Galletor.Hunter.Platform
{
	/// <summary>
	/// Passport root; requests go to SPPURLROOT + "?act=...". HUNTER_SPP_URL overrides the default.
	/// </summary>
	public class SppRootConfig
	{
		public static string SPPURLROOT = Environment.GetEnvironmentVariable("HUNTER_SPP_URL") ?? "http://passport.invalid/spp/";
	}
}
