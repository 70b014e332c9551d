/*
 * Leaf node holding a double literal; the setter, which the constructor also goes through, throws
 * ArgumentException on NaN or either infinity, so a node only holds finite numbers.
 */
using GrapeCity.Documents.Excel.Resources;
namespace GrapeCity.Documents.Excel.Expressions
{
  public class NumberNode : ConstNode
  {
    private double _value;
    public double Value
    {
      get
      {
        return this._value;
      }
      set
      {
        ValueValidator.ValidateNumber(value);
        this._value = value;
      }
    }
    public NumberNode(double value)
    {
      Value = value;
    }
    internal override void Accept(ISyntaxVisitor visitor)
    {
      visitor.VisitNumber(this);
    }
  }
}
