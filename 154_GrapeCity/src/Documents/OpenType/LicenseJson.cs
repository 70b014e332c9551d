using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace GrapeCity.Documents.OpenType
{
	/// <summary>
	/// Writes and reads licence data with fixed short key names. ToJson and FromJson must use the
	/// same keys and date formats.
	/// </summary>
	internal static class LicenseJson
	{
		public static string ToJson(this LicensePayload licenseJson)
		{
			// A null payload serializes to an empty string, which FromJson turns back into null.
			if (licenseJson == null)
			{
				return "";
			}
			var sb = new StringBuilder();
			using (var sw = new StringWriter(sb, CultureInfo.InvariantCulture))
			{
				sw.Write("{");
				// Each optional field ends with a comma. That is valid only because "Crt" and
				// "Prd" are always written after them.
				if (licenseJson.Trial.HasValue)
				{
					sw.Write("\"{0}\":", "Anl");
					sw.Write("{");
					sw.Write("\"{0}\":{1}", "dsr", Convert.ToString(licenseJson.Trial.Value).ToLowerInvariant());
					sw.Write("},");
				}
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
					sw.Write("\"{0}\":\"{1}\",", "Exp", licenseJson.Expiration.Value.ToString("yyyyMMdd", CultureInfo.InvariantCulture));
				}
				// This format must stay identical to the one ParseExact uses in FromJson, or
				// issued dates will not read back.
				sw.Write("\"{0}\":\"{1}\",", "Crt", licenseJson.IssuedOn.ToString("yyyyMMdd hhmmss", CultureInfo.InvariantCulture));
				sw.Write("\"{0}\":[{1}]", "Prd", string.Join(",", licenseJson.Entries.Select(a => a.ToJsonFragment())));
				sw.Write("}");
			}
			return sb.ToString();
		}

		internal static LicenseInfo2 FromJson(this string s)
		{
			if (string.IsNullOrEmpty(s))
			{
				return null;
			}
			var info = new LicenseInfo2();
			// Text that is not a JSON object, such as an array, yields null rather than an
			// exception.
			var jsonObj = JsonParser.l(s) as JsonObject;
			if (jsonObj == null)
			{
				return null;
			}
			info.Flags = jsonObj.eg<int>("_s");
			info.LicenseKey = jsonObj.eg<string>("S");
			// A missing "D" still returns an info object, with a null Payload.
			var buf = jsonObj.d("D");
			if (buf == null)
			{
				info.Payload = null;
			}
			else
			{
				var lic = new LicensePayload();
				lic.Licensee = buf.eg<string>("Id");
				lic.IsSubscription = buf.eg<bool>("Evl");
				lic.Company = buf.eg<string>("OId");
				lic.Product = buf.eg<string>("CNa");
				lic.Edition = buf.eg<string>("CId");
				lic.AllowedDomains = buf.eg<string>("Dms");
				lic.ExcludedDomains = buf.eg<string>("Ips");
				var exp = buf.eg<string>("Exp");
				if (!string.IsNullOrEmpty(exp))
				{
					lic.Expiration = DateTime.ParseExact(exp, "yyyyMMdd", CultureInfo.InvariantCulture);
				}
				// A Crt value not in this exact format makes ParseExact throw FormatException.
				lic.IssuedOn = DateTime.ParseExact(buf.eg<string>("Crt"), "yyyyMMdd hhmmss", CultureInfo.InvariantCulture);
				var prdArray = buf.eg<JsonArray>("Prd");
				var isAnalytics = buf.eg<object>("Anl");
				if (isAnalytics != null)
				{
					// "Anl" is read as a plain object and parsed again to reach its "dsr" member.
					// Trial stays null when "dsr" is absent.
					var isA = JsonParser.l(isAnalytics.ToString()) as JsonObject;
					if (isA != null)
					{
						if (isA.d("dsr") != null) lic.Trial = isA.eg<bool>("dsr");
					}
				}
				lic.Entries = prdArray == null
					? null
					: prdArray.ToArray().Select(a => new LicenseEntry()
					{
						Value = a.eg<string>("N"),
						Host = a.eg<string>("C")
					})
						.ToArray();
				info.Payload = lic;
			}
			return info;
		}

		public static string ToJsonFragment(this LicenseEntry productJson)
		{
			return
				string.Format(CultureInfo.InvariantCulture, "{{\"N\":\"{0}\",\"C\":\"{1}\"}}",
					productJson.Value, productJson.Host);
		}
	}
}
