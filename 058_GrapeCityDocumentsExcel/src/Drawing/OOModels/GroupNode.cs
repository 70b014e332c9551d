/*
 * Plot-area model that hides three base properties, PrimaryAxis, PlotFormat and Fill, with its own
 * typed fields, and extends DeepCopy to clone them.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels;

#nullable disable
internal class GroupNode : LinePlotAreaModel
{
  private BoolFlag primaryAxis;
  private ExtensionContainer plotFormat;
  private BoolFlag fill;

  /// <summary>
  /// Hides the base DeepCopy, so a call through a LinePlotAreaModel reference skips the three
  /// fields below. Each non-null field is cloned after the base copy.
  /// </summary>
  public new GroupNode DeepCopy()
  {
    GroupNode copy = (GroupNode) base.DeepCopy();
    if (this.primaryAxis != null)
      copy.primaryAxis = this.primaryAxis.Clone();
    if (this.plotFormat != null)
      copy.plotFormat = this.plotFormat.Clone();
    if (this.fill != null)
      copy.fill = this.fill.Clone();
    return copy;
  }

  public new BoolFlag PrimaryAxis
  {
    get => this.primaryAxis;
    set => this.primaryAxis = value;
  }

  public new ExtensionContainer PlotFormat
  {
    get => this.plotFormat;
    set => this.plotFormat = value;
  }

  public new BoolFlag Fill
  {
    get => this.fill;
    set => this.fill = value;
  }
}
