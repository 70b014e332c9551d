/*
 * Code 39 barcode options: start and stop characters in the label, check digit, NwRatio, full
 * ASCII, and the inherited font and label settings.
 */
namespace GrapeCity.Documents.Excel
{
  public interface ICode39 : IBarcode, IFontOption, ILabelOption
  {
    bool LabelWithStartAndStopCharacter { get; }
   
    bool CheckDigit { get; }
   
    int NwRatio { get; }
   
    bool FullASCII { get; }
  }
}
