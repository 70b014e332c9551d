using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace GrapeCity.QuaveRen.ViewModel
{
  /// <summary>
  /// Implements logical <see cref="IValueConverter">value conversion logic</see> by means of WPF binding converters. Allows to toggle visibility property of the binding target object.
  /// </summary>
  [MarkupExtensionReturnType(typeof(IValueConverter))]
  public sealed class VisibilityConverter : IValueConverter
  {
    #region Private Methods

    private static Visibility GetVisibilityMode(object parameter)
    {
      if (parameter == null)
      {
        // With no parameter, true means Visible.
        return Visibility.Visible;
      }
      if (parameter is Visibility)
      {
        return (Visibility) parameter;
      }
      try
      {
        // The name is parsed ignoring case, so "collapsed" is accepted.
        return (Visibility) Enum.Parse(typeof(Visibility), parameter.ToString(), true);
      }
      catch (FormatException exception)
      {
        // Enum.Parse reports an unknown name with ArgumentException, which this catch does not
        // handle.
        throw new FormatException(
          "Invalid Visibility specified as the ConverterParameter.  " +
          "Use Visible or Collapsed.", exception);
      }
    }

    private static bool IsVisibilityInverted(object parameter)
    {
      // Any mode other than Collapsed, including Hidden, counts as not inverted.
      return GetVisibilityMode(parameter) == Visibility.Collapsed;
    }

    #endregion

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
      // With parameter Collapsed the mapping is inverted: true gives Collapsed and false gives
      // Visible. A non-bool value throws InvalidCastException.
      bool result = (bool) value ^ IsVisibilityInverted(parameter);
      return result ? Visibility.Visible : Visibility.Collapsed;
    }

    /// <summary>
    /// Converts a value.
    /// </summary>
    /// <returns>A converted value.</returns>
    /// <param name="value">The value that is produced by the binding target.</param>
    /// <param name="culture">The culture to use in the converter.</param>
    /// <param name="parameter">The converter parameter to use.</param>
    /// <param name="targetType">The type to convert to.</param>
    public object ConvertBack(object value, Type targetType, object parameter,
                              CultureInfo culture)
    {
      // Hidden counts as not Visible, so it goes back as false, or as true when inverted.
      bool result = ((Visibility) value == Visibility.Visible) ^ IsVisibilityInverted(parameter);

      return result;
    }

    #endregion
  }
}
