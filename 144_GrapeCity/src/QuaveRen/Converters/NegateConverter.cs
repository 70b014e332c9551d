using System;
using System.Globalization;
using System.Windows.Data;

namespace GrapeCity.QuaveRen.Converters
{
  /// <summary>
  /// Implements logical <see cref="IValueConverter">value conversion logic</see> by means of WPF binding converters. Inverts <see cref="bool">Boolean</see> value.
  /// </summary>
  public class NegateConverter : IValueConverter
  {
    ///<summary>Converts a value. </summary>
    ///<returns>A converted value.</returns>
    ///<param name="value">The value produced by the binding source.</param>
    ///<param name="culture">The culture to use in the converter.</param>
    ///<param name="parameter">The converter parameter to use.</param>
    ///<param name="targetType">The type of the binding target property.</param>
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // Any non-bool value, including null, converts to false.
      return (value is bool) && !(bool)value;
    }

    ///<summary>Converts a value. </summary>
    ///<returns>A converted value.</returns>
    ///<param name="value">The value that is produced by the binding target.</param>
    ///<param name="culture">The culture to use in the converter.</param>
    ///<param name="parameter">The converter parameter to use.</param>
    ///<param name="targetType">The type to convert to.</param>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // Same as Convert, so a round trip gives the original bool back; a non-bool target value
      // becomes false.
      return (value is bool) && !(bool)value;
    }
  }
}
