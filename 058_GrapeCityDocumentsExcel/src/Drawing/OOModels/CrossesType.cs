/*
 * autoZero is 0 and the default; max is 1 and min is 2.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    internal enum CrossesType
    {
        autoZero,
        max,
        min
    }
}
