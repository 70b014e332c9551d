/*
 * Text direction; Context is 0, RightToLeft is 1 and LeftToRight is 2.
 */
namespace GrapeCity.Documents.Excel
{
  internal enum TextDirection2
  {
    Context,
    RightToLeft = 1,
    LeftToRight = 2,
  }
}
