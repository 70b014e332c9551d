/*
 * Implements currentpoint: the stored point is in device space, so it is mapped back through the
 * inverse of the current matrix and pushed as x, then y.
 */
namespace GrapeCity.Documents.OpenType
{
  internal class CurrentPointOperator : OperatorObject
  {
    private CurrentPointOperator () : base (GrapeCity.Documents.PostScript.PsOperatorType.CurrentPoint, "currentpoint"){ }
    public override void Execute (PostScriptContext context) {
      if (!context.CurrentPointProperty.HasValue)
        ErrorThrower.ThrowPsError(GrapeCity.Documents.PostScript.PsError.NoCurrentPoint);
      System.Numerics.Vector2 devicePoint = context.CurrentPointProperty.Value;
      System.Numerics.Matrix3x2 inverse;
      // A singular matrix, such as a scale by 0, cannot be inverted and raises UndefinedResult.
      // With a scale of 2, a stored (20, 10) is pushed as 10 and 5.
      if (!System.Numerics.Matrix3x2.Invert(context.CurrentMatrixProperty, out inverse))
        ErrorThrower.ThrowPsError(GrapeCity.Documents.PostScript.PsError.UndefinedResult);
      System.Numerics.Vector2 userPoint = System.Numerics.Vector2.Transform(devicePoint, inverse);
      context.OperandStackProperty.Push(new PsObjectValue(userPoint.X));
      context.OperandStackProperty.Push(new PsObjectValue(userPoint.Y));
    }
    public static readonly CurrentPointOperator CurrentPointOperatorInstance = new CurrentPointOperator();
  }
}
