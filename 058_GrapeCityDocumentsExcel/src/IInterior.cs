/*
 * Fill settings: a main color and a pattern color, each given directly, by index, or by theme with
 * tint, plus the pattern and a read-only untyped gradient.
 */
using System.Drawing;

namespace GrapeCity.Documents.Excel
{
  public interface IInterior
  {
    Color Color { get; set; }
    
    int ColorIndex { get; set; }
    ThemeColor ThemeColor { get; set; }
    double TintAndShade { get; set; }
    Pattern Pattern { get; set; }
    Color PatternColor { get; set; }
    int PatternColorIndex { get; set; }
    ThemeColor PatternThemeColor { get; set; }
    double PatternTintAndShade { get; set; }
    object Gradient { get; }
  }
}
