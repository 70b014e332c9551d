/*
 * Orders and equates calculation values as formula comparisons need, reporting problems through a
 * ref CalcError that keeps only the first error seen. CompareValues handles errors, like kinds,
 * mixed kinds and Empty; AreEqual adds identity for user objects; ToText turns a value into
 * display text.
 */
using System;

namespace GrapeCity.Documents.Excel {
  internal static class ValueComparer {
    internal static int CompareNumbers(double a, double b) {
      return NumericHelper.CompareDoubles(a, b);
    }

    /// <summary>
    /// Compares two supported values.
    /// </summary>
    /// <returns>A negative number if c is less than d, 0 if equal, positive number if c is greater than d</returns>
    internal static int CompareValues(ref CalcError a, CalcSettings b, CalcValue c, CalcValue d) {
      // An error operand records its code only if none is recorded yet and returns -1, except that
      // two identical errors compare as 0.
      ValueKind2 t1 = c.RawType;
      ValueKind2 t2 = d.RawType;
      if (t1 == ValueKind2.Error) {
        if (a == 0)
          a = c.ErrorValue;
        if (t2 == ValueKind2.Error && d.ErrorValue == c.ErrorValue)
          return 0;
        return -1;
      }
      if (t2 == ValueKind2.Error) {
        if (a == 0)
          a = d.ErrorValue;
        return -1;
      }
      if (t1 != ValueKind2.Empty && t2 != ValueKind2.Empty) {
        // Different non-empty kinds order by their ValueKind2 numeric order; text compares
        // case-insensitively in the alternate culture.
        if (t1 < t2)
          return -1;
        if (t1 > t2)
          return 1;
        if (t1 == ValueKind2.Number)
          return ValueComparer.CompareNumbers(c.NumberValue, d.NumberValue);
        if (t1 == ValueKind2.Text)
          return string.Compare(c.GetText(b), d.GetText(b), true, CultureProviders.Alternate.Culture.cc);
        if (t1 == ValueKind2.Logical)
          return ValueComparer.CompareBooleans(c.LogicalValue, d.LogicalValue);
        if (t1 == ValueKind2.UserDefined) {
          // Two user-defined values cannot be ordered, so Value is recorded and 0 returned.
          a = CalcError.Value;
          return 0;
        }
      }
      // Empty acts as 0, empty text or false against the other side, so Empty against 3 compares 0
      // with 3; a user-defined value sorts above Empty whichever side it is on.
      if (t1 == ValueKind2.Empty) {
        if (t2 == ValueKind2.Empty)
          return 0;
        if (t2 == ValueKind2.Number)
          return ValueComparer.CompareNumbers(0, d.NumberValue);
        if (t2 == ValueKind2.Text)
          return StringComparer2.b(string.Empty, d.GetText(b));
        if (t2 == ValueKind2.Logical)
          return ValueComparer.CompareBooleans(false, d.LogicalValue);
        if (t2 == ValueKind2.UserDefined)
            return -1;
      } else {
        if (t1 == ValueKind2.Number)
          return ValueComparer.CompareNumbers(c.NumberValue, 0);
        if (t1 == ValueKind2.Text)
          return StringComparer2.b(c.GetText(b), string.Empty);
        if (t1 == ValueKind2.Logical)
          return ValueComparer.CompareBooleans(c.LogicalValue, false);
        if (t1 == ValueKind2.UserDefined) {
          if (t2 == ValueKind2.Empty)
              return 1;
          a = CalcError.Value;
          return 0;
        }
      }
      return 0;
    }

    internal static int CompareBooleans(bool a, bool b) {
      if (a == b)
        return 0;
      if (a)
        return 1;
      return -1;
    }

    /// <summary>
    /// Uses object.Equals when both values are UserDefined (identity testing). Otherwise CompareValues(...) == 0.
    /// </summary>
    internal static bool AreEqual(ref CalcError a, CalcSettings b, CalcValue c, CalcValue d) {
      ValueKind2 t1 = c.RawType;
      ValueKind2 t2 = d.RawType;

      if (t1 == ValueKind2.UserDefined && t2 == ValueKind2.UserDefined) {
        var o1 = c.GetUserValue(b);
        var o2 = d.GetUserValue(b);
        return object.Equals(o1,o2);
      }

      // A user-defined value never equals another kind, and no error is recorded for that case.
      if (t1 == ValueKind2.UserDefined || t2 == ValueKind2.UserDefined)
        return false;

      return ValueComparer.CompareValues(ref a, b, c, d) == 0;
    }

    internal static string ToText(ref CalcError a, CalcSettings b, CalcValue c){
      // Switches on Type, so a user-defined value takes the Error branch and records
      // CalcError.Value; numbers are rounded to 15 digits first and logicals become TRUE or FALSE.
      switch (c.Type) {
        case ValueKind2.Number:
          return NumericHelper.RoundTo15Digits(c.NumberValue).ToString(System.Globalization.CultureInfo.InvariantCulture);
        case ValueKind2.Text:
          return c.GetText(b);
        case ValueKind2.Logical:
          return c.LogicalValue.ToString(System.Globalization.CultureInfo.InvariantCulture).ToUpperInvariant();
        case ValueKind2.Error:
          if (a == 0)
            a = c.ErrorValue;
          return string.Empty;
        default:
          return string.Empty;
      }
    }
  }
}
