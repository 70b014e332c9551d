namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.ExcelWrappers
{
	/// <summary>
	/// Contains Excel Style settings, which are not supported by OpenXmlLib.
	/// </summary>
	internal static class Style
	{
		/// <summary>
		/// General Number Format.
		/// </summary>
		public const string GeneralNumberFormat = "General";

		/// <summary>
		/// Text Format.
		/// </summary>
		public const string TextFormat = "@";

	}
}
