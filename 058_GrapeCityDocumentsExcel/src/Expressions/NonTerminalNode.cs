/*
 * Base for nodes with children: each instance owns one NonNullList created once, and Children
 * hands out that live list, so edits change the tree in place.
 */
using GrapeCity.Documents.Excel;
using System.Collections.Generic;
namespace GrapeCity.Documents.Excel.Expressions
{
  public abstract class NonTerminalNode : SyntaxNode
  {
    private readonly NonNullList<SyntaxNode> _children = new NonNullList<SyntaxNode>();
    public override IList<SyntaxNode> Children
    {
      get
      {
        return this._children;
      }
    }
    protected NonTerminalNode()
    {
    }
  }
}
