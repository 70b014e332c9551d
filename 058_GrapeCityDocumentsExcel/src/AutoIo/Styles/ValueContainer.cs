/*
 * Pairs an optional int Value with a ChartSettings reference in Details; the setter stores that
 * reference, so the object is shared, not copied.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Styles
{
  internal class ValueContainer
  {
    private int? value;
    private ChartSettings details;

    public int? Value
    {
      get
      {
        return this.value;
      }
      set
      {
        this.value = value;
      }
    }

    public ChartSettings Details
    {
      get
      {
        return this.details;
      }
      set
      {
        this.details = value;
      }
    }
  }
}
