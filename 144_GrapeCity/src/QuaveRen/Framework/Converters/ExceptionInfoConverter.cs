using System;
using System.Globalization;
using System.Windows.Data;

namespace GrapeCity.QuaveRen.Framework.Converters
{
  /// <summary>
  /// Implements logical <see cref="IValueConverter">value conversion logic</see> by means of WPF binding converters. Selects exception message from the source string.
  /// </summary>
  public sealed class ExceptionInfoConverter : IValueConverter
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
      // A non-Exception value throws InvalidCastException; null gives an empty string rather than
      // null text.
      var exception = (Exception) value;
      if (exception == null)
      {
        return string.Empty;
      }
      // Only the top-level message is shown; inner exceptions are not read.
      return exception.Message;
    }

    /// <summary>Converting back is not supported.</summary>
    /// <param name="value">The value that is produced by the binding target.</param>
    /// <param name="culture">The culture to use in the converter.</param>
    /// <param name="parameter">The converter parameter to use.</param>
    /// <param name="targetType">The type to convert to.</param>
    public object ConvertBack(object value, Type targetType, object parameter,
                              CultureInfo culture)
    {
      // The message is shown only, so two-way bindings fail.
      throw new NotSupportedException();
    }

    #endregion
  }
}
