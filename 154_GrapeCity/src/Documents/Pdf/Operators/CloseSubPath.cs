/*
 * Single shared "h" operator with no operands that closes the current subpath; get it through
 * Instance.
 */
namespace GrapeCity.Documents.Pdf.Operators
{
  internal class CloseSubPath : OperatorBase
  {
    public static CloseSubPath Instance = new CloseSubPath();

    private CloseSubPath()
    {
    }

    public override string Name => "h";

    public override string Desc => "Close the current subpath";
  }
}
