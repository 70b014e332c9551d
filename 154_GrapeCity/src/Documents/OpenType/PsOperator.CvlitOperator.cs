/*
 * Implements cvlit: names, strings and nulls get their literal form, and a procedure becomes an
 * array over the same elements, offset and length. Any other type is left as it is.
 */
namespace GrapeCity.Documents.OpenType
{
  internal class CvlitOperator : OperatorObject
  {
    private CvlitOperator () : base (GrapeCity.Documents.PostScript.PsOperatorType.Cvlit, "cvlit"){ }
    public override void Execute (PostScriptContext context) {
      PsObjectValue top = context.OperandStackProperty.Peek();
      GrapeCity.Documents.PostScript.PsObjectType type = top.ObjectType;
      if (type == GrapeCity.Documents.PostScript.PsObjectType.Name)
        context.OperandStackProperty.Replace(top.AsLiteral());
      else if (type == GrapeCity.Documents.PostScript.PsObjectType.Procedure) {
        ProcedureObject procedure = (ProcedureObject) top.Value;
        // An empty procedure is not wrapped as an array; it is replaced with
        // PsObjectValue.EmptyName instead.
        if (procedure.Type != 0)
          context.OperandStackProperty.Replace(new PsObjectValue((PsObject) new ArrayObject(procedure.Elements, procedure.Offset, procedure.Type)));
        else
          context.OperandStackProperty.Replace(PsObjectValue.EmptyName);
      } else if (type == GrapeCity.Documents.PostScript.PsObjectType.String || type == GrapeCity.Documents.PostScript.PsObjectType.Null)
        context.OperandStackProperty.Replace(top.AsLiteral());
    }
    public static readonly CvlitOperator CvlitOperatorInstance = new CvlitOperator();
  }
}
