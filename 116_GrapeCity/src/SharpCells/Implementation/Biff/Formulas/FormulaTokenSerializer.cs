/*
 * Base class for per-token-kind serializers. Every implementation here writes the id byte in
 * Write. Read receives the id, which has already been read, and consumes only the payload that
 * follows it.
 */
using GrapeCity.SharpCells.Implementation.Formulas;
namespace GrapeCity.SharpCells.Implementation.Biff.Formulas
{
  internal abstract class FormulaTokenSerializer
  {
    public abstract void Write(
      SerializationManager manager,
      FormulaSerializationContext context,
      Token token);

    public abstract Token Read(
      SerializationManager manager,
      FormulaSerializationContext context,
      FormulaTokenId id);
  }
}
