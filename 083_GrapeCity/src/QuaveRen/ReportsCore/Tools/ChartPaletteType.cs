/*
 * Source of chart palette colors: standard, custom or theme.
 */
namespace GrapeCity.QuaveRen.ReportsCore.Tools
{
    public enum ChartPaletteType
    {
        Standard,
        Custom,
        Theme
    }
}
