/*
 * Holds one shared integer constant, Undefined, for the Excel export code.
 */
namespace GrapeCity.QuaveRen.Export.Excel.DDR.Common
{
	internal static class Constants
	{
		public const int Undefined = -4142;
	}
}
