/*
 * Holds one LabelFormat; ShapeContainer creates this wrapper on first assignment to Label.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class LabelWrapper
{
  private LabelFormat label;

  public LabelFormat Label
  {
    get => this.label;
    set => this.label = value;
  }
}
