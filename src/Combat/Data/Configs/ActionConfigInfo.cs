/*
 * Maps one action config entry from JSON: a handler key, a numeric id and a param object kept as a
 * raw JObject.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Galletor.Hunter.Combat.Data.Configs {
	public class ActionConfigInfo {

		[JsonProperty("handler")]
		public string HandlerId { get; set; }

		[JsonProperty("id")]
		public int Id { get; set; }

		[JsonProperty("param")]
		public JObject Parameter { get; set; }
	}
}
