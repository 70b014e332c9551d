/*
 * Optional font size, bold, weight and theme color handed to new text bodies.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
  internal class ChartTextDefaults
  {
    public double? Size;
    public bool? Bold;
    public int? Weight;
    public ThemeColor? Color;
  }
}
