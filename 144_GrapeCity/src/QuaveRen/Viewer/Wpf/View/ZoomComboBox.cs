/*
 * Wraps a templated ComboBox to pick a zoom level. The list holds fixed percentages from 10% to
 * 800% plus page-width and full-page entries. The editable text is kept in step with two bindable
 * properties: Value, a factor where 1 means 100%, and ZoomMode. Typed text applied with Enter, a
 * list choice, or a mouse-wheel step is parsed into a mode and a factor clamped to 0.1–8 and
 * written to those properties. Their change callbacks then rewrite the text through
 * UpdateComboboxText, and _comboboxIndexInternalChanged keeps that rewrite's index changes from
 * being read as a user choice.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.QuaveRen.Viewer.Wpf.View
{
    [System.ComponentModel.DesignTimeVisible(false)]
    [TemplatePart(Name = ZoomBox, Type = typeof(ComboBox))]
    public sealed class ZoomComboBox : Control
    {
        private const string ZoomBox = "ZoomBox";
        /// <summary>
        /// The zoom factor, 1 by default; each change reformats the combo box text.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value", typeof(double), typeof(ZoomComboBox), new PropertyMetadata(1d, OnValuePropertyChanged));

        public static readonly DependencyProperty ZoomModeProperty = DependencyProperty.Register(
            "ZoomMode", typeof(GrapeCity.Viewer.Common.Model.ZoomMode), typeof(ZoomComboBox),
            new PropertyMetadata(GrapeCity.Viewer.Common.Model.ZoomMode.Free, OnZoomModePropertyChanged));

        /// <summary>
        /// Takes the first run of digits, so "150 %" yields 150 and "12.5%" yields only 12.
        /// </summary>
        private static readonly Regex GetNumericRegex = new Regex(@"\d+");

        /// <summary>
        /// Used both as the list items and as the wheel steps; they must stay ascending for
        /// GetLargerDefaultValueIndex.
        /// </summary>
        private static readonly double[] Defaults = new[] { 0.1, 0.25, 0.5, 0.75, 1.0, 2.0, 4.0, 8.0 };
        //update after default item insertion
        private bool _comboboxIndexInternalChanged;
        /// <summary>
        /// Indexes of the two mode entries, which are appended after the percentages: 8 and 9 with
        /// the current Defaults.
        /// </summary>
        private int _indexOfPageWidthItem;
        private int _indexOfFullPageItem;


        /// <summary>
        /// Clamp bounds for any parsed factor; they equal the first and last Defaults.
        /// </summary>
        private static readonly double MinZoomValue = 0.1;
        private static readonly double MaxZoomValue = 8;
        /// <summary>
        /// A percentage with no decimals, so 0.25 is shown as 25%, with the spacing set by the
        /// culture.
        /// </summary>
        private const string ItemFormat = "p0";

        private static void OnValuePropertyChanged(DependencyObject dependencyObject,
                                                   DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var zoomControl = (ZoomComboBox)dependencyObject;
            zoomControl.UpdateComboboxText();
        }

        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        private static void OnZoomModePropertyChanged(DependencyObject dependencyObject,
                                                      DependencyPropertyChangedEventArgs eventArgs)
        {
            var zoomControl = (ZoomComboBox)dependencyObject;
            zoomControl.UpdateComboboxText();
        }

        public GrapeCity.Viewer.Common.Model.ZoomMode ZoomMode
        {
            get { return (GrapeCity.Viewer.Common.Model.ZoomMode)GetValue(ZoomModeProperty); }
            set { SetValue(ZoomModeProperty, value); }
        }

        private ComboBox _combobox;

        public ZoomComboBox()
        {
            DefaultStyleKey = typeof(ZoomComboBox);
        }

        /// <summary>
        /// Returns the index of the first default strictly greater than value, or Defaults.Length
        /// if there is none: 0.3 gives 2, 1.0 gives 5, and 9 gives 8.
        /// </summary>
        private static int GetLargerDefaultValueIndex(double value)
        {
            var defaultLength = Defaults.Length;
            for (var i = 0; i < defaultLength; i++)
            {
                if (Defaults[i] > value)
                {
                    return i;
                }
            }
            return defaultLength;
        }

        /// <summary>
        /// Returns whether the wheel event is consumed. Mode texts reselect their entry and leave
        /// the event unhandled. A factor that clamps to a default only syncs Value. Any other
        /// factor steps the selection to a neighbouring default.
        /// </summary>
        private bool ProcessMouseWheel(int delta)
        {
            var text = _combobox.Text;
            double value;
            var zoomMode = ParseZoomInfoFromText(text, out value);

            var actualValue = Math.Max(MinZoomValue, value);
            actualValue = Math.Min(MaxZoomValue, actualValue);

            if (ZoomMode.FitPage == zoomMode)
            {
                _combobox.SelectedIndex = _indexOfFullPageItem;
                return false;
            }
            if (ZoomMode.FitWidth == zoomMode)
            {
                _combobox.SelectedIndex = _indexOfPageWidthItem;
                return false;
            }
            if (Defaults.Contains(actualValue))
            {
                Value = actualValue;
                // Text outside 10–800%, such as 5%, is clamped and rewritten, and the event is
                // consumed; an exact default leaves the event to the ComboBox.
                if (actualValue != value)
                {
                    UpdateComboboxText();
                    return true;
                }

                return false;
            }

            // The value here lies strictly between two defaults, so index - 1 and index both name
            // list entries. With 30% the index is 2: a positive delta selects 25% and a negative
            // delta selects 50%, and SelectionChanged then sets Value.
            var index = GetLargerDefaultValueIndex(value);
            if (delta > 0)
            {
                _combobox.SelectedIndex = index - 1;
            }
            else if (delta < 0)
            {
                _combobox.SelectedIndex = index;
            }
            UpdateComboboxText();
            return true;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            _combobox = GetTemplateChild(ZoomBox) as ComboBox;
            if (_combobox == null)
            {
                return;
            }

            // Items, text and width are set up before any handler is attached, so this setup
            // triggers no SetZoomFromText.
            UpdateComboboxItems();
            UpdateComboboxText();
            AdjustWidth(_combobox);

            // Handling the wheel in the preview phase lets ProcessMouseWheel consume it before the
            // ComboBox sees it.
            _combobox.PreviewMouseWheel += (_, e) => { e.Handled = ProcessMouseWheel(e.Delta); };

            _combobox.PreviewKeyDown += (_, e) =>
                                            {
                                                if (e.Key == Key.Return)
                                                {
                                                    SetZoomFromText(_combobox.Text);
                                                    // Rewrites the text even when Value did not change,
                                                    // so typed "150" is shown formatted as a percent.
                                                    UpdateComboboxText();
                                                }
                                            };

            _combobox.SelectionChanged += (_, e) =>
                                              {
                                                  // Skips index changes made by UpdateComboboxText;
                                                  // for a user's choice it applies the selected item's
                                                  // text, or the typed text when nothing is selected.
                                                  if (!_comboboxIndexInternalChanged)
                                                  {
                                                      var selectedItem = GetComboBoxItemContent(_combobox.SelectedItem) ?? _combobox.Text;
                                                      SetZoomFromText(selectedItem);
                                                  }
                                              };
        }

        /// <summary>
        /// Fixes the width to the widest item text, measured with GDI+ on a 1x1 scratch bitmap,
        /// plus the left and right padding, rounded up.
        /// </summary>
        private static void AdjustWidth(ComboBox comboBox)
        {
            var items = comboBox.Items.Cast<object>().Select(item => GetComboBoxItemContent(item)).ToList();

            using (var font = new Font(comboBox.FontFamily.Source, (float)comboBox.FontSize))
            using (var bitmap = new Bitmap(1, 1))
            {
                double padding;
                using (var g = Graphics.FromImage(bitmap))
                {
                    padding = comboBox.Padding.Left + comboBox.Padding.Right;
                    comboBox.Width = (int)Math.Ceiling(items.Max(s => g.MeasureString(s ?? string.Empty, font).Width) + padding);
                }
            }
        }

        /// <summary>
        /// Gives a ComboBoxItem's content as text and otherwise the item's own ToString; it returns
        /// null only for a null item.
        /// </summary>
        private static string GetComboBoxItemContent(object item)
        {
            if (item == null)
            {
                return null;
            }
            var comboBoxItem = item as ComboBoxItem;
            if (comboBoxItem != null && comboBoxItem.Content != null)
            {
                return comboBoxItem.Content.ToString();
            }
            return item.ToString();
        }

        /// <summary>
        /// Mode labels match the localized resources, ignoring case. Any other text is Free, with
        /// the factor taken from its first run of digits divided by 100, unclamped, or the current
        /// Value if there are no digits: "75%" gives 0.75.
        /// </summary>
        private GrapeCity.Viewer.Common.Model.ZoomMode ParseZoomInfoFromText(string text, out double zoomValue)
        {
            zoomValue = Value;

            if (string.Equals(text, WpfResources.PageWidth, StringComparison.CurrentCultureIgnoreCase))
            {
                return GrapeCity.Viewer.Common.Model.ZoomMode.FitWidth;
            }
            if (string.Equals(text, WpfResources.FullPage, StringComparison.CurrentCultureIgnoreCase))
            {
                return GrapeCity.Viewer.Common.Model.ZoomMode.FitPage;
            }
            var match = GetNumericRegex.Match(text);

            double value;
            if (match.Groups.Count > 0 && !string.IsNullOrEmpty(match.Groups[0].Value) && double.TryParse(match.Groups[0].Value, out value))
            {
                zoomValue = value / 100.0;
            }
            return GrapeCity.Viewer.Common.Model.ZoomMode.Free;
        }

        /// <summary>
        /// A mode label sets only ZoomMode and keeps Value. For Free, the clamped factor is written
        /// only when it differs from ViewGlobals.GetRoundZoom(Value, 2).
        /// </summary>
        private void SetZoomFromText(string text)
        {
            double zoomValue;
            ZoomMode = ParseZoomInfoFromText(text, out zoomValue);
            if (ZoomMode != GrapeCity.Viewer.Common.Model.ZoomMode.Free)
            {
                return;
            }
            zoomValue = Math.Max(MinZoomValue, zoomValue);
            zoomValue = Math.Min(MaxZoomValue, zoomValue);

            if (ViewGlobals.GetRoundZoom(Value, 2) != zoomValue)
            {
                Value = zoomValue;
            }
        }

        /// <summary>
        /// Does nothing until the template supplies the combo box. A fit mode shows its label; Free
        /// shows Value as a percent, so 0.3 shows 30% and selects index -1 because no item matches.
        /// </summary>
        private void UpdateComboboxText()
        {
            if (_combobox == null)
            {
                return;
            }
            if (ZoomMode != GrapeCity.Viewer.Common.Model.ZoomMode.Free)
            {
                _combobox.Text = ZoomMode == GrapeCity.Viewer.Common.Model.ZoomMode.FitPage ? WpfResources.FullPage : WpfResources.PageWidth;
                // This flag brackets each index write so that the SelectionChanged handler does
                // not treat it as a user choice.
                _comboboxIndexInternalChanged = true;
                _combobox.SelectedIndex = GetSelectedIndex(_combobox.Text);
                _comboboxIndexInternalChanged = false;
                return;
            }
            var text = Value.ToString(ItemFormat);
            _comboboxIndexInternalChanged = true;
            // The index is set before the text, so the text is written after the selection change.
            _combobox.SelectedIndex = GetSelectedIndex(text);
            _comboboxIndexInternalChanged = false;
            _combobox.Text = text;
        }

        private void UpdateComboboxItems()
        {
            // The formatted Defaults are followed by the two mode labels, and Add returns each
            // label's index for the wheel logic.
            _combobox.Items.Clear();
            foreach (var d in Defaults)
            {
                var defaultValue = (double)d;
                _combobox.Items.Add(defaultValue.ToString(ItemFormat));
            }
            _indexOfPageWidthItem = _combobox.Items.Add(WpfResources.PageWidth);
            _indexOfFullPageItem = _combobox.Items.Add(WpfResources.FullPage);
        }

        /// <summary>
        /// Matches item text exactly; text not in the list, or an empty list, gives -1.
        /// </summary>
        private int GetSelectedIndex(string text)
        {
            var index = -1;
            if (_combobox != null && _combobox.Items.Count > 0)
            {
                index = _combobox.Items.IndexOf(text);
            }
            return index;
        }
    }
}
