/*
 * Implements cvx, the mirror of cvlit: names, strings, procedures and nulls get their executable
 * form, and a non-empty array becomes a procedure over the same elements, offset and length. Other
 * types are left untouched.
 */
namespace GrapeCity.Documents.OpenType
{
  internal class CvxOperator : OperatorObject
  {
    private CvxOperator () : base (GrapeCity.Documents.PostScript.PsOperatorType.Cvx, "cvx"){ }
    public override void Execute (PostScriptContext context) {
      PsObjectValue top = context.OperandStackProperty.Peek();
      GrapeCity.Documents.PostScript.PsObjectType type = top.ObjectType;
      if (type == GrapeCity.Documents.PostScript.PsObjectType.Name)
        context.OperandStackProperty.Replace(top.AsExecutable());
      else if (type == GrapeCity.Documents.PostScript.PsObjectType.Array) {
        ArrayObject array = (ArrayObject) top.Value;
        // An empty array is not wrapped as a procedure; it is replaced with
        // PsObjectValue.EmptyArray instead.
        if (array.Type != 0)
          context.OperandStackProperty.Replace(new PsObjectValue((PsObject) new ProcedureObject(array.Elements, array.Offset, array.Type)));
        else
          context.OperandStackProperty.Replace(PsObjectValue.EmptyArray);
      } else if (type == GrapeCity.Documents.PostScript.PsObjectType.String || type == GrapeCity.Documents.PostScript.PsObjectType.Procedure || type == GrapeCity.Documents.PostScript.PsObjectType.Null)
        context.OperandStackProperty.Replace(top.AsExecutable());
    }
    public static readonly CvxOperator CvxOperatorInstance = new CvxOperator();
  }
}
