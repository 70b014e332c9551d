/*
 * Pane regions; BottomRight is 0 and TopLeft is 3, so the default is BottomRight.
 */
namespace GrapeCity.Documents.Excel
{
  internal enum PaneRegion
  {
    BottomRight,
    TopRight = 1,
    BottomLeft = 2,
    TopLeft = 3,
  }
}
