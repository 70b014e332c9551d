/*
 * Read-only font family, style, weight, decoration and alignment as strings, with an integer size.
 */
namespace GrapeCity.Documents.Excel
{
  public interface IFontOption
  {
    string FontFamily { get; }

    string FontStyle { get; }

    string FontWeight { get; }

    string FontTextDecoration { get; }

    string FontTextAlign { get; }

    int FontSize { get; }
  }
}
