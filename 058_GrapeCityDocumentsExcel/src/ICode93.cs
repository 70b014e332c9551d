/*
 * Code 93 barcode with check digit and full ASCII flags, plus font and label options.
 */
namespace GrapeCity.Documents.Excel
{
  public interface ICode93 : IBarcode, IFontOption, ILabelOption
  {
		bool CheckDigit { get; }
		
    bool FullASCII { get; }
  }
}
