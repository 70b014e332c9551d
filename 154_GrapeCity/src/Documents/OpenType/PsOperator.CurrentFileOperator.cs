/*
 * Implements currentfile by pushing PsObjectValue.EmptyProcedure; it reads no operands and no
 * stream state from the context.
 */
namespace GrapeCity.Documents.OpenType
{
  internal class CurrentFileOperator : OperatorObject
  {
    private CurrentFileOperator () : base (GrapeCity.Documents.PostScript.PsOperatorType.CurrentFile, "currentfile"){ }
    public override void Execute (PostScriptContext context) { context.OperandStackProperty.Push(PsObjectValue.EmptyProcedure); }
    public static readonly CurrentFileOperator CurrentFileOperatorInstance = new CurrentFileOperator();
  }
}
