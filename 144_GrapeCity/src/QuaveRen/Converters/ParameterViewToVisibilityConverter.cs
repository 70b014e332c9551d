/*
 * Chooses which parameter editor is visible from the visual representation of a
 * ParameterViewModel. Each editor passes its own name as ConverterParameter, and Convert returns
 * Visible only when the view model's RepresentedWith maps to that name, otherwise Collapsed. A
 * value that is not a ParameterViewModel gives DependencyProperty.UnsetValue, as does a
 * representation outside the switch. ConvertBack returns the same.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.ViewModel;

namespace GrapeCity.QuaveRen.Converters
{
  /// <summary>
  /// Convert ParameterViewType to Visibility
  /// </summary>
  public class ParameterViewToVisibilityConverter : IValueConverter
  {
    private const string SimpleEditorParam = "simpleEditor";
    private const string ComboBoxEditorParam = "comboBoxEditor";
    private const string MultiValueEditorParam = "multivalueEditor";
    private const string MultiLineEditorParam = "multilineEditor";
    /// <summary>
    /// Convert ParameterViewType to Visibility
    /// </summary>
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      var param = parameter.ToString();
      var paramVm = value as ParameterViewModel;
      if (paramVm == null)
      {
        return DependencyProperty.UnsetValue;
      }
      // ReSharper disable once SwitchStatementMissingSomeCases
      switch (paramVm.RepresentedWith)
      {
        // For example, with RepresentedWith set to SingleValue, the editor passing simpleEditor
        // gets Visible, and editors passing comboBoxEditor, multivalueEditor or multilineEditor
        // get Collapsed.
        case VisualRepresentation.SingleValue:
          return SimpleEditorParam == param ? Visibility.Visible : Visibility.Collapsed;
        case VisualRepresentation.SelectOneFromMany:
          return ComboBoxEditorParam == param ? Visibility.Visible : Visibility.Collapsed;
        case VisualRepresentation.MultiValue:
          return MultiValueEditorParam == param ? Visibility.Visible : Visibility.Collapsed;
        case VisualRepresentation.MultiLine:
          return MultiLineEditorParam == param ? Visibility.Visible : Visibility.Collapsed;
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
