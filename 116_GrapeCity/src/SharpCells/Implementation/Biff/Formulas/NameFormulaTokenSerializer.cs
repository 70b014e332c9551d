/*
 * Serializes defined-name tokens as the id byte, a 1-based name index and two zero bytes. Read
 * subtracts one to look the name up in the workbook's Names collection and discards the trailing
 * value.
 */
using GrapeCity.SharpCells.Implementation.Formulas;
using System;
using System.IO;
namespace GrapeCity.SharpCells.Implementation.Biff.Formulas
{
  internal class NameFormulaTokenSerializer : FormulaTokenSerializer
  {
    public override void Write(SerializationManager manager, FormulaSerializationContext context, Token token)
    {
      BinaryWriter binaryWriter = manager.BinaryWriter;
      binaryWriter.Write((byte) token.Id);
      NameToken nameToken = (NameToken) token;
      // The stored index is one-based, so a Name with Index 0 is written as 1.
      binaryWriter.Write((ushort) (nameToken.Name.Index + 1));
      binaryWriter.Write((ushort) 0);
    }

    public override Token Read(SerializationManager manager, FormulaSerializationContext context, FormulaTokenId id)
    {
      BinaryReader binaryReader = manager.BinaryReader;
      NameToken nameToken = new NameToken();
      nameToken.Name = (Name) context.Workbook.Names[(object) ((int) binaryReader.ReadUInt16() - 1)];
      // Read only to advance past the two bytes that Write fills with zero.
      int num = (int) binaryReader.ReadUInt16();
      return (Token) nameToken;
    }
  }
}
