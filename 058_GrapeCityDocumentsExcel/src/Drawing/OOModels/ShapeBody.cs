/*
 * Plot-area model that hides three base properties, PrimaryAxis, Layout and ChartGroups, with its
 * own types, and extends DeepCopy to clone them.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels;

#nullable disable
internal class ShapeBody : BarPlotAreaModel
{
  private BoolFlag primaryAxis;
  private GradientGeometry layout;
  private BoxShapeOption chartGroups;

  /// <summary>
  /// Hides the base DeepCopy. After the base copy, each non-null field here is cloned, so a copied
  /// Layout can be edited without touching the original's GradientGeometry.
  /// </summary>
  public new ShapeBody DeepCopy()
  {
    ShapeBody copy = (ShapeBody) base.DeepCopy();
    if (this.primaryAxis != null)
      copy.primaryAxis = this.primaryAxis.Clone();
    if (this.layout != null)
      copy.layout = this.layout.Clone();
    if (this.chartGroups != null)
      copy.chartGroups = this.chartGroups.Clone();
    return copy;
  }

  public new BoolFlag PrimaryAxis
  {
    get => this.primaryAxis;
    set => this.primaryAxis = value;
  }

  public new GradientGeometry Layout
  {
    get => this.layout;
    set => this.layout = value;
  }

  public new BoxShapeOption ChartGroups
  {
    get => this.chartGroups;
    set => this.chartGroups = value;
  }
}
