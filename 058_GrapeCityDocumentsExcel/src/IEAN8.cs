namespace GrapeCity.Documents.Excel
{
  /// <summary>
  /// EAN-8 settings: the font and label options only (Ean8Barcode).
  /// </summary>
  public interface IEAN8 : IBarcode, IFontOption, ILabelOption
  {
  }
}
