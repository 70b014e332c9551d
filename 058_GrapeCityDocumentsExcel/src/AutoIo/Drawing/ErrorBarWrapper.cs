/*
 * Holds one ErrorBarFormat; ShapeContainer creates this wrapper on first assignment to ErrorBars.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class ErrorBarWrapper
{
  private ErrorBarFormat errorBars;

  public ErrorBarFormat ErrorBars
  {
    get => this.errorBars;
    set => this.errorBars = value;
  }
}
