/*
 * Implements currentpacking by pushing the inverse of IsMarkedProperty: false when that flag is
 * set, true when it is clear. No operand is consumed.
 */
namespace GrapeCity.Documents.OpenType
{
  internal class CurrentPackingOperator : OperatorObject
  {
    private CurrentPackingOperator () : base (GrapeCity.Documents.PostScript.PsOperatorType.CurrentPacking, "currentpacking"){ }
    public override void Execute (PostScriptContext context) { context.OperandStackProperty.Push(context.IsMarkedProperty ? PsObjectValue.FalseValue : PsObjectValue.TrueValue); }
    public static readonly CurrentPackingOperator CurrentPackingOperatorInstance = new CurrentPackingOperator();
  }
}
