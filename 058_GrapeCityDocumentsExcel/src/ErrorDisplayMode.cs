/*
 * How errors are displayed, 0 to 3; Displayed is 0, the default.
 */
namespace GrapeCity.Documents.Excel
{
  internal enum ErrorDisplayMode
  {
    Displayed,
    Blank = 1,
    Dash = 2,
    NA = 3,
  }
}
