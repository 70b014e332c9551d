/*
 * Edits a date parameter through the template's DatePicker and keeps the text box in one display
 * pattern. OnApplyTemplate hooks the picker's events, finds its PART_TextBox, chooses the pattern
 * from the ParameterViewModel data context and loads the initial value. The Enter key, focus loss
 * and selection handlers then rewrite the text with that pattern. DataContext must be a
 * ParameterViewModel when the template is applied.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using GrapeCity.Viewer.Common.ViewModel;

namespace GrapeCity.QuaveRen.Viewer.Wpf.View
{
  [TemplatePart(Name = DatePicker, Type = typeof (DatePicker))]
  [DesignTimeVisible(false)]
  public class DateParameterEditor : Control
  {
    private const string DatePicker = "DatePicker";
    private string _dateTimePattern;
    private DatePickerTextBox _datePickerTextBox;

    public DateParameterEditor() => DefaultStyleKey = typeof (DateParameterEditor);

    public override void OnApplyTemplate()
    {
      base.OnApplyTemplate();
      if (GetTemplateChild(DatePicker) is DatePicker templateChild)
      {
        templateChild.SelectedDateChanged += OnSelectedDateChanged;
        templateChild.LostFocus += OnLostFocus;
        templateChild.IsEnabledChanged += OnIsEnabledChanged;
        // Applying the picker's template first lets FindName locate PART_TextBox.
        templateChild.ApplyTemplate();
        _datePickerTextBox = templateChild.Template.FindName("PART_TextBox", templateChild) as DatePickerTextBox;
        _datePickerTextBox.PreviewKeyDown += OnPreviewKeyDown;
        var dataContext = (ParameterViewModel) DataContext;
        DateTimeFormatInfo dateTimeFormat = CultureInfo.CurrentCulture.DateTimeFormat;
        bool flag = dataContext.DateOnly;
        // A non-blank DisplayFormat wins. Otherwise the culture's short date pattern is used, with
        // " " and the long time pattern appended unless DateOnly; in en-US that gives "M/d/yyyy
        // h:mm:ss tt".
        _dateTimePattern = !string.IsNullOrWhiteSpace(dataContext.DisplayFormat)
          ? dataContext.DisplayFormat
          : (flag
            ? dateTimeFormat.ShortDatePattern
            : dateTimeFormat.ShortDatePattern + " " + dateTimeFormat.LongTimePattern);
        if (dataContext.Value != null)
        {
          // The stored value is read with the invariant culture, and DateOnly drops its time part.
          templateChild.SelectedDate = new DateTime?(flag
            ? Convert.ToDateTime(dataContext.Value, CultureInfo.InvariantCulture).Date
            : Convert.ToDateTime(dataContext.Value, CultureInfo.InvariantCulture));
          SetDateTimeString(templateChild);
        }
      }
    }

    private void OnLostFocus(object sender, RoutedEventArgs e) => SetDateTimeString((DatePicker) sender);

    private void OnPreviewKeyDown(object sender, KeyEventArgs e)
    {
      // Enter is marked handled so the picker does not act on it. The text is tried against the
      // pattern first, then with a general parse. If both fail, the selection stays and the text
      // is reset to it.
      if (e.Key != Key.Return)
        return;
      e.Handled = true;
      var parent = (TextBox) sender;
      var dependencyObject = (DatePicker) parent.TemplatedParent;
      if (DateTime.TryParseExact(parent.Text, _dateTimePattern, CultureInfo.CurrentCulture, DateTimeStyles.AllowWhiteSpaces, out DateTime result)
        || DateTime.TryParse(parent.Text, out result))
        dependencyObject.SelectedDate = new DateTime?(result);
      SetDateTimeString(dependencyObject);
    }

    private void SetDateTimeString(DatePicker datePicker)
    {
      // With no selection the text box is left as typed.
      if (!datePicker.SelectedDate.HasValue)
        return;
      _datePickerTextBox.Text = datePicker.SelectedDate.Value.ToString(_dateTimePattern);
    }

    private void OnSelectedDateChanged(object sender, SelectionChangedEventArgs e)
    {
      var datePicker = (DatePicker) sender;
      // For a non-nullable parameter a cleared date becomes the current time. That assignment
      // raises this handler again, which then formats the text.
      if (!datePicker.SelectedDate.HasValue && !((ParameterViewModel) DataContext).Nullable)
        datePicker.SelectedDate = new DateTime?(DateTime.Now);
      SetDateTimeString(datePicker);
    }

    private void OnIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      var datePicker = (DatePicker) sender;
      // Moves the picker into the visual state matching its enabled flag.
      VisualStateManager.GoToState(datePicker, datePicker.IsEnabled ? "Normal" : "Disabled", true);
    }
  }
}
