/*
 * Print resolutions; the members hold the ordinals 0 to 7, not the dpi figures.
 */
namespace GrapeCity.Documents.Excel
{
    public enum PrintQuality
    {
        Dpi72,
        Dpi96,
        Dpi144,
        Dpi200,
        Dpi300,
        Dpi600,
        Dpi1200,
        Dpi2400
    }
}
