/*
 * EAN-13 barcode with add-on text and the add-on label position.
 */
namespace GrapeCity.Documents.Excel
{
  public interface IEAN13 : IBarcode, IFontOption, ILabelOption
  {
    string AddOn { get; }
    
    string AddOnLabelPosition { get; }
  }
}
