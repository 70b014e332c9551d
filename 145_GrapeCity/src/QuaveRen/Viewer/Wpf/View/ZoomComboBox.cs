/*
 * Two-way bridge between a zoom state and an editable ComboBox from the template. Value holds a
 * free zoom factor and ZoomMode a fit mode, and a change to either rewrites the combo text through
 * UpdateComboboxText. In the other direction, Return in the box or a user selection passes text to
 * SetZoomFromText. That method maps the page-width and full-page labels to fit modes, and any
 * other text to a clamped factor with ZoomMode Free. _comboboxIndexInternalChanged marks selection
 * changes made by code so they are not read back as user input.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GrapeCity.QuaveRen.Viewer.Wpf.Win;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.QuaveRen.Viewer.Wpf.View
{
    [TemplatePart(Name = ZoomBox, Type = typeof(ComboBox))]
    [System.ComponentModel.DesignTimeVisible(false)]
    public sealed class ZoomComboBox : Control
    {
        #region Value dependency property
        /// <summary>
        /// 1.0 displays as 100 percent. Free values outside the default list still display, with
        /// the list index at -1.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
           DependencyProperty.Register(nameof(Value), typeof(double), typeof(ZoomComboBox),
               new PropertyMetadata(1.0, OnValuePropertyChanged));

        private static void OnValuePropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var obj = (ZoomComboBox)dependencyObject;
            obj.UpdateComboboxText();
        }

        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }
        #endregion

        #region ZoomMode dependency property
        public static readonly DependencyProperty ZoomModeProperty =
           DependencyProperty.Register(nameof(ZoomMode), typeof(ZoomMode), typeof(ZoomComboBox),
               new PropertyMetadata(ZoomMode.Free, OnZoomModePropertyChanged));

        private static void OnZoomModePropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs eventArgs)
        {
            var obj = (ZoomComboBox)dependencyObject;
            obj.UpdateComboboxText();
        }

        public ZoomMode ZoomMode
        {
            get { return (ZoomMode)GetValue(ZoomModeProperty); }
            set { SetValue(ZoomModeProperty, value); }
        }
        #endregion

        /// <summary>
        /// Takes only the first run of digits: "150%" gives 150 and "12.5%" gives 12.
        /// </summary>
        private static readonly Regex GetNumericRegex = new Regex(@"\d+");
        /// <summary>
        /// Become the first eight combo items in this order, spanning exactly MinZoomValue to
        /// MaxZoomValue.
        /// </summary>
        private static readonly double[] Defaults = { 0.10, 0.25, 0.50, 0.75, 1.00, 2.00, 4.00, 8.00 };
        private static readonly double MinZoomValue = 0.1;
        private static readonly double MaxZoomValue = 8;

        /// <summary>
        /// True only while UpdateComboboxText assigns SelectedIndex.
        /// </summary>
        private bool _comboboxIndexInternalChanged;

        private const string ZoomBox = nameof(ZoomBox);
        private const string ItemFormat = "p0";// value * 100 с процентами

        public ZoomComboBox()
        {
            DefaultStyleKey = typeof(ZoomComboBox);
        }
        private ComboBox _combobox;

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            _combobox = GetTemplateChild(ZoomBox) as ComboBox;

            if (_combobox == null)
            {
                return;
            }

            // Items must exist before the text lookup and the width measurement, because
            // AdjustWidth takes Max over the items and throws on an empty list.
            UpdateComboboxItems();
            UpdateComboboxText();
            AdjustWidth(_combobox);
            // UpdateComboboxText is called here because when the typed value equals the current
            // Value no property change fires, yet the typed text still has to be replaced by the
            // formatted value.
            _combobox.PreviewKeyDown += (_, e) =>
            {
                if (e.Key == Key.Return)
                {
                    SetZoomFromText(_combobox.Text);
                    UpdateComboboxText();
                }
            };
            _combobox.SelectionChanged += (_, e) =>
            {
                if (!_comboboxIndexInternalChanged)
                {
                    // When no list item matches, SelectedItem is null and the edited text is used
                    // instead.
                    var text = GetComboBoxItemContent(_combobox.SelectedItem) ?? _combobox.Text;
                    SetZoomFromText(text);
                }
            };
        }

        /// <summary>
        /// Sets a fixed width for the longest item: each item is measured with System.Drawing on a
        /// 1x1 bitmap using the combo's font family and size, left and right padding is added, and
        /// the result is rounded up.
        /// </summary>
        private static void AdjustWidth(ComboBox comboBox)
        {
            var items = comboBox.Items.Cast<object>().Select(item => GetComboBoxItemContent(item)).ToList();
            using (var font = new System.Drawing.Font(comboBox.FontFamily.Source, (float)comboBox.FontSize))
            using (var bitmap = new System.Drawing.Bitmap(1, 1))
            {
                using (var graph = System.Drawing.Graphics.FromImage(bitmap))
                {
                    var padding = comboBox.Padding.Left + comboBox.Padding.Right;
                    comboBox.Width =
                        (int)
                        Math.Ceiling(items.Max(s => graph.MeasureString(s ?? string.Empty, font).Width + padding));
                }
            }
        }

        /// <summary>
        /// Items here are strings, so they come back unchanged; a ComboBoxItem yields its Content's
        /// text, and null stays null.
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

        private void SetZoomFromText(string text)
        {
            // Labels are compared ignoring case under the current culture; a match switches the
            // mode and leaves Value unchanged.
            if (string.Equals(text, GrapeCity.QuaveRen.Viewer.Wpf.Resources.PageWidth, StringComparison.CurrentCultureIgnoreCase))
            {
                ZoomMode = ZoomMode.FitWidth;
                return;
            }
            if(string.Equals(text, GrapeCity.QuaveRen.Viewer.Wpf.Resources.FullPage, StringComparison.CurrentCultureIgnoreCase))
            {
                ZoomMode = ZoomMode.FitPage;
                return;
            }
            //zoom using text
            ZoomMode = ZoomMode.Free;
            var match = GetNumericRegex.Match(text);
            // Text with no digits falls back to 1, which is 100 percent; "150 %" becomes 1.5.
            var zoom = match.Groups.Count > 0 && !string.IsNullOrEmpty(match.Groups[0].Value)
                           ? double.Parse(match.Groups[0].Value) / 100
                           : 1;
            // Clamped to the range 0.1 to 8: "5" gives 0.05 and becomes 0.1, and "1000" becomes 8.
            zoom = Math.Max(MinZoomValue, zoom);
            zoom = Math.Min(MaxZoomValue, zoom);
            // Value is reassigned only when the parsed zoom differs from
            // ViewGlobals.GetRoundZoom(Value, 2), so an equal result raises no change.
            if (ViewGlobals.GetRoundZoom(Value, 2) != zoom)
            {
                Value = zoom;
            }
        }

        private void UpdateComboboxText()
        {
            if (_combobox == null) return;
            // Any mode other than Free and FitPage shows the page-width label.
            if (ZoomMode != ZoomMode.Free)
            {
                _combobox.Text = ZoomMode == ZoomMode.FitPage ? GrapeCity.QuaveRen.Viewer.Wpf.Resources.FullPage : GrapeCity.QuaveRen.Viewer.Wpf.Resources.PageWidth;
                // The flag keeps SelectionChanged from treating this programmatic index change as
                // user input and calling SetZoomFromText.
                _comboboxIndexInternalChanged = true;
                _combobox.SelectedIndex = GetSelectedIndex(_combobox.Text);
                _comboboxIndexInternalChanged = false;
            }
            else
            {
                // "p0" formats 0.33 as 33 with the culture's percent sign. That string is not in
                // the list, so the index becomes -1.
                var text = Value.ToString(ItemFormat);
                _comboboxIndexInternalChanged = true;
                _combobox.SelectedIndex = GetSelectedIndex(text);
                _comboboxIndexInternalChanged = false;
                // Text is assigned after the index because changing the selection of an editable
                // ComboBox rewrites its Text.
                _combobox.Text = text;
            }
        }

        /// <summary>
        /// Produces ten items: the eight default percentages, then the page-width and full-page
        /// labels.
        /// </summary>
        private void UpdateComboboxItems()
        {
            _combobox.Items.Clear();
            foreach (var item in Defaults)
            {
                _combobox.Items.Add(item.ToString(ItemFormat));
            }
            _combobox.Items.Add(GrapeCity.QuaveRen.Viewer.Wpf.Resources.PageWidth);
            _combobox.Items.Add(GrapeCity.QuaveRen.Viewer.Wpf.Resources.FullPage);
        }

        /// <summary>
        /// Exact string match against the items; returns -1 when there is no combo, no items or no
        /// match.
        /// </summary>
        private int GetSelectedIndex(string text)
        {
            int result = -1;
            if (_combobox != null && _combobox.Items.Count > 0)
            {
                result = _combobox.Items.IndexOf(text);
            }
            return result;
        }
    }
}
