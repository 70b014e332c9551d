/*
 * Page order 0 to 2; Auto is 0, the default.
 */
namespace GrapeCity.Documents.Excel
{
  internal enum PageOrder
  {
    Auto,
    DownThenOver = 1,
    OverThenDown = 2,
  }
}
