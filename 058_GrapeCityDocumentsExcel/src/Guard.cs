/*
 * Shared argument check that throws ArgumentNullException naming the parameter.
 */
using System;
namespace GrapeCity.Documents.Excel
{
  internal static class Guard
  {
    public static void ThrowIfNull(object value, string parameterName)
    {
      if (value == null)
        throw new ArgumentNullException(parameterName);
    }
  }
}
