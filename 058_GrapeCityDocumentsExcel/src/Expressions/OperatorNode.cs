/*
 * Inner node tagged with an OperatorKind, stored without a range check; its child nodes sit in the
 * inherited Children list, and Accept calls VisitOperator.
 */
namespace GrapeCity.Documents.Excel.Expressions
{
  public class OperatorNode : NonTerminalNode
  {
    private OperatorKind _kind;
    public OperatorKind Kind
    {
      get
      {
        return this._kind;
      }
      set
      {
        this._kind = value;
      }
    }
    public OperatorNode(OperatorKind kind)
    {
      this.Kind = kind;
    }
    internal override void Accept(ISyntaxVisitor visitor)
    {
      visitor.VisitOperator(this);
    }
  }
}
