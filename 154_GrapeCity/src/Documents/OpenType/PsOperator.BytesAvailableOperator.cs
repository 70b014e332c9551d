/*
 * Implements bytesavailable: a file object on top is replaced by the context's remaining byte
 * count, which closefile sets to 0. Any other type raises TypeCheck.
 */
namespace GrapeCity.Documents.OpenType
{
  internal class BytesAvailableOperator : OperatorObject
  {
    private BytesAvailableOperator () : base (GrapeCity.Documents.PostScript.PsOperatorType.BytesAvailable, "bytesavailable"){ }
    public override void Execute (PostScriptContext context) {
      if (context.OperandStackProperty.Peek().ObjectType == GrapeCity.Documents.PostScript.PsObjectType.File)
        context.OperandStackProperty.Replace(new PsObjectValue(context.BytesRemainingProperty));
      else
        ErrorThrower.ThrowPsError(GrapeCity.Documents.PostScript.PsError.TypeCheck);
    }
    public static readonly BytesAvailableOperator BytesAvailableOperatorInstance = new BytesAvailableOperator();
  }
}
