/*
 * Leaf node holding a boolean literal; unlike the number, text and error nodes its setter runs no
 * validation, and Accept dispatches to VisitLogical.
 */
namespace GrapeCity.Documents.Excel.Expressions
{
  public class LogicalNode : ConstNode
  {
    private bool _value;
    public bool Value
    {
      get
      {
        return this._value;
      }
      set
      {
        this._value = value;
      }
    }
    public LogicalNode(bool value)
    {
      Value = value;
    }
    internal override void Accept(ISyntaxVisitor visitor)
    {
      visitor.VisitLogical(this);
    }
  }
}
