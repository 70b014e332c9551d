/*
 * Read-only base for the barcode types: encoded value, colors, symbology, and quiet-zone sizes on
 * each side.
 */
namespace GrapeCity.Documents.Excel
{
  public interface IBarcode 
  {
    string Value { get; }

    string Color { get; }

    string BackgroundColor { get; }

    BarcodeType CodeType { get; }

    int QuietZoneLeft { get; }

    int QuietZoneRight { get; }

    int QuietZoneTop { get; }

    int QuietZoneBottom { get; }
  }
}
