/*
 * maxMin is 0, so a zeroed value means maxMin, not minMax.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    internal enum AxisOrientation
    {
        maxMin,
        minMax
    }
}
