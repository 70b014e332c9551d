/*
 * Sparkline scale modes, named group, single and custom.
 */
namespace GrapeCity.Documents.Excel
{
    public enum SparkScale
    {
        SparkScaleGroup,
        SparkScaleSingle,
        SparkScaleCustom
    }
}
