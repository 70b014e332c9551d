/*
 * Implements cvn: a string on top is replaced by the name FindNameFromString returns for it. The
 * string's token type is kept, so an executable string yields an executable name. Other types
 * raise TypeCheck.
 */
namespace GrapeCity.Documents.OpenType
{
  internal class CvnOperator : OperatorObject
  {
    private CvnOperator () : base (GrapeCity.Documents.PostScript.PsOperatorType.Cvn, "cvn"){ }
    public override void Execute (PostScriptContext context) {
      PsObjectValue top = context.OperandStackProperty.Peek();
      StringObject text = top.Value as StringObject;
      if (text != null)
        context.OperandStackProperty.Replace(new PsObjectValue((PsObject) context.FindNameFromString(text), top.TokenType));
      else
        ErrorThrower.ThrowPsError(GrapeCity.Documents.PostScript.PsError.TypeCheck);
    }
    public static readonly CvnOperator CvnOperatorInstance = new CvnOperator();
  }
}
