/*
 * Data Matrix conversion runs the base conversion, then Encode, then PlaceModule. Subclasses
 * supply encoding and module placement by overriding these hooks and MaxCodeWords.
 */
using GrapeCity.QuaveRen.Options;
using System;

namespace GrapeCity.QuaveRen.BarCodes.GC
{
  internal abstract class InnerDataMatrix : InnerBarCodeBase
  {
    protected InnerDataMatrix() { }

    public DataMatrixEcc200SymbolSize Ecc200SymbolSize = DataMatrixEcc200SymbolSize.SquareAuto;
    public DataMatrixEcc000_140SymbolSize Ecc000_140SymbolSize = DataMatrixEcc000_140SymbolSize.Auto;
    public DataMatrixEcc200EncodingMode Ecc200EncodingMode = DataMatrixEcc200EncodingMode.Auto;
    public DataMatrixEccMode EccMode = DataMatrixEccMode.ECC200;

    public bool StructuredAppend;
    public int StructureNumber;
    public byte FileIdentifier;
    public bool UseISOStandardPlacement;

    public const int QuietZone = 0;

    public virtual int MaxCodeWords
    {
      get { return 4096; }
    }

    protected override void OnConvertCode()
    {
      base.OnConvertCode();

      try
      {
        Encode();
      }
      catch (BarCodeException)
      {
        // A BarCodeException is rethrown unchanged; any other encoding failure is wrapped as a
        // value error.
        throw;
      }
      catch (Exception ex)
      {
        throw new BarCodeException(BarCodes.Resources.Resources.Error_ValueError, ex);
      }

      // Only reached when Encode completes without throwing.
      PlaceModule();
    }

    protected virtual void Encode()
    {
      // Allocates a fresh bha buffer of MaxCodeWords bytes, 4096 unless a subclass overrides it.
      bha = new byte[MaxCodeWords];
    }

    protected virtual void PlaceModule()
    {
    }
  }
}
