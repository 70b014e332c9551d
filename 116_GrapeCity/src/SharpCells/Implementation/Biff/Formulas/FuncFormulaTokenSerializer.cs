/*
 * Serializes fixed-argument function tokens as the id byte and a 16-bit function number, with no
 * argument count.
 */
using GrapeCity.SharpCells.Implementation.Formulas;
using System.IO;
namespace GrapeCity.SharpCells.Implementation.Biff.Formulas
{
  internal class FuncFormulaTokenSerializer : FormulaTokenSerializer
  {
    public override void Write(SerializationManager manager, FormulaSerializationContext context, Token token)
    {
      BinaryWriter binaryWriter = manager.BinaryWriter;
      FixedArgumentsFunctionToken argumentsFunctionToken = (FixedArgumentsFunctionToken) token;
      binaryWriter.Write((byte) argumentsFunctionToken.Id);
      binaryWriter.Write((ushort) argumentsFunctionToken.ExcelFunctionNumber);
    }

    public override Token Read(SerializationManager manager, FormulaSerializationContext context, FormulaTokenId id)
    {
      // Only the function number is read; the passed id is not used in building the token.
      return (Token) new FixedArgumentsFunctionToken((ExcelFunctionNumber) manager.BinaryReader.ReadUInt16());
    }
  }
}
