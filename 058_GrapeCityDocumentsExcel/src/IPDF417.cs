/*
 * PDF417 barcode: error correction level, rows, columns and a compact flag.
 */
namespace GrapeCity.Documents.Excel
{
  public interface IPDF417 : IBarcode
  {
    int ErrorCorrectionLevel { get; }
    
    int Rows { get; }
    
    int Columns { get; }
    
    bool Compact { get; }
  }
}
