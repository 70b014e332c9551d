/*
 * Serializes Exp and Tbl formula tokens as the token id byte followed by a row and a column, which
 * Read takes back as two unsigned 16-bit values. Write emits the id byte itself. Read is handed
 * the id already consumed and reads only the two values. Any other id raises ArgumentException.
 */
using GrapeCity.SharpCells.Implementation.Formulas;
using System;
using System.Globalization;
using System.IO;
namespace GrapeCity.SharpCells.Implementation.Biff.Formulas
{
  internal class ExpTblFormulaTokenSerializer : FormulaTokenSerializer
  {
    public override void Write(SerializationManager manager, FormulaSerializationContext context, Token token)
    {
      BinaryWriter binaryWriter = manager.BinaryWriter;
      // The id byte goes first so the reader can choose this serializer before it calls Read.
      binaryWriter.Write((byte)token.Id);
      switch (token.Id)
      {
        case FormulaTokenId.Exp:
          binaryWriter.Write(((ExpToken) token).row);
          binaryWriter.Write(((ExpToken) token).column);
          break;
        case FormulaTokenId.Tbl:
          binaryWriter.Write(((TblToken) token).row);
          binaryWriter.Write(((TblToken) token).column);
          break;
        default:
          throw new ArgumentException(string.Format((IFormatProvider) CultureInfo.InvariantCulture, Resources.GetString("FormulaWriteError"), (object) token.Id, (object) "ExTblFormulaTokenSerializer"));
      }
    }

    public override Token Read(SerializationManager manager, FormulaSerializationContext context, FormulaTokenId id)
    {
      BinaryReader binaryReader = manager.BinaryReader;
      // Both values are read before the id is checked, so an unexpected id still consumes four
      // bytes before the exception.
      ushort row = binaryReader.ReadUInt16();
      ushort column = binaryReader.ReadUInt16();
      switch (id)
      {
        case FormulaTokenId.Exp:
          return (Token) new ExpToken(row, column);
        case FormulaTokenId.Tbl:
          return (Token) new TblToken(row, column);
        default:
          throw new ArgumentException(string.Format((IFormatProvider) CultureInfo.InvariantCulture, Resources.GetString("FormulaWriteError"), (object) id, (object) "ExTblFormulaTokenSerializer"));
      }
    }
  }
}
