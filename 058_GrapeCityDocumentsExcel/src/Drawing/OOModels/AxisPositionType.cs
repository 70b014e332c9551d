/*
 * between is 0, so it is what a default value holds; midCat is 1.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    internal enum AxisPositionType
    {
        between,
        midCat
    }
}
