/*
 * Range unit: Cell is 0 (the default), Row is 1 and Column is 2.
 */
namespace GrapeCity.Documents.Excel
{
  internal enum RangeUnit
  {
    Cell,
    Row = 1,
    Column = 2,
  }
}
