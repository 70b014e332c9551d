/*
 * How cell errors print: as displayed, blank, as a dash or as NA.
 */
namespace GrapeCity.Documents.Excel
{
    public enum PrintErrors
    {
        Displayed,
        Blank,
        Dash,
        NA
    }
}
