/*
 * Converts the value to double. Strings are parsed with NumberStyles.Any in the filter culture,
 * and other IConvertible values go through Convert. If both fail, the argument text is parsed, and
 * if that fails too it is returned unchanged.
 */
using System;
using System.Globalization;

namespace GrapeCity.Documents.Core
{
  internal class ToDoubleOperator : TemplateValueFilter
  {
    public ToDoubleOperator(string name, string args, CultureInfo culture, string source)
      : base(name, args, culture, source)
    {
    }

    protected override object Transform(object value)
    {
      string s = value as string;
      double result1;
      if (s != null && double.TryParse(s, NumberStyles.Any, this.Culture, out result1))
        return result1;
      try
      {
        // Strings skip Convert, so a string that failed to parse falls straight through to the
        // argument.
        if (!(value is string) && value is IConvertible)
          return Convert.ToDouble(value, this.Culture);
      }
      catch (Exception)
      {
      }
      double result2;
      if (double.TryParse(this.Arguments, NumberStyles.Any, this.Culture, out result2))
        return result2;
      return this.Arguments;
    }
  }
}
