/*
 * Adds nothing to the base chart element, so the base Clone still returns a ChartWall instance.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
	internal class ChartWall : ChartElement2
	{
	}
}
