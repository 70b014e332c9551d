/*
 * Plot-area model that adds a UIntValue PrimaryAxis, hiding the base property, and extends the
 * base DeepCopy to copy it.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels;

#nullable disable
internal class EffectNode : BarPlotAreaModel
{
  private UIntValue primaryAxis;

  /// <summary>
  /// Hides rather than overrides the base DeepCopy, so only calls made through an EffectNode
  /// reference clone primaryAxis. The cast assumes base.DeepCopy returns an EffectNode.
  /// </summary>
  public new EffectNode DeepCopy()
  {
    EffectNode copy = (EffectNode) base.DeepCopy();
    if (this.primaryAxis != null)
      copy.primaryAxis = this.primaryAxis.Clone();
    return copy;
  }

  public new UIntValue PrimaryAxis
  {
    get => this.primaryAxis;
    set => this.primaryAxis = value;
  }
}
