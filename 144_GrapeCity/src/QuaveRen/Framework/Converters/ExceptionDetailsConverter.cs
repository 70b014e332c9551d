using System;
using System.Globalization;
using System.Windows.Data;

namespace GrapeCity.QuaveRen.Framework.Converters
{
  /// <summary>
  /// Implements logical <see cref="IValueConverter">value conversion logic</see> by means of WPF binding converters. Selects exception stack trace from the source string.
  /// </summary>
  public sealed class ExceptionDetailsConverter : IValueConverter
  {
    #region IValueConverter Members

    /// <summary>Converts a value. </summary>
    /// <returns>A converted value.</returns>
    /// <param name="value">The value produced by the binding source.</param>
    /// <param name="culture">The culture to use in the converter.</param>
    /// <param name="parameter">The converter parameter to use.</param>
    /// <param name="targetType">The type of the binding target property.</param>
    public object Convert(object value, Type targetType, object parameter,
                          CultureInfo culture)
    {
      // A non-Exception value throws InvalidCastException; null gives an empty string so the
      // details area shows nothing.
      var exception = (Exception) value;
      if (exception == null)
      {
        return string.Empty;
      }
      // StackTrace is null for an exception that was never thrown.
      return exception.StackTrace;
    }

    /// <summary>Converting back is not supported.</summary>
    /// <param name="value">The value that is produced by the binding target.</param>
    /// <param name="culture">The culture to use in the converter.</param>
    /// <param name="parameter">The converter parameter to use.</param>
    /// <param name="targetType">The type to convert to.</param>
    public object ConvertBack(object value, Type targetType, object parameter,
                              CultureInfo culture)
    {
      // The details are shown only, so two-way bindings fail.
      throw new NotSupportedException();
    }

    #endregion
  }
}
