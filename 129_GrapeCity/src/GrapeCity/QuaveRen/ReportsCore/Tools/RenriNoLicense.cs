namespace GrapeCity.QuaveRen.ReportsCore.Tools
{
	/// <summary>
	/// Holds the license key as a compile-time constant.
	/// </summary>
	internal static class RenriNoLicense
	{
		/// <summary>
		/// Gets the license key.
		/// </summary>
		/// <value>The license key.</value>
		internal const string LicenseKey = @"YOUR_LICENSE_KEY";
	}
}
