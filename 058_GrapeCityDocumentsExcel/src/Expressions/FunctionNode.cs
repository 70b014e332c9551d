/*
 * Function-call node that stores its name with no check, null included, keeps child nodes in the
 * inherited Children list, and dispatches to VisitFunction.
 */
namespace GrapeCity.Documents.Excel.Expressions
{
  public class FunctionNode : NonTerminalNode
  {
    private string _name;
    public string Name
    {
      get
      {
        return this._name;
      }
      set
      {
        this._name = value;
      }
    }
    public FunctionNode(string name)
    {
      this.Name = name;
    }
    internal override void Accept(ISyntaxVisitor visitor)
    {
      visitor.VisitFunction(this);
    }
  }
}
