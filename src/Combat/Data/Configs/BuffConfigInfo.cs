/*
 * Maps one buff config entry from JSON: an id plus its param object, kept as a raw JObject.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Galletor.Hunter.Combat.Data.Configs {
	public class BuffConfigInfo {
		[JsonProperty("id")]
		public int Id { get; set; }

		[JsonProperty("param")]
		public JObject Parameter { get; set; }
	}
}
