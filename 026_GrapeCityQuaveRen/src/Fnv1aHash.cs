/// <summary>
/// FNV-1a over UTF-16 code units; a null string hashes to 0.
/// </summary>
internal sealed class Fnv1aHash
{
  /// <summary>
  /// Calculate hash code that doesn't depend on appdomain
  /// </summary>
  internal static uint ComputeStringHash(string s)
  {
    uint num = 0;
    if (s != null)
    {
      num = 2166136261u;
      for (int i = 0; i < s.Length; i++)
      {
        // Multiplication wraps modulo 2^32 because the context is unchecked by default.
        num = ((uint)s[i] ^ num) * 16777619u;
      }
    }
    return num;
  }
}
