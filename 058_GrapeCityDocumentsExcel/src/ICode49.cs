/*
 * Code 49 barcode with a grouping flag and group number, plus font and label options.
 */
namespace GrapeCity.Documents.Excel
{
  public interface ICode49 : IBarcode, IFontOption, ILabelOption
  {
    bool Grouping { get; }
   
    int GroupNo { get; }
  }
}
