/*
 * Base for leaf nodes: Children is sealed and returns one shared read-only empty collection, so a
 * leaf can never gain children and writes through the IList throw NotSupportedException.
 */
using GrapeCity.Documents.Excel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
namespace GrapeCity.Documents.Excel.Expressions
{
  public abstract class TerminalNode : SyntaxNode
  {
    private static readonly ReadOnlyCollection<SyntaxNode> EmptyChildren = new ReadOnlyCollection<SyntaxNode>(Array.Empty<SyntaxNode>());
    public sealed override IList<SyntaxNode> Children
    {
      get
      {
        return EmptyChildren;
      }
    }
    protected TerminalNode()
    {
    }
  }
}
