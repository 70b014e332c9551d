namespace GrapeCity.QuaveRen.Chart.Win.Support
{
	/// <summary>
	/// Parts of the registry keys under HKEY_CURRENT_USER where the chart keeps its user settings
	/// (Software\Company\...).
	/// </summary>
	internal static class RegistryPaths
	{
		public const string Company = "GrapeCity";

		/// <summary>
		/// The version part of the settings key: major and minor version of this assembly.
		/// </summary>
		public static string Version => typeof(RegistryPaths).Assembly.GetName().Version.ToString(2);
	}
}
