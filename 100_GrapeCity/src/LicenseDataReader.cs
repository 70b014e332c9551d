/*
 * Fetches the web license key and data, then masks the key for display.
 */
using System.ComponentModel;

static class LicenseDataReader
{
	public static void GetLicenseData(out string licenseKey, out string licenseData)
	{
		var provider = new StandardWebLicenseProvider();
		var context = new LicenseContext();
		provider.GetWebConfigLicenseData(context, out licenseKey, out licenseData);

		if (!string.IsNullOrEmpty(licenseKey))
			licenseKey = FormatProductKey(licenseKey);
	}

	static string FormatProductKey(string key)
	{
		// Keeps the first and last four characters, e.g. ABCDEFGHIJ becomes
		// ABCD-****-****-****-****-GHIJ; keys of four characters or fewer come back unchanged.
		if (key.Length > 4)
			return key.Substring(0, 4) + "-****-****-****-****-" + key.Substring(key.Length - 4, 4);
		else
			return key;
	}
}
