/*
 * Shows exactly one of several parameter editors. Each editor binds its Visibility through this
 * converter and passes its own editor name as ConverterParameter. Convert returns Visible only
 * when the report parameter type maps to that editor. Types outside the switch give
 * DependencyProperty.UnsetValue, and ConvertBack always returns UnsetValue.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.QuaveRen.Converters
{
  /// <summary>
  /// Convert parameterType to visibility
  /// </summary>
  public class ParameterTypeToVisibilityConverter : IValueConverter
  {
    private const string BooleanEditorParam = "booleanEditor";
    private const string TextEditorParam = "textEditor";
    private const string DateEditorParam = "dateEditor";
    /// <summary>
    /// Convert convert parameterType to visibility
    /// </summary>
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // A ConverterParameter that is not a string makes this cast throw. A null one matches no
      // editor name, so every case in the switch returns Collapsed.
      var param = (string)parameter;
      // ReSharper disable once SwitchStatementMissingSomeCases
      switch ((ReportParameterType)value)
      {
        case ReportParameterType.Bool:
          return param == BooleanEditorParam ? Visibility.Visible : Visibility.Collapsed;
        case ReportParameterType.String:
        case ReportParameterType.Int:
        case ReportParameterType.Float:
          return param == TextEditorParam ? Visibility.Visible : Visibility.Collapsed;
        case ReportParameterType.DateTime:
          return param == DateEditorParam ? Visibility.Visible : Visibility.Collapsed;
        default:
          return DependencyProperty.UnsetValue;
      }
    }

    /// <summary>
    /// Convert back
    /// </summary>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      return DependencyProperty.UnsetValue;
    }
  }
}
