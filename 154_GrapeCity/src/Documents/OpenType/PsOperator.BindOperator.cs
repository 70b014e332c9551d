/*
 * Implements the bind operator. It takes the procedure on top of the operand stack and leaves it
 * there. Each executable name inside it that currently resolves to an operator is rewritten into
 * that operator value, and nested procedures are bound recursively. Elements are overwritten in
 * place in the element array, so every view over that array sees the bound form.
 */
namespace GrapeCity.Documents.OpenType
{
  internal class BindOperator : OperatorObject
  {
    private BindOperator () : base (GrapeCity.Documents.PostScript.PsOperatorType.Bind, "bind"){ }
    public override void Execute (PostScriptContext context) {
      // Peek rather than Pop: the bound procedure stays on the stack as the result.
      PsObjectValue top = context.OperandStackProperty.Peek();
      ProcedureObject procedure = (object) top.Value as ProcedureObject;
      if (procedure != null) {
        PsObjectValue[] elements = procedure.Elements;
        // Walks Type elements starting at Offset. A lookup that yields null or a non-operator
        // leaves the element unchanged.
        for (int end = procedure.Offset + procedure.Type, index = procedure.Offset; index < end; ++index) {
          PsObjectValue element = elements[index];
          if (element.ObjectType == GrapeCity.Documents.PostScript.PsObjectType.Procedure) {
            BindOperator.BindProcedure((ProcedureObject) element.Value, context);
          } else if (element.TokenType == GrapeCity.Documents.PostScript.PsTokenType.Executable) {
            NameObject name = element.Value as NameObject;
            if (name != null) {
              element = context.LookupName(name);
              if (element != null && element.ObjectType == GrapeCity.Documents.PostScript.PsObjectType.Operator)
                elements[index] = element;
            }
          }
        }
      } else
        ErrorThrower.ThrowPsError(GrapeCity.Documents.PostScript.PsError.TypeCheck);
    }

    /// <summary>
    /// Same walk as Execute, applied to nested procedures. Recursion depth equals how deeply the
    /// procedure bodies are nested.
    /// </summary>
    private static void BindProcedure (ProcedureObject procedure, PostScriptContext context) {
      PsObjectValue[] elements = procedure.Elements;
      for (int end = procedure.Offset + procedure.Type, index = procedure.Offset; index < end; ++index) {
        PsObjectValue element = elements[index];
        if (element.ObjectType == GrapeCity.Documents.PostScript.PsObjectType.Procedure) {
          BindOperator.BindProcedure((ProcedureObject) element.Value, context);
        } else if (element.TokenType == GrapeCity.Documents.PostScript.PsTokenType.Executable) {
          NameObject name = element.Value as NameObject;
          if (name != null) {
            element = context.LookupName(name);
            if (element != null && element.ObjectType == GrapeCity.Documents.PostScript.PsObjectType.Operator)
              elements[index] = element;
          }
        }
      }
    }
    /// <summary>
    /// Single shared instance; the private constructor allows no other.
    /// </summary>
    public static readonly BindOperator BindOperatorInstance = new BindOperator();
  }
}
