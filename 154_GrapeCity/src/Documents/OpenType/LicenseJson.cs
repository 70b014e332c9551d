/*
 * Serialises a licence payload to compact JSON with short member keys, and reads a licence record
 * back from JSON. ToJson writes the payload object by hand and emits each entry through
 * ToJsonFragment. FromJson expects an outer object whose "_s", "S" and "D" members hold the flags,
 * the key and a payload in that same key layout. Members are read through ReadNode and ReadValue,
 * which give null or a default for anything absent instead of throwing.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;

namespace GrapeCity.Documents.OpenType
{
	internal static class LicenseJson
	{
		public static string ToJson(this LicensePayload licenseJson)
		{
			// A null payload gives an empty string, not "null" or "{}".
			if (licenseJson == null)
			{
				return "";
			}
			var sb = new StringBuilder();
			using (var sw = new StringWriter(sb, CultureInfo.InvariantCulture))
			{
				sw.Write("{");
				// The trial flag sits in a nested "Anl" object and is written only when it has a
				// value, so an unset flag reads back as null.
				if (licenseJson.Trial.HasValue)
				{
					sw.Write("\"{0}\":", "Anl");
					sw.Write("{");
					// Convert.ToString gives "True" or "False", and lowercasing turns that into a
					// JSON literal.
					sw.Write("\"{0}\":{1}", "dsr", Convert.ToString(licenseJson.Trial.Value).ToLowerInvariant());
					sw.Write("},");
				}
				// Every member written before "Prd" ends with its own comma, and "Prd" is always
				// written last without one, so skipping any optional member still leaves
				// well-formed separators.
				sw.Write("\"{0}\":\"{1}\",", "Id", licenseJson.Licensee);
				if (licenseJson.IsSubscription)
				{
					sw.Write("\"{0}\":{1},", "Evl", Convert.ToString(licenseJson.IsSubscription).ToLowerInvariant());
				}
				if (!string.IsNullOrEmpty(licenseJson.Company))
				{
					sw.Write("\"{0}\":\"{1}\",", "OId", licenseJson.Company);
				}
				if (!string.IsNullOrEmpty(licenseJson.Product))
				{
					sw.Write("\"{0}\":\"{1}\",", "CNa", licenseJson.Product);
				}
				if (!string.IsNullOrEmpty(licenseJson.Edition))
				{
					sw.Write("\"{0}\":\"{1}\",", "CId", licenseJson.Edition);
				}
				if (!string.IsNullOrEmpty(licenseJson.AllowedDomains))
				{
					sw.Write("\"{0}\":\"{1}\",", "Dms", licenseJson.AllowedDomains);
				}
				if (!string.IsNullOrEmpty(licenseJson.ExcludedDomains))
				{
					sw.Write("\"{0}\":\"{1}\",", "Ips", licenseJson.ExcludedDomains);
				}
				if (licenseJson.Expiration != null)
				{
					// Exp keeps only the date ("yyyyMMdd") and Crt keeps the date and time
					// ("yyyyMMdd hhmmss"). FromJson parses them with the same patterns, so both
					// sides must change together.
					sw.Write("\"{0}\":\"{1}\",", "Exp", licenseJson.Expiration.Value.ToString("yyyyMMdd", CultureInfo.InvariantCulture));
				}
				sw.Write("\"{0}\":\"{1}\",", "Crt", licenseJson.IssuedOn.ToString("yyyyMMdd hhmmss", CultureInfo.InvariantCulture));
				// Each entry becomes {"N":...,"C":...}, and the entries are joined by commas
				// inside the array.
				sw.Write("\"{0}\":[{1}]", "Prd", string.Join(",", licenseJson.Entries.Select(a => a.ToJsonFragment())));
				sw.Write("}");
			}
			return sb.ToString();
		}

		internal static LicenseInfo2 FromJson(this string s)
		{
			// Null or empty text gives null, while malformed JSON makes JsonNode.Parse throw.
			if (string.IsNullOrEmpty(s))
			{
				return null;
			}
			var info = new LicenseInfo2();
			var jsonObj = JsonNode.Parse(s) as JsonObject;
			// Valid JSON that is not an object, such as an array or a bare value, also gives null.
			if (jsonObj == null)
			{
				return null;
			}
			info.Flags = jsonObj.ReadValue<int>("_s");
			info.LicenseKey = jsonObj.ReadValue<string>("S");
			var buf = jsonObj.ReadNode("D");
			// A missing "D" still yields a record, but with no payload.
			if (buf == null)
			{
				info.Payload = null;
			}
			else
			{
				var lic = new LicensePayload();
				lic.Licensee = buf.ReadValue<string>("Id");
				// A missing "Evl" reads as false through ReadValue's default.
				lic.IsSubscription = buf.ReadValue<bool>("Evl");
				lic.Company = buf.ReadValue<string>("OId");
				lic.Product = buf.ReadValue<string>("CNa");
				lic.Edition = buf.ReadValue<string>("CId");
				lic.AllowedDomains = buf.ReadValue<string>("Dms");
				lic.ExcludedDomains = buf.ReadValue<string>("Ips");
				var exp = buf.ReadValue<string>("Exp");
				if (!string.IsNullOrEmpty(exp))
				{
					lic.Expiration = DateTime.ParseExact(exp, "yyyyMMdd", CultureInfo.InvariantCulture);
				}
				// Crt is required: when it is absent, ReadValue gives null and ParseExact throws.
				lic.IssuedOn = DateTime.ParseExact(buf.ReadValue<string>("Crt"), "yyyyMMdd hhmmss", CultureInfo.InvariantCulture);
				var prdArray = buf.ReadValue<JsonArray>("Prd");
				// Reading as object returns the JsonNode itself, which is turned back into text
				// and parsed again as an object.
				var isAnalytics = buf.ReadValue<object>("Anl");
				if (isAnalytics != null)
				{
					var isA = JsonNode.Parse(isAnalytics.ToString()) as JsonObject;
					if (isA != null)
					{
						// Trial is assigned only when "dsr" exists, so otherwise it stays null.
						if (isA.ReadNode("dsr") != null) lic.Trial = isA.ReadValue<bool>("dsr");
					}
				}
				// Without "Prd" the entries are null rather than an empty array. Each array
				// element maps "N" to Value and "C" to Host.
				lic.Entries = prdArray == null
					? null
					: prdArray.ToArray().Select(a => new LicenseEntry()
					{
						Value = a.ReadValue<string>("N"),
						Host = a.ReadValue<string>("C")
					})
						.ToArray();
				info.Payload = lic;
			}
			return info;
		}

		public static string ToJsonFragment(this LicenseEntry productJson)
		{
			// Doubled braces are literal braces in the format string.
			return
				string.Format(CultureInfo.InvariantCulture, "{{\"N\":\"{0}\",\"C\":\"{1}\"}}",
					productJson.Value, productJson.Host);
		}
	}

	/// <summary>Reads the members of the licence JSON.</summary>
	internal static class LicenseJsonReads
	{
		/// <summary>The member, or null when the node is no object or has no such member.</summary>
		internal static JsonNode ReadNode(this JsonNode node, string name)
			=> node is JsonObject obj && obj.TryGetPropertyValue(name, out var value) ? value : null;

		/// <summary>The member's value as T (a node type gives the node itself), or T's default when it is missing.</summary>
		internal static T ReadValue<T>(this JsonNode node, string name)
		{
			var value = node.ReadNode(name);
			if (value == null)
				return default;
			// Node types such as JsonArray or object match here and come back as the node itself.
			// Primitives fall through to GetValue, which throws when the stored value cannot be
			// read as T.
			if (value is T same)
				return same;
			return value.GetValue<T>();
		}
	}
}
