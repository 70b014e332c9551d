/*
 * Plot-area model with a BoolFlag SecondaryAxis that hides the base property, plus a DeepCopy that
 * clones it.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels;

#nullable disable
internal class ShapeText : BarPlotAreaModel
{
  private BoolFlag secondaryAxis;

  /// <summary>
  /// Hides rather than overrides the base DeepCopy, so the extra clone only happens through a
  /// ShapeText reference.
  /// </summary>
  public new ShapeText DeepCopy()
  {
    ShapeText copy = (ShapeText) base.DeepCopy();
    if (this.secondaryAxis != null)
      copy.secondaryAxis = this.secondaryAxis.Clone();
    return copy;
  }

  public new BoolFlag SecondaryAxis
  {
    get => this.secondaryAxis;
    set => this.secondaryAxis = value;
  }
}
