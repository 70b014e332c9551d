/*
 * Serializes string constant tokens as the id byte followed by the text in the format of
 * Utility.WriteN1UnicodeString. Read decodes it with the matching ReadN1UnicodeString.
 */
using GrapeCity.SharpCells.Implementation.Formulas;
using System.IO;
namespace GrapeCity.SharpCells.Implementation.Biff.Formulas
{
  internal class StrFormulaTokenSerializer : FormulaTokenSerializer
  {
    public override void Write(SerializationManager manager, FormulaSerializationContext context, Token token)
    {
      BinaryWriter bw = manager.BinaryWriter;
      StrToken strToken = (StrToken) token;
      bw.Write((byte) strToken.Id);
      Utility.WriteN1UnicodeString(bw, strToken.Value);
    }

    public override Token Read(SerializationManager manager, FormulaSerializationContext context, FormulaTokenId id)
    {
      return (Token) new StrToken(Utility.ReadN1UnicodeString(manager.BinaryReader));
    }
  }
}
