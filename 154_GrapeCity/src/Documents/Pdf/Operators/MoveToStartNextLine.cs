/*
 * Single shared "T*" operator with no operands that moves to the next text line using the current
 * leading; use Instance.
 */
namespace GrapeCity.Documents.Pdf.Operators
{
  internal class MoveToStartNextLine : OperatorBase
  {
    public static MoveToStartNextLine Instance = new MoveToStartNextLine();

    private MoveToStartNextLine()
    {
    }

    public override string Name => "T*";

    public override string Desc => "Move to the start of the next text line";
  }
}
