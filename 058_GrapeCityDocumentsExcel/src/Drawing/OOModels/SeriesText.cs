/*
 * Plot-area model with a BoolFlag SecondaryAxis that hides the base property, plus a DeepCopy that
 * clones it.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels;

#nullable disable
internal class SeriesText : LinePlotAreaModel
{
  private BoolFlag secondaryAxis;

  public new BoolFlag SecondaryAxis
  {
    get => this.secondaryAxis;
    set => this.secondaryAxis = value;
  }

  /// <summary>
  /// Hides the base DeepCopy. Only a call through a SeriesText reference clones secondaryAxis.
  /// </summary>
  public new SeriesText DeepCopy()
  {
    SeriesText copy = (SeriesText) base.DeepCopy();
    if (this.secondaryAxis != null)
      copy.secondaryAxis = this.secondaryAxis.Clone();
    return copy;
  }
}
