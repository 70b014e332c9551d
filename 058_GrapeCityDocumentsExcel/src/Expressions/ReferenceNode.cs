/*
 * Leaf node wrapping a Reference object, stored as given with null allowed and without copying, so
 * later changes to that Reference show through the node.
 */
namespace GrapeCity.Documents.Excel.Expressions
{
  public class ReferenceNode : TerminalNode
  {
    private Reference _reference;
    public Reference Reference
    {
      get
      {
        return this._reference;
      }
      set
      {
        this._reference = value;
      }
    }
    public ReferenceNode(Reference reference)
    {
      this.Reference = reference;
    }
    internal override void Accept(ISyntaxVisitor visitor)
    {
      visitor.VisitReference(this);
    }
  }
}
