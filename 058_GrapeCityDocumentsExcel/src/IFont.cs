using System.Drawing;

namespace GrapeCity.Documents.Excel
{
  /// <summary>
  /// Font settings: bold, italic, strikethrough, subscript, superscript, underline, name, size, a
  /// color given directly, by index, or by theme with tint, and a theme font.
  /// </summary>
  public interface IFont
  {
    bool Bold { get; set; }

    Color Color { get; set; }

    int ColorIndex { get; set; }

    bool Italic { get; set; }

    string Name { get; set; }

    double Size { get; set; }

    bool Strikethrough { get; set; }

    bool Subscript { get; set; }

    bool Superscript { get; set; }

    ThemeColor ThemeColor { get; set; }

    double TintAndShade { get; set; }

    UnderlineType Underline { get; set; }

    ThemeFont ThemeFont { get; set; }
  }
}
