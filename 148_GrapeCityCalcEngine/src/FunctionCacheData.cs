/*
 * Cached data with a use count; Release returns true when the count reaches zero.
 */
namespace GrapeCity.CalcEngine
{
  internal sealed class FunctionCacheData
  {
    int _usedCount;
    public object Data { get; set; }
    public void Acquire()
    {
      _usedCount++;
    }
    public bool Release()
    {
      return 0 == --_usedCount;
    }
  }
}
