namespace GrapeCity.QuaveRen.Imports.Properties
{
	/// <summary>The program's messages, read by name from Resources.resx.</summary>
	internal static class Resources
	{
		private static System.Resources.ResourceManager _resourceManager;

		internal static System.Resources.ResourceManager ResourceManager =>
			_resourceManager ?? (_resourceManager = new System.Resources.ResourceManager("GrapeCity.QuaveRen.Imports.Properties.Resources", typeof(Resources).Assembly));

		internal static System.Globalization.CultureInfo Culture { get; set; }

		internal static string Error_AccessIsNotInstalled => ResourceManager.GetString("Error_AccessIsNotInstalled", Culture);

		internal static string Error_CrystalIsNotInstalled => ResourceManager.GetString("Error_CrystalIsNotInstalled", Culture);

		internal static string Error_No_reports_found => ResourceManager.GetString("Error_No_reports_found", Culture);

		internal static string Error_UnsupportedTargetExtension => ResourceManager.GetString("Error_UnsupportedTargetExtension", Culture);

		internal static string Help => ResourceManager.GetString("Help", Culture);

		internal static string Log_ConvertItem => ResourceManager.GetString("Log_ConvertItem", Culture);

		internal static string Log_ConvertItemError => ResourceManager.GetString("Log_ConvertItemError", Culture);

		internal static string Log_ConvertItemSuccess => ResourceManager.GetString("Log_ConvertItemSuccess", Culture);

		internal static string Log_ExtensionNotCorrespondsFormat => ResourceManager.GetString("Log_ExtensionNotCorrespondsFormat", Culture);

		internal static string Log_NumReportsFound => ResourceManager.GetString("Log_NumReportsFound", Culture);

		internal static string Log_SaveFile => ResourceManager.GetString("Log_SaveFile", Culture);
	}
}
