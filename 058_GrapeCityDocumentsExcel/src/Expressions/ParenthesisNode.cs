/*
 * Inner node with no data of its own; it carries children and dispatches to VisitParenthesis.
 */
namespace GrapeCity.Documents.Excel.Expressions
{
  public class ParenthesisNode : NonTerminalNode
  {
    public ParenthesisNode()
    {
    }
    internal override void Accept(ISyntaxVisitor visitor)
    {
      visitor.VisitParenthesis(this);
    }
  }
}
