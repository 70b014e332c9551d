/*
 * Holds a single ChartExDocument reference behind a plain get/set property.
 */
namespace GrapeCity.Documents.Excel.AutoIo.ChartEx
{
  internal class ChartExDataHolder
  {
    private ChartExDocument document;

    public ChartExDocument Document
    {
      get => this.document;
      set => this.document = value;
    }
  }
}
