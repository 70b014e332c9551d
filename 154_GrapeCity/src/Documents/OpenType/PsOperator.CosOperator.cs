/*
 * Implements cos on an angle in degrees. An integer or real on top is converted to radians and
 * replaced by its cosine as a float: 60 gives about 0.5, and 90 gives a value close to but not
 * exactly 0. Other types raise TypeCheck.
 */
namespace GrapeCity.Documents.OpenType
{
  internal class CosOperator : OperatorObject
  {
    private CosOperator () : base (GrapeCity.Documents.PostScript.PsOperatorType.Cos, "cos"){ }
    public override void Execute (PostScriptContext context) {
      PsObjectValue top = context.OperandStackProperty.Peek();
      double degrees = 0.0;
      if (top.ObjectType == GrapeCity.Documents.PostScript.PsObjectType.Integer)
        degrees = (double) top.GetInt();
      else {
        RealObject real = top.Value as RealObject;
        if (real != null)
          degrees = real.Value;
        else
          ErrorThrower.ThrowPsError(GrapeCity.Documents.PostScript.PsError.TypeCheck);
      }
      context.OperandStackProperty.Replace(new PsObjectValue((float) System.Math.Cos(degrees * (System.Math.PI / 180.0))));
    }
    public static readonly CosOperator CosOperatorInstance = new CosOperator();
  }
}
