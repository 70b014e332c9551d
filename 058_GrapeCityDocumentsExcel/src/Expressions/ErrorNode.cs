/*
 * Leaf node holding a CalcError literal; the setter, which the constructor also goes through,
 * rejects values not declared in CalcError, and Accept dispatches to VisitError.
 */
namespace GrapeCity.Documents.Excel.Expressions
{
  public class ErrorNode : ConstNode
  {
    private CalcError _value;
    public CalcError Value
    {
      get
      {
        return this._value;
      }
      set
      {
        ValueValidator.ValidateCalcError(value);
        this._value = value;
      }
    }
    public ErrorNode(CalcError value)
    {
      Value = value;
    }
    internal override void Accept(ISyntaxVisitor visitor)
    {
      visitor.VisitError(this);
    }
  }
}
