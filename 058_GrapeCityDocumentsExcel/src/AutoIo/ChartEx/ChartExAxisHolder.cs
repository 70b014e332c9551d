/*
 * Wraps a single ChartSheet that ChartExPropertyBag creates the first time its Axis is set.
 */
namespace GrapeCity.Documents.Excel.AutoIo.ChartEx
{
  internal class ChartExAxisHolder
  {
    private ChartSheet axis;

    public ChartSheet Axis
    {
      get => this.axis;
      set => this.axis = value;
    }
  }
}
