/*
 * One gradient color stop: its position, a color given directly or by theme with tint, and Delete.
 */
using System.Drawing;

namespace GrapeCity.Documents.Excel
{
  public interface IColorStop
  {
    Color Color { get; set; }

    double Position { get; set; }

    ThemeColor ThemeColor { get; set; }

    double TintAndShade { get; set; }

    void Delete();
  }
}
