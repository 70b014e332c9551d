using System.ComponentModel;

namespace GrapeCity.Licenses
{
	// The web licence: a web application carries this machine's licence in its configuration's
	// appSettings (the snippet the licence tool's MainForm shows), in the licence data format the
	// provider embeds for run time (LicenseData).
	partial class PowerToolsLicenseProvider
	{
		internal const string WebConfigLicenseKey = "QuaveRen 13 License";

		/// <summary>
		/// The licence in the application configuration's appSettings; null when there is none or
		/// its data can't be read.
		/// </summary>
		internal static PowerToolsLicense GetLicenseFromWebConfig()
		{
			string data = System.Configuration.ConfigurationManager.AppSettings[WebConfigLicenseKey];
			return new LicenseData(data).GetLicense();
		}

		/// <summary>
		/// This machine's licence for web.config: its product key and its licence data. Both are
		/// null when the machine has no licence that the application could run with.
		/// </summary>
		public void GetWebConfigLicenseData(LicenseContext context, out string licenseKey, out string licenseData)
		{
			licenseKey = null;
			licenseData = null;
			ProductInfo product;
			PowerToolsLicense license;
			if (GetDesignTimeLicense(context, GetType(), out product, out license) != 0 || license == null || ShouldEndApplication(license))
				return;
			licenseKey = license.LicenseKey;
			licenseData = new LicenseData(license).GetData();
		}
	}
}
