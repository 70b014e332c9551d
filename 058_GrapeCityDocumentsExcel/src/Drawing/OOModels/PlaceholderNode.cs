/*
 * Plot-area model with no fields of its own. DeepCopy returns the base copy cast to this type.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels;

#nullable disable
internal class PlaceholderNode : BarPlotAreaModel
{
  public new PlaceholderNode DeepCopy() => (PlaceholderNode) base.DeepCopy();
}
