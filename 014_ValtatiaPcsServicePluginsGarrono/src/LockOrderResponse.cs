/*
 * Holds one boolean, read from or written to the JSON "status" property.
 */
using System.Text.Json.Serialization;

namespace Valtatia.PcsServicePlugins.Garronor {
	public class LockOrderResponse {

		[JsonPropertyName("status")]
		public bool Status { get; set; }
	}
}
