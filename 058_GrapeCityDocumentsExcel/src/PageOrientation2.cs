/*
 * Portrait is 0 (the default) and Landscape is 1.
 */
namespace GrapeCity.Documents.Excel
{
    internal enum PageOrientation2
    {
        Portrait = 0,
        Landscape = 1
    }
}
