/*
 * Handles tokens with no payload: Write emits only the id byte. Read maps the id to a token: the
 * BinaryAdd–BinaryRange range gives binary operators, UnaryPlus–UnaryPercent gives unary
 * operators, and MissArg and Paren each get their own token. Any other id throws
 * ApplicationException.
 */
using GrapeCity.SharpCells.Implementation.Formulas;
using System;
using System.Globalization;
namespace GrapeCity.SharpCells.Implementation.Biff.Formulas
{
  internal class SimpleFormulaTokenSerializer : FormulaTokenSerializer
  {
    public override void Write(SerializationManager manager, FormulaSerializationContext context, Token token)
    {
      manager.BinaryWriter.Write((byte) token.Id);
    }

    public override Token Read(SerializationManager manager, FormulaSerializationContext context, FormulaTokenId id)
    {
      // These range checks rely on each operator group having contiguous enum values.
      if (id >= FormulaTokenId.BinaryAdd && id <= FormulaTokenId.BinaryRange)
        return (Token) new BinaryOperatorToken(id);
      if (id >= FormulaTokenId.UnaryPlus && id <= FormulaTokenId.UnaryPercent)
        return (Token) new UnaryOperatorToken(id);
      if (id == FormulaTokenId.MissArg)
        return (Token) new MissArgToken();
      if (id == FormulaTokenId.Paren)
        return (Token) new ParenToken();
      throw new ApplicationException(string.Format((IFormatProvider) CultureInfo.InvariantCulture, Resources.GetString("FormulaReadError"), (object) id, (object) nameof (SimpleFormulaTokenSerializer)));
    }
  }
}
