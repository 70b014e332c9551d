/*
 * Per-thread caches for splitting dotted paths and listing their prefixes, plus one reusable int
 * buffer per thread. The fields are thread-static, so each thread lazily creates its own
 * dictionaries on first access through the properties, and Reset clears only the calling thread's
 * state.
 */
using System.Collections.Generic;
namespace GrapeCity.Documents.Excel
{
  internal static class PathCache
  {
    [System.ThreadStatic]
    private static Dictionary<string, string[]> dotSplits;
    [System.ThreadStatic]
    private static Dictionary<string, string[]> prefixes;
    [System.ThreadStatic]
    private static int[] intBuffer;
    [System.ThreadStatic]
    private static bool intBufferRented;
    public static Dictionary<string, string[]> DotSplits
    {
      get
      {
        if (PathCache.dotSplits == null)
        {
          PathCache.dotSplits = new Dictionary<string, string[]>();
        }
        return PathCache.dotSplits;
      }
    }
    public static Dictionary<string, string[]> Prefixes
    {
      get
      {
        if (PathCache.prefixes == null)
        {
          PathCache.prefixes = new Dictionary<string, string[]>();
        }
        return PathCache.prefixes;
      }
    }
    public static void Reset()
    {
      if (PathCache.dotSplits != null)
      {
        PathCache.dotSplits.Clear();
      }
      if (PathCache.prefixes != null)
      {
        PathCache.prefixes.Clear();
      }
      PathCache.intBuffer = (int[]) null;
      PathCache.intBufferRented = false;
    }
    public static string[] GetDotSplit(string rngExRef)
    {
      string[] objArray;
      // Every caller asking for the same key gets the same cached array, so callers must not
      // modify it.
      if (!PathCache.DotSplits.TryGetValue(rngExRef, out objArray))
      {
        objArray = rngExRef.Split('.');
        PathCache.DotSplits.Add(rngExRef, objArray);
      }
      return objArray;
    }
    public static string[] GetPrefixes(string strPropName)
    {
      string[] prefixList;
      if (!PathCache.Prefixes.TryGetValue(strPropName, out prefixList))
      {
        prefixList = PathCache.BuildPrefixes(strPropName);
        PathCache.Prefixes.Add(strPropName, prefixList);
      }
      return prefixList;
    }
    /// <summary>
    /// Lists each prefix that ends before a dot, then the whole text: "a.b.c" gives ["a", "a.b",
    /// "a.b.c"], and text without a dot gives just itself.
    /// </summary>
    private static string[] BuildPrefixes(string text)
    {
      string[] strArray = new string[PathCache.CountChar(text, '.') + 1];
      int index = 0;
      for (int startIndex = text.IndexOf('.'); startIndex >= 0; startIndex = text.IndexOf('.', startIndex + 1))
        strArray[index++] = text.Substring(0, startIndex);
      strArray[index] = text;
      return strArray;
    }
    private static int CountChar(string text, char ch)
    {
      int num = 0;
      for (int index = 0; index < text.Length; ++index)
      {
        if ((int) text[index] == (int) ch)
          ++num;
      }
      return num;
    }
    /// <summary>
    /// Hands out the thread's buffer if it is free, replacing it when it is too short. The buffer
    /// may be longer than requested and keeps its earlier contents. A second rent before
    /// ReturnIntBuffer gets a new array instead.
    /// </summary>
    public static int[] RentIntBuffer(int length)
    {
      if (PathCache.intBufferRented)
        return new int[length];
      PathCache.intBufferRented = true;
      if (PathCache.intBuffer == null || PathCache.intBuffer.Length < length)
        PathCache.intBuffer = new int[length];
      return PathCache.intBuffer;
    }
    /// <summary>
    /// Only marks the thread's buffer as free; the argument is not checked, so returning any array
    /// frees the shared one.
    /// </summary>
    public static void ReturnIntBuffer(int[] buffer)
    {
      PathCache.intBufferRented = false;
    }
  }
}
