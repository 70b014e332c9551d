/*
 * Static checks that the literal nodes run in their Value setters before storing, each throwing an
 * ArgumentException or a subclass of it on bad input.
 */
using GrapeCity.Documents.Excel;
using System;
using GrapeCity.Documents.Excel.Resources;
namespace GrapeCity.Documents.Excel.Expressions
{
  internal class ValueValidator
  {
    internal static void ValidateCalcError(CalcError value)
    {
      // IsEnumDefined fails for numbers cast to CalcError that match no declared member.
      if (!typeof(CalcError).IsEnumDefined(value))
      {
        throw new ArgumentException(ResourceStrings.ExceptionInvalidCalcError2);
      }
    }
    internal static void ValidateText(string value)
    {
      // Only null is rejected; an empty string passes.
      if (value == null)
      {
        throw new ArgumentNullException("value");
      }
    }
    internal static void ValidateNumber(double value)
    {
      if (double.IsNaN(value))
      {
        throw new ArgumentException(ResourceStrings.ExceptionValueNaN2);
      }
      if (double.IsInfinity(value))
      {
        throw new ArgumentException(ResourceStrings.ExceptionValueInfinite2);
      }
    }
  }
}
