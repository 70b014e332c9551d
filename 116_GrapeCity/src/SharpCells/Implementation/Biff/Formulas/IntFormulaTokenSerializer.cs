/*
 * Serializes integer constant tokens as the id byte followed by the value, which Read takes back
 * as an unsigned 16-bit number. Values therefore round-trip only within 0–65535.
 */
using GrapeCity.SharpCells.Implementation.Formulas;
using System.IO;
namespace GrapeCity.SharpCells.Implementation.Biff.Formulas
{
  internal class IntFormulaTokenSerializer : FormulaTokenSerializer
  {
    public override void Write(SerializationManager manager, FormulaSerializationContext context, Token token)
    {
      BinaryWriter binaryWriter = manager.BinaryWriter;
      IntToken intToken = (IntToken) token;
      binaryWriter.Write((byte) intToken.Id);
      binaryWriter.Write(intToken.Value);
    }

    public override Token Read(SerializationManager manager, FormulaSerializationContext context, FormulaTokenId id)
    {
      return (Token) new IntToken(manager.BinaryReader.ReadUInt16());
    }
  }
}
