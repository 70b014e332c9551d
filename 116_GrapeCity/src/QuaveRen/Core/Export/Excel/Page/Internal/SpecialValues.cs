/*
 * Holds shared constants: the Undefined value -4142 and the "General" and "@" number format
 * strings.
 */
namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
	internal static class SpecialValues
	{
		public const int Undefined = - 4142;
	}
	internal static class NumberFormats
	{
		public const string GeneralNumberFormat = "General";
		public const string TextFormat = "@";
	}
}
