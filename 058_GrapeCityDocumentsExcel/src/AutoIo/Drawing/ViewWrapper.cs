/*
 * Holds one EmphasisInfo; ShapeContainer creates this wrapper on first assignment to View.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class ViewWrapper
{
  private EmphasisInfo view;

  public EmphasisInfo View
  {
    get => this.view;
    set => this.view = value;
  }
}
