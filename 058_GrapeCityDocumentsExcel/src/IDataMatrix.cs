/*
 * Read-only Data Matrix barcode options: ECC mode, Ecc200 and Ecc00140 settings, structure append
 * flag, structure number and file identifier.
 */
namespace GrapeCity.Documents.Excel
{
  public interface IDataMatrix : IBarcode
  {
    EccMode EccMode { get; }
   
    string Ecc200SymbolSize { get; }
   
    string Ecc200EndcodingMode { get; }
  
    string Ecc00140SymboleSize { get; }
   
    bool StructureAppend { get; }
   
    int StructureNumber { get; }
   
    int FileIdentifier { get; }
  }
}
