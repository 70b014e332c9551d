/*
 * Serializes variable-argument function tokens as the id byte, a one-byte argument count, then a
 * 16-bit function number. Both numbers have their top bit cleared on write and again on read.
 */
using GrapeCity.SharpCells.Implementation.Formulas;
using System.IO;
namespace GrapeCity.SharpCells.Implementation.Biff.Formulas
{
  internal class FuncVarFormulaTokenSerializer : FormulaTokenSerializer
  {
    public override void Write(SerializationManager manager, FormulaSerializationContext context, Token token)
    {
      BinaryWriter binaryWriter = manager.BinaryWriter;
      VariableArgumentsFunctionToken argumentsFunctionToken = (VariableArgumentsFunctionToken) token;
      binaryWriter.Write((byte) argumentsFunctionToken.Id);
      // Keeps the low 7 bits of the count, so 130 would be written as 2.
      binaryWriter.Write((byte) ((uint) argumentsFunctionToken.NumberOfArguments & (uint) sbyte.MaxValue));
      // Keeps the low 15 bits of the function number, clearing the top bit.
      binaryWriter.Write((ushort) ((uint) (ushort) argumentsFunctionToken.ExcelFunctionNumber & (uint) short.MaxValue));
    }

    public override Token Read(SerializationManager manager, FormulaSerializationContext context, FormulaTokenId id)
    {
      BinaryReader binaryReader = manager.BinaryReader;
      // Masking on read drops any top bit set in the file, so such flags never reach the token.
      byte num1 = (byte) ((uint) binaryReader.ReadByte() & (uint) sbyte.MaxValue);
      ushort num2 = (ushort) ((uint) binaryReader.ReadUInt16() & (uint) short.MaxValue);
      return (Token) new VariableArgumentsFunctionToken((ExcelFunctionNumber) num2)
      {
        NumberOfArguments = num1
      };
    }
  }
}
