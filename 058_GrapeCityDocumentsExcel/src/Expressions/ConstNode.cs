/*
 * Abstract leaf base that the error, logical, number and text literal nodes derive from.
 */
using GrapeCity.Documents.Excel;
using GrapeCity.Documents.Excel.Resources;
namespace GrapeCity.Documents.Excel.Expressions
{
  public abstract class ConstNode : TerminalNode
  { protected ConstNode()
    {
    }
  }
}
