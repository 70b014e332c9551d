/*
 * Pairs an optional flag with an optional count. Both are nullable, so null marks a value that was
 * never assigned.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
  internal class FlagSet
  {

    private bool? _Flag;
    private int? _Count;
    public bool? Flag
    {
      get
      {
        return _Flag;
      }
      set
      {
        _Flag = value;
      }
    }

    public int? Count
    {
      get
      {
        return _Count;
      }
      set
      {
        _Count = value;
      }
    }
  }
}
