/*
 * Codabar barcode with check digit and NwRatio, plus font and label options.
 */
namespace GrapeCity.Documents.Excel
{
  public interface ICodabar : IBarcode, IFontOption, ILabelOption
  {
    bool CheckDigit { get; }
   
    int NwRatio { get; }
  }
}
