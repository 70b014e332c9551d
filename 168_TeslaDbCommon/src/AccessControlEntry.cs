/*
 * Holds one role's allowed operations as an immutable value, builds it from a JSON object, and
 * collapses lists so each role appears once with the union of its flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace TeslaDb.Common
{
	public struct AccessControlEntry
	{
		[JsonProperty("Role")]
		public readonly string Role;

		[JsonProperty("Operations", DefaultValueHandling = DefaultValueHandling.Ignore)]
		[JsonConverter(typeof(StringEnumConverter))]
		public readonly Operations Operations;
		
		public AccessControlEntry(string role, Operations operations)
		{
			Role = role;
			Operations = operations;
		}

		public static AccessControlEntry FromJson(JObject json)
		{
			string role = json.Value<string>("Role");
			// A missing Operations property yields null, which ToEnum turns into the enum's zero
			// value; that matches the attribute above, which omits the zero value when writing.
			Operations operations = json.Value<object>("Operations").ToEnum<Operations>();
			return new AccessControlEntry(role, operations);
		}

		public override string ToString()
		{
			return string.Format("{0}:{1}", Role, Operations);
		}

		public static AccessControlEntry[] Merge(IEnumerable<AccessControlEntry> permissions)
		{
			// Roles are grouped case-insensitively and keep the spelling of their first entry, so
			// "Editors" with Read and "editors" with another flag become one "Editors" entry
			// holding both flags.
			return permissions
				.GroupBy(
					p => p.Role, 
					p => p, StringComparer.InvariantCultureIgnoreCase)
				.Select(g => new AccessControlEntry(g.Key, g.Aggregate(Operations.None, (acc, v) => acc | v.Operations)))
				.ToArray();
		}
	}
}
