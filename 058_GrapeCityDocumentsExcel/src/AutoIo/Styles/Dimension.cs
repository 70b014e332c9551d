/*
 * Wraps one optional int Size, which is null until set and stored without checks.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Styles
{
  internal class Dimension
  {
    private int? size;

    public int? Size
    {
      get
      {
        return this.size;
      }
      set
      {
        this.size = value;
      }
    }
  }
}
