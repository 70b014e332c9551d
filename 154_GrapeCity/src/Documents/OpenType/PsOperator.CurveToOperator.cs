/*
 * Implements curveto: pops six numbers and transforms the two control points and the end point
 * from user space to device space with the current matrix. It passes them to the renderer and
 * stores the device end point as the new current point, which currentpoint later maps back.
 */
namespace GrapeCity.Documents.OpenType
{
  internal class CurveToOperator : OperatorObject
  {
    private CurveToOperator () : base (GrapeCity.Documents.PostScript.PsOperatorType.CurveTo, "curveto"){ }
    public override void Execute (PostScriptContext context) {
      // Both a renderer and a current point must exist before any operand is popped.
      if (context.Renderer2 == null)
        ErrorThrower.ThrowPsError(GrapeCity.Documents.PostScript.PsError.NoPsRenderer);
      if (!context.CurrentPointProperty.HasValue)
        ErrorThrower.ThrowPsError(GrapeCity.Documents.PostScript.PsError.NoCurrentPoint);
      PsObjectValue y3;
      PsObjectValue x3;
      PsObjectValue y2;
      context.OperandStackProperty.Pop3(out y3, out x3, out y2);
      PsObjectValue x2;
      PsObjectValue y1;
      PsObjectValue x1;
      context.OperandStackProperty.Pop3(out x2, out y1, out x1);
      System.Numerics.Vector2 control1 = new System.Numerics.Vector2(x1.GetNumber(), y1.GetNumber());
      System.Numerics.Vector2 control2 = new System.Numerics.Vector2(x2.GetNumber(), y2.GetNumber());
      System.Numerics.Vector2 end = new System.Numerics.Vector2(x3.GetNumber(), y3.GetNumber());
      System.Numerics.Vector2 deviceControl1 = System.Numerics.Vector2.Transform(control1, context.CurrentMatrixProperty);
      System.Numerics.Vector2 deviceControl2 = System.Numerics.Vector2.Transform(control2, context.CurrentMatrixProperty);
      System.Numerics.Vector2 deviceEnd = System.Numerics.Vector2.Transform(end, context.CurrentMatrixProperty);
      // The renderer receives device coordinates only. With a current matrix scaling by 2, a user
      // end point (5, 5) reaches it as (10, 10) and is stored that way.
      context.Renderer2.CurveTo(deviceControl1.X, deviceControl1.Y, deviceControl2.X, deviceControl2.Y, deviceEnd.X, deviceEnd.Y);
      context.CurrentPointProperty = new System.Nullable<System.Numerics.Vector2>(deviceEnd);
    }
    public static readonly CurveToOperator CurveToOperatorInstance = new CurveToOperator();
  }
}
