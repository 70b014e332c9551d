/*
 * Code 128 barcode exposing its code set plus font and label options.
 */
namespace GrapeCity.Documents.Excel
{
  public interface ICode128 : IBarcode, ILabelOption, IFontOption
  {
    string CodeSet { get; }
  }
}
