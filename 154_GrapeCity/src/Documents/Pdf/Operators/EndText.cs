/*
 * Single shared "ET" operator with no operands that closes a text object opened by BT; use
 * Instance.
 */
namespace GrapeCity.Documents.Pdf.Operators
{
  internal class EndText : OperatorBase
  {
    public static EndText Instance = new EndText();

    private EndText()
    {
    }

    public override string Name => "ET";

    public override string Desc => "End a text object";
  }
}
