/*
 * Plot-area model with a GradientGeometry PrimaryAxis that hides the base property, plus a
 * DeepCopy that clones it.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels;

#nullable disable
internal class LineNode : BarPlotAreaModel
{
  private GradientGeometry primaryAxis;

  /// <summary>
  /// Hides the base DeepCopy. Only calls through a LineNode reference clone the GradientGeometry.
  /// </summary>
  public new LineNode DeepCopy()
  {
    LineNode copy = (LineNode) base.DeepCopy();
    if (this.primaryAxis != null)
      copy.primaryAxis = this.primaryAxis.Clone();
    return copy;
  }

  public new GradientGeometry PrimaryAxis
  {
    get => this.primaryAxis;
    set => this.primaryAxis = value;
  }
}
