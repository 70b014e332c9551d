/*
 * Shows a date or date-time parameter in the DatePicker from the template. It writes the picker's
 * inner text box using a culture pattern in place of the picker's own date-only text.
 * OnApplyTemplate wires the picker's events, chooses the pattern from the view model's DateOnly
 * flag and loads the starting value. The key, focus-loss and selection handlers each end by
 * rewriting the text through SetDateTimeString, which relies on the pattern and text box stored on
 * the control.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using GrapeCity.Viewer.Common.ViewModel;
using TextBox = System.Windows.Controls.TextBox;

namespace GrapeCity.QuaveRen.Viewer.Wpf.View
{
    [TemplatePart(Name = DatePicker, Type = typeof(System.Windows.Controls.DatePicker))]
    [DesignTimeVisible(false)]
    public class DateParameterEditor : Control
    {
        private const string DatePicker = nameof(DatePicker);

        /// <summary>
        /// Set in OnApplyTemplate before any SelectedDate assignment, because the selection handler
        /// formats with it.
        /// </summary>
        private string _dateTimePattern;
        private DatePickerTextBox _datePickerTextBox;

        public DateParameterEditor()
        {
            DefaultStyleKey = typeof(DateParameterEditor);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            var datePicker = GetTemplateChild(DatePicker) as System.Windows.Controls.DatePicker;
            if (datePicker == null)
            {
                return;
            }
            datePicker.SelectedDateChanged += OnSelectedDateChanged;
            datePicker.LostFocus += OnLostFocus;
            datePicker.IsEnabledChanged += OnIsEnabledChanged;
            // Forces the picker's own template to build now, so PART_TextBox exists for FindName
            // on the next line.
            datePicker.ApplyTemplate();
            _datePickerTextBox = datePicker.Template.FindName("PART_TextBox", datePicker) as DatePickerTextBox;
            _datePickerTextBox.PreviewKeyDown += OnPreviewKeyDown;
            var viewModel = (ParameterViewModel)DataContext;
            var dateTimeFormat = CultureInfo.CurrentCulture.DateTimeFormat;
            var dateOnly = viewModel.DateOnly;
            // For en-US this is "M/d/yyyy" when DateOnly is true and "M/d/yyyy h:mm:ss tt" when it
            // is false.
            _dateTimePattern = dateOnly ? dateTimeFormat.ShortDatePattern : dateTimeFormat.ShortDatePattern + " " + dateTimeFormat.LongTimePattern;
            if (viewModel.Value != null)
            {
                // The stored value is converted with the invariant culture rather than the display
                // culture, and date-only parameters drop the time part; the assignment raises
                // OnSelectedDateChanged, which has already been hooked.
                datePicker.SelectedDate = dateOnly ? Convert.ToDateTime(viewModel.Value, CultureInfo.InvariantCulture).Date : Convert.ToDateTime(viewModel.Value, CultureInfo.InvariantCulture);
                SetDateTimeString(datePicker);
            }
        }

        private void OnLostFocus(object sender, RoutedEventArgs e)
        {
            SetDateTimeString((System.Windows.Controls.DatePicker)sender);
        }

        /// <summary>
        /// Return is marked handled so the DatePicker does not act on it. The typed text is parsed
        /// with the current culture, and if parsing fails the text box reverts to the formatted
        /// current selection.
        /// </summary>
        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
                return;

            e.Handled = true;
            var tb = (TextBox)sender;
            var datePicker = (System.Windows.Controls.DatePicker)tb.TemplatedParent;
            DateTime date;
            if (DateTime.TryParse(tb.Text, out date))
            {
                datePicker.SelectedDate = date;
            }
            SetDateTimeString(datePicker);
        }

        /// <summary>
        /// Does nothing when no date is selected, so a cleared nullable value leaves the text box
        /// as it is.
        /// </summary>
        private void SetDateTimeString(System.Windows.Controls.DatePicker datePicker)
        {
            if (datePicker.SelectedDate != null)
            {
                _datePickerTextBox.Text = datePicker.SelectedDate.Value.ToString(_dateTimePattern);
            }
        }
            
        private void OnSelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            var datePicker = (System.Windows.Controls.DatePicker)sender;
            var viewModel = (ParameterViewModel)DataContext;
            // A non-nullable parameter cannot stay empty: clearing it selects the current date and
            // time, which raises this handler again with a non-null date and ends there.
            if (datePicker.SelectedDate == null && !viewModel.Nullable)
            {
                datePicker.SelectedDate = DateTime.Now;
            }
            SetDateTimeString(datePicker);
        }

        private void OnIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var datePicker = (System.Windows.Controls.DatePicker)sender;
            // The true argument lets the state change play any transitions defined for it.
            VisualStateManager.GoToState(datePicker, datePicker.IsEnabled ?  "Normal" : "Disabled", true);
        }
    }
}
