/*
 * Tests whether every bit of a flag is set in an enum value; a null source gives false.
 */
using System;

#nullable disable

internal static class EnumFlagHelper
{
  public static bool HasFlag(Enum source, Enum value)
  {
    if (source == null)
      return false;
    if (value == null)
      throw new ArgumentNullException(nameof (value));
    // A combined flag that is not declared as its own member fails this check.
    if (!Enum.IsDefined(source.GetType(), (object) value))
      throw new ArgumentException(string.Format("Enumeration type mismatch.  The flag is of type '{0}', was expecting '{1}'.", (object) value.GetType(), (object) source.GetType()));
    ulong num = Convert.ToUInt64((object) value);
    // For example, source 0b0110 and value 0b0010 give 0b0010, so the result is true. A zero value
    // always passes.
    return (Convert.ToUInt64((object) source) & num) == num;
  }
}
