/*
 * Implements closefile: pops a file object and sets the context's remaining byte count to 0, the
 * value bytesavailable then reports. A non-file operand is still popped before TypeCheck is
 * raised.
 */
namespace GrapeCity.Documents.OpenType
{
  internal class CloseFileOperator : OperatorObject
  {
    private CloseFileOperator () : base (GrapeCity.Documents.PostScript.PsOperatorType.CloseFile, "closefile"){ }
    public override void Execute (PostScriptContext context) {
      PsObjectValue file = context.OperandStackProperty.Pop();
      if (file.ObjectType == GrapeCity.Documents.PostScript.PsObjectType.File)
        context.BytesRemainingProperty = 0;
      else
        ErrorThrower.ThrowPsError(GrapeCity.Documents.PostScript.PsError.TypeCheck);
    }
    public static readonly CloseFileOperator CloseFileOperatorInstance = new CloseFileOperator();
  }
}
