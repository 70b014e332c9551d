/*
 * Leaf node holding a string literal; its setter, which the constructor also goes through, throws
 * ArgumentNullException on null but lets an empty string through, and Accept calls VisitText.
 */
using GrapeCity.Documents.Excel.Resources;
namespace GrapeCity.Documents.Excel.Expressions
{
  public class TextNode : ConstNode
  {
    private string _value;
    public string Value
    {
      get
      {
        return this._value;
      }
      set
      {
        ValueValidator.ValidateText(value);
        this._value = value;
      }
    }
    public TextNode(string value)
    {
      Value = value;
    }
    internal override void Accept(ISyntaxVisitor visitor)
    {
      visitor.VisitText(this);
    }
  }
}
