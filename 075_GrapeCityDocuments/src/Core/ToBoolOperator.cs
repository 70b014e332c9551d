/*
 * Converts an IConvertible value to bool in the filter culture. If that fails, it converts the
 * argument text instead, and as a last resort returns the argument string unchanged.
 */
using System;
using System.Globalization;

namespace GrapeCity.Documents.Core
{
  internal class ToBoolOperator : TemplateValueFilter
  {
    public ToBoolOperator(string name, string args, CultureInfo culture, string source)
      : base(name, args, culture, source)
    {
    }

    protected override object Transform(object value)
    {
      try
      {
        if (value is IConvertible)
          return Convert.ToBoolean(value, this.Culture);
      }
      catch (Exception)
      {
      }
      try
      {
        return Convert.ToBoolean(this.Arguments, this.Culture);
      }
      catch (Exception)
      {
      }
      return this.Arguments;
    }
  }
}
