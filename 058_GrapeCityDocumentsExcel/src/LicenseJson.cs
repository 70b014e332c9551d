using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace GrapeCity.Documents.Excel
{
  /// <summary>
  /// The text form of a licence key's decoded body (written from LicenseChecker2's calls): FromJson
  /// reads the record ({"_s": level, "S": signature, "D": licence data}), ToJson writes the licence
  /// data back as the text the signature covers. The short key names and date formats are those of
  /// the licence JSON in 154 (GrapeCity.Documents.OpenType.LicenseJson), whose payload holds the
  /// same fields in the same order as LicenseData here.
  /// </summary>
  internal static class LicenseJson
  {
    public static string ToJson(LicenseData license)
    {
      if (license == null)
        return "";
      var sb = new StringBuilder();
      using (var sw = new StringWriter(sb, CultureInfo.InvariantCulture))
      {
        sw.Write("{");
        if (license.IsRevoked.HasValue)
        {
          sw.Write("\"{0}\":", "Anl");
          sw.Write("{");
          sw.Write("\"{0}\":{1}", "dsr", Convert.ToString(license.IsRevoked.Value).ToLowerInvariant());
          sw.Write("},");
        }
        sw.Write("\"{0}\":\"{1}\",", "Id", license.Licensee);
        if (license.IsLifetime)
          sw.Write("\"{0}\":{1},", "Evl", Convert.ToString(license.IsLifetime).ToLowerInvariant());
        if (!string.IsNullOrEmpty(license.Edition))
          sw.Write("\"{0}\":\"{1}\",", "OId", license.Edition);
        if (!string.IsNullOrEmpty(license.ProductCode))
          sw.Write("\"{0}\":\"{1}\",", "CNa", license.ProductCode);
        if (!string.IsNullOrEmpty(license.SerialNumber))
          sw.Write("\"{0}\":\"{1}\",", "CId", license.SerialNumber);
        if (!string.IsNullOrEmpty(license.AllowedDomains))
          sw.Write("\"{0}\":\"{1}\",", "Dms", license.AllowedDomains);
        if (!string.IsNullOrEmpty(license.AllowedHosts))
          sw.Write("\"{0}\":\"{1}\",", "Ips", license.AllowedHosts);
        if (license.Expiry != null)
          sw.Write("\"{0}\":\"{1}\",", "Exp", license.Expiry.Value.ToString("yyyyMMdd", CultureInfo.InvariantCulture));
        sw.Write("\"{0}\":\"{1}\",", "Crt", license.IssuedDate.ToString("yyyyMMdd hhmmss", CultureInfo.InvariantCulture));
        sw.Write("\"{0}\":[{1}]", "Prd", string.Join(",", license.Entries.Select(e =>
          string.Format(CultureInfo.InvariantCulture, "{{\"N\":\"{0}\",\"C\":\"{1}\"}}", e.Value, e.Name))));
        sw.Write("}");
      }
      return sb.ToString();
    }

    public static LicenseRecord FromJson(string s)
    {
      if (string.IsNullOrEmpty(s))
        return null;
      var obj = JToken.Parse(s) as JObject;
      if (obj == null)
        return null;
      var record = new LicenseRecord();
      record.Level = obj.Value<int>("_s");
      record.Signature = obj.Value<string>("S");
      var data = obj["D"] as JObject;
      if (data != null)
      {
        var license = new LicenseData();
        license.Licensee = data.Value<string>("Id");
        license.IsLifetime = data.Value<bool>("Evl");
        license.Edition = data.Value<string>("OId");
        license.ProductCode = data.Value<string>("CNa");
        license.SerialNumber = data.Value<string>("CId");
        license.AllowedDomains = data.Value<string>("Dms");
        license.AllowedHosts = data.Value<string>("Ips");
        var expiry = data.Value<string>("Exp");
        if (!string.IsNullOrEmpty(expiry))
          license.Expiry = DateTime.ParseExact(expiry, "yyyyMMdd", CultureInfo.InvariantCulture);
        license.IssuedDate = DateTime.ParseExact(data.Value<string>("Crt"), "yyyyMMdd hhmmss", CultureInfo.InvariantCulture);
        var revoked = data["Anl"] as JObject;
        if (revoked != null && revoked["dsr"] != null)
          license.IsRevoked = revoked.Value<bool>("dsr");
        var entries = data["Prd"] as JArray;
        license.Entries = entries?.Select(e => new LicenseEntry { Value = e.Value<string>("N"), Name = e.Value<string>("C") }).ToArray();
        record.License = license;
      }
      return record;
    }
  }
}
