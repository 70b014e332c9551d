/*
 * Selection target 0 to 2; Cells is 0, the default.
 */
namespace GrapeCity.Documents.Excel
{
  internal enum SelectionTarget
  {
    Cells,
    EntireRowColumn = 1,
    None = 2,
  }
}
