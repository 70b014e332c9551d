/*
 * Plot-area model that adds no fields. DeepCopy only casts the base copy.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels;

#nullable disable
internal class MarkerNode : BarPlotAreaModel
{
  public new MarkerNode DeepCopy() => (MarkerNode) base.DeepCopy();
}
