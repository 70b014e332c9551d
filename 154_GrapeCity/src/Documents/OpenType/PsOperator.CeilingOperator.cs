/*
 * Implements ceiling: a real on top is replaced by its ceiling, computed in double and stored back
 * as a float, so 2.1 becomes 3.0 and -2.9 becomes -2.0. An integer is left untouched, and anything
 * else raises TypeCheck.
 */
namespace GrapeCity.Documents.OpenType
{
  internal class CeilingOperator : OperatorObject
  {
    private CeilingOperator () : base (GrapeCity.Documents.PostScript.PsOperatorType.Ceiling, "ceiling"){ }
    public override void Execute (PostScriptContext context) {
      PsObjectValue top = context.OperandStackProperty.Peek();
      RealObject real = top.Value as RealObject;
      if (real != null)
        context.OperandStackProperty.Replace(new PsObjectValue((float) System.Math.Ceiling((double) real.Value)));
      else if (top.ObjectType != GrapeCity.Documents.PostScript.PsObjectType.Integer)
        ErrorThrower.ThrowPsError(GrapeCity.Documents.PostScript.PsError.TypeCheck);
    }
    public static readonly CeilingOperator CeilingOperatorInstance = new CeilingOperator();
  }
}
