/*
 * ChartSeriesElement variant that hides Items with a ByteTenValue.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels;

#nullable disable
internal class SeriesNoteElement : ChartSeriesElement
{
  private ByteTenValue items;

  public new ByteTenValue Items
  {
    get => this.items;
    set => this.items = value;
  }
}
