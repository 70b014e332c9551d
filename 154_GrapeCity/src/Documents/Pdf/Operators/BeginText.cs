/*
 * Single shared "BT" operator with no operands; the private constructor means callers use Instance
 * instead of creating copies.
 */
namespace GrapeCity.Documents.Pdf.Operators
{
  internal class BeginText : OperatorBase
  {
    public static BeginText Instance = new BeginText();

    private BeginText()
    {
    }

    public override string Name => "BT";

    public override string Desc => "Begin a text object";
  }
}
