/*
 * A color that can be set directly, by index, or by theme color with tint and shade.
 */
using System.Drawing;

namespace GrapeCity.Documents.Excel
{
  public interface IFormatColor
  {
    Color Color { get; set; }
      
    int ColorIndex { get; set; }
      
    ThemeColor ThemeColor { get; set; }
      
    double TintAndShade { get; set; }
  }
}
