/*
 * Returns the fixed string "chartspace" whatever entry, sheet or archive is passed.
 */
namespace GrapeCity.Documents.Excel
{
	internal static class ChartSpaceNameProvider
	{
		public static object GetChartSpaceName(IPackageEntry entry, Worksheet3 sheet, IPackageArchive archive)
		{
			return "chartspace";
		}
	}
}
