/*
 * Wraps a templated DatePicker so that a value is shown and edited as a date, or a date with time,
 * in the current culture's format. When the template is applied, the editor wires the picker's
 * events and finds the picker's inner text box. It then picks a display pattern from the view
 * model's DateOnly flag and seeds the picker from the view model's value, which is read in the
 * invariant culture. Selection changes, focus loss and Enter all end in SetDateTimeString, which
 * rewrites the text box in that pattern whenever a date is selected.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using GrapeCity.Viewer.Common.ViewModel;

namespace GrapeCity.QuaveRen.Viewer.Wpf.View
{
    [System.ComponentModel.DesignTimeVisible(false)]
    [TemplatePart(Name = DatePicker, Type = typeof(DatePicker))]
    public class DateParameterEditor : Control
    {
        private const string DatePicker = "DatePicker";
        /// <summary>
        /// Set in OnApplyTemplate to the short date pattern alone, or the short date pattern plus a
        /// space and the long time pattern.
        /// </summary>
        private string _dateTimePattern;
        /// <summary>
        /// The picker's inner PART_TextBox, which every handler writes the formatted text into.
        /// </summary>
        private DatePickerTextBox _datePickerTextBox;

        public DateParameterEditor()
        {
            DefaultStyleKey = typeof(DateParameterEditor);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // If the template has no picker with this name, nothing is wired and the view model is
            // not read.
            var datePicker = GetTemplateChild(DatePicker) as DatePicker;
            if (datePicker == null)
            {
                return;
            }
            datePicker.SelectedDateChanged += OnSelectedDateChanged;
            datePicker.LostFocus += OnLostFocus;
            datePicker.IsEnabledChanged += OnIsEnabledChanged;
            // Building the picker's own template now lets its PART_TextBox be found on the next
            // line.
            datePicker.ApplyTemplate();
            _datePickerTextBox = datePicker.Template.FindName("PART_TextBox", datePicker) as DatePickerTextBox;
            _datePickerTextBox.PreviewKeyDown += OnPreviewKeyDown;
            // The DataContext must already be a ParameterViewModel here, or the cast throws.
            var viewModel = (ParameterViewModel)DataContext;
            DateTimeFormatInfo dfi = CultureInfo.CurrentCulture.DateTimeFormat;
            var dateOnly = viewModel.DateOnly;
            _dateTimePattern = dateOnly ? dfi.ShortDatePattern : dfi.ShortDatePattern + " " + dfi.LongTimePattern;
            if (viewModel.Value != null)
            {
                // For date-only values the time part is dropped, so a stored value at 14:30
                // becomes midnight of the same day.
                datePicker.SelectedDate = dateOnly
                    ? Convert.ToDateTime(viewModel.Value, CultureInfo.InvariantCulture).Date
                    : Convert.ToDateTime(viewModel.Value, CultureInfo.InvariantCulture);
                // Formats the text even if assigning the date raised no change event.
                SetDateTimeString(datePicker);
            }
        }

        private void OnLostFocus(object sender, RoutedEventArgs e)
        {
            SetDateTimeString((DatePicker)sender);
        }

        /// <summary>
        /// Enter parses the typed text in the current culture and applies it at once; if the text
        /// does not parse, the box is rewritten with the last selected date.
        /// </summary>
        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
            {
                return;
            }
            // Marking Enter as handled stops the picker from processing the key itself.
            e.Handled = true;
            var textBox = (TextBox)sender;
            // The text box lives in the picker's template, so its TemplatedParent is the picker.
            var datePicker = (DatePicker)textBox.TemplatedParent;
            DateTime dateTime;
            if (DateTime.TryParse(textBox.Text, out dateTime))
            {
                datePicker.SelectedDate = dateTime;
            }
            SetDateTimeString(datePicker);
        }

        /// <summary>
        /// While no date is selected, whatever text is in the box is left as it is.
        /// </summary>
        private void SetDateTimeString(DatePicker datePicker)
        {
            if (datePicker.SelectedDate != null)
            {
                _datePickerTextBox.Text = datePicker.SelectedDate.Value.ToString(_dateTimePattern);
            }
        }

        /// <summary>
        /// For a non-nullable value, clearing the selection resets it to the current date and time,
        /// which raises this handler again with a value.
        /// </summary>
        private void OnSelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            var datePicker = (DatePicker)sender;
            var viewModel = (ParameterViewModel)DataContext;
            if (!datePicker.SelectedDate.HasValue && !viewModel.Nullable)
            {
                datePicker.SelectedDate = DateTime.Now;
            }
            SetDateTimeString(datePicker);
        }

        /// <summary>
        /// Moves the picker to the Normal or Disabled visual state to match IsEnabled.
        /// </summary>
        private void OnIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var datePicker = (DatePicker)sender;
            VisualStateManager.GoToState(datePicker, datePicker.IsEnabled ? "Normal" : "Disabled", true);
        }
    }
}
