/*
 * Negative data bar fill and border colors, each paired with its color type.
 */
namespace GrapeCity.Documents.Excel
{
  public interface INegativeBarFormat
  {
    IFormatColor BorderColor { get; }

    DataBarNegativeColorType BorderColorType { get; set; }

    IFormatColor Color { get; }

    DataBarNegativeColorType ColorType { get; set; }
  }
}
