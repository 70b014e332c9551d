/*
 * Holds a single ChartPartFacade that ChartExPropertyBag creates the first time its Text is set.
 */
namespace GrapeCity.Documents.Excel.AutoIo.ChartEx
{
  internal class ChartExTextHolder
  {
    private ChartPartFacade text;

    public ChartPartFacade Text
    {
      get => this.text;
      set => this.text = value;
    }
  }
}
