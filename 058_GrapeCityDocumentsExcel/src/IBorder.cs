using System.Drawing;

namespace GrapeCity.Documents.Excel
{
  /// <summary>
  /// A single border's color, given directly, by index, or by theme with tint, plus its line style
  /// and Clear.
  /// </summary>
  public interface IBorder
  {
    Color Color{get;set;}

		int ColorIndex { get; set; }

		ThemeColor ThemeColor { get; set; }

		double TintAndShade { get; set; }

		BorderLineStyle LineStyle { get; set; }

    void Clear();
  }
}
