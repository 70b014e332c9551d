namespace GrapeCity.Documents.Excel
{
  /// <summary>
  /// GS1-128 settings: the font and label options only (Gs1128Barcode).
  /// </summary>
  public interface IGS1128 : IBarcode, IFontOption, ILabelOption
  {
  }
}
