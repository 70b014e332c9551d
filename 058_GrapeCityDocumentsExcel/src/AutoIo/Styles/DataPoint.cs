/*
 * Pairs an optional double Value with an optional int Index; both start null and are stored
 * without checks.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Styles
{
  internal class DataPoint
  {
    private double? value;
    private int? index;

    public double? Value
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

    public int? Index
    {
      get
      {
        return this.index;
      }
      set
      {
        this.index = value;
      }
    }
  }
}
