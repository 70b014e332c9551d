/*
 * Appends items given as params after a sequence using Concat, which reads neither sequence until
 * the result is enumerated.
 */
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Enterprise.Data.DataEngine.Extensions
{
  internal static class EnumerableExtensions
  {
    #region Append(params)
    public static IEnumerable<T> Append<T>(this IEnumerable<T> first, params T[] second)
    {
      return first.Concat(second);
    }

    #endregion
  }
}
