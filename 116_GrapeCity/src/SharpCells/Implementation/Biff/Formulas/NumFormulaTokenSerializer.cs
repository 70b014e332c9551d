/*
 * Serializes numeric constant tokens as the id byte followed by an 8-byte double.
 */
using GrapeCity.SharpCells.Implementation.Formulas;
using System.IO;
namespace GrapeCity.SharpCells.Implementation.Biff.Formulas
{
  internal class NumFormulaTokenSerializer : FormulaTokenSerializer
  {
    public override void Write(SerializationManager manager, FormulaSerializationContext context, Token token)
    {
      BinaryWriter binaryWriter = manager.BinaryWriter;
      NumToken numToken = (NumToken) token;
      binaryWriter.Write((byte) numToken.Id);
      // Casting to double makes the writer emit exactly 8 bytes, matching ReadDouble.
      binaryWriter.Write((double) numToken.Value);
    }

    public override Token Read(SerializationManager manager, FormulaSerializationContext context, FormulaTokenId id)
    {
      return (Token) new NumToken(manager.BinaryReader.ReadDouble());
    }
  }
}
