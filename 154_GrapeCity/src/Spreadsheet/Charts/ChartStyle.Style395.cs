/*
 * Builds a chart style from CreateDefaultStyle6, then sets its style code to 395.
 */
namespace GrapeCity.Spreadsheet.Charts;

public partial class ChartStyle
{

    private static ChartStyle CreateDefault8()
    {
        ChartStyle style = CreateDefaultStyle6();
        style.defaultStyleCode = 395;
        return style;
    }
}
