/*
 * Four alignment modes; Center is 0, so it is the default value.
 */
namespace GrapeCity.Documents.Excel
{
    internal enum CellAlignMode
    {
        Center = 0,
        Distributed = 1,
        Left = 2,
        NoControl = 3
    }
}
