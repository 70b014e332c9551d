/*
 * Hide is 0, so default(VisibilityMode) is Hide.
 */
namespace GrapeCity.Documents.Excel
{
  internal enum VisibilityMode
  {
    Hide,
    Show = 1,
    Auto = 2,
  }
}
