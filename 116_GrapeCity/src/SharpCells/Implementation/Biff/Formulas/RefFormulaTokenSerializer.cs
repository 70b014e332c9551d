/*
 * Serializes single-cell reference tokens as the id byte plus the 4-byte cell. Read decodes the
 * cell into Cell1 and picks the token class by id: the Ref group gives RefToken, the RefErr group
 * RefErrToken and the RefN group RefNToken. Any other id throws ApplicationException after the
 * cell bytes have been consumed.
 */
using GrapeCity.SharpCells.Implementation.Formulas;
using System;
using System.Globalization;
using System.IO;
namespace GrapeCity.SharpCells.Implementation.Biff.Formulas
{
  internal class RefFormulaTokenSerializer : FormulaTokenSerializer
  {
    public override void Write(SerializationManager manager, FormulaSerializationContext context, Token token)
    {
      BinaryWriter binaryWriter = manager.BinaryWriter;
      RefToken refToken = (RefToken) token;
      binaryWriter.Write((byte) refToken.Id);
      FormulaTokenSerializerUtility.WriteCellA(binaryWriter, refToken.CellReference.Cell1);
    }

    public override Token Read(SerializationManager manager, FormulaSerializationContext context, FormulaTokenId id)
    {
      BinaryReader binaryReader = manager.BinaryReader;
      // Starts from CellReference.Empty, so only Cell1 is filled and Cell2 keeps its empty value.
      CellReference c = CellReference.Empty;
      FormulaTokenSerializerUtility.ReadCellA(binaryReader, ref c.Cell1);
      switch (id)
      {
        case FormulaTokenId.Ref:
        case FormulaTokenId.RefV:
        case FormulaTokenId.RefA:
          return (Token) new RefToken()
          {
            CellReference = c
          };
        case FormulaTokenId.RefErr:
        case FormulaTokenId.RefErrV:
        case FormulaTokenId.RefErrA:
          return (Token) new RefErrToken()
          {
            CellReference = c
          };
        case FormulaTokenId.RefN:
        case FormulaTokenId.RefNV:
        case FormulaTokenId.RefNA:
          return (Token) new RefNToken()
          {
            CellReference = c
          };
        default:
          throw new ApplicationException(string.Format((IFormatProvider) CultureInfo.InvariantCulture, Resources.GetString("FormulaReadError"), (object) id, (object) nameof (RefFormulaTokenSerializer)));
      }
    }
  }
}
