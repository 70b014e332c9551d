/*
 * email is 0, so it is the default; none is 4.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    internal enum PrintQuality2
    {
        email,
        screen,
        print,
        hqprint,
        none
    }
}
