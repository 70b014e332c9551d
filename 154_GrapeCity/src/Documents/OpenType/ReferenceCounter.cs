/*
 * Counts holders of a shared resource starting at one; Release reports when the count reaches
 * zero.
 */
namespace GrapeCity.Documents.OpenType
{
  internal class ReferenceCounter
  {
    private long _count = 1;

    public ReferenceCounter()
    {
    }

    internal void Increment()
    {
      _count++;
    }

    internal bool Release()
    {
      return --_count == 0;
    }
  }
}
