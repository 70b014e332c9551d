/*
 * Wraps a templated ComboBox for choosing a zoom level and keeps its text and selection in step
 * with two dependency properties: a numeric factor (Value) and a fit mode (ZoomMode). The list
 * holds eight preset factors, formatted as percentages, followed by the two fit-mode entries. A
 * change to either property rewrites the combo text. Input from Enter, a selection or the mouse
 * wheel is parsed back into ZoomMode and Value. A flag mutes the SelectionChanged handler while
 * the control sets the selection itself, and the wheel and text methods expect OnApplyTemplate to
 * have found the ComboBox first.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.QuaveRen.Viewer.Wpf.Internal;

namespace GrapeCity.QuaveRen.Viewer.Wpf.View
{
	/// <summary>
	/// ZoomComboBox control.
	/// </summary>
	[TemplatePart(Name = ZoomBox, Type = typeof(ComboBox))]
	[System.ComponentModel.DesignTimeVisible(false)]
	public sealed class ZoomComboBox : Control
	{
		#region private fields

		private const string ZoomBox = "ZoomBox";
		/// <summary>
		/// Takes only the first run of digits as a percentage, so "125 %" gives 1.25, while "12.5%"
		/// gives 12, that is 0.12.
		/// </summary>
		private static readonly Regex GetNumericRegex = new Regex(@"\d+");

		private static readonly double[] Defaults = new[]
		{
			0.1, 0.25, 0.5, 0.75, 1, 2, 4, 8
		};
		/// <summary>
		/// The presets are in ascending order, so these bounds are 0.1 and 8.
		/// </summary>
		private static readonly double MinZoomValue = Defaults.First();
		private static readonly double MaxZoomValue = Defaults.Last();
		private const string ItemFormat = "p0";

		/// <summary>
		/// Set around selection changes the control makes itself, so the SelectionChanged handler
		/// does not feed them back into SetZoomFromText.
		/// </summary>
		private bool _comboboxIndexInternalChanged;
		/// <summary>
		/// Returned by Items.Add after the eight presets, so these indices are 8 and 9.
		/// </summary>
		private int _indexOfPageWidthItem;
		private int _indexOfFullPageItem;

		private ComboBox _combobox;
		#endregion

		#region Properties

		#region Value

		/// <summary>
		/// Zoom control of Value
		/// Identified by the DependencyProperty
		/// </summary>
		public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
			"Value", typeof(double), typeof(ZoomComboBox), new PropertyMetadata(1d, OnValuePropertyChanged));

		/// <summary>
		/// A change to either Value or ZoomMode refreshes the shown text and selection.
		/// </summary>
		private static void OnValuePropertyChanged(DependencyObject dependencyObject,
			DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
		{
			((ZoomComboBox)dependencyObject).UpdateComboboxText();
		}

		public double Value
		{
			get => (double)GetValue(ValueProperty);
			set => SetValue(ValueProperty, value);
		}

		#endregion

		#region ZoomMode

		/// <summary>
		/// The identifier for the ZoomMode
		/// </summary>
		public static readonly DependencyProperty ZoomModeProperty = DependencyProperty.Register(
			"ZoomMode", typeof(ZoomMode), typeof(ZoomComboBox),
			new PropertyMetadata(ZoomMode.None, OnZoomModePropertyChanged));

		private static void OnZoomModePropertyChanged(DependencyObject dependencyObject,
			DependencyPropertyChangedEventArgs eventArgs)
		{
			((ZoomComboBox)dependencyObject).UpdateComboboxText();
		}

        /// <summary>
		/// Gets or sets ZoomMode
		/// </summary>
		public ZoomMode ZoomMode
		{
			get => (ZoomMode)GetValue(ZoomModeProperty);
			set => SetValue(ZoomModeProperty, value);
		}

		#endregion

		#endregion

		#region Constructors

		/// <summary>
		/// Constructor
		/// </summary>
		public ZoomComboBox()
		{
			DefaultStyleKey = typeof(ZoomComboBox);
		}

		#endregion

		#region private static methods

		/// <summary>
		/// Returns the index of the first preset strictly above value, for example 0.6 gives 3 (the
		/// 0.75 preset), and 8 or more gives Defaults.Length.
		/// </summary>
		private static int GetLargerDefaultValueIndex(double value)
		{
			for (int i = 0; i < Defaults.Length; i++)
			{
				if (Defaults[i] > value)
					return i;
			}

			return Defaults.Length;
		}
		#endregion

		#region internal methods

		/// <summary>
		/// Returns true when the wheel event was consumed. A fit-mode text only reselects its item
		/// and returns false, which leaves the event unhandled.
		/// </summary>
		internal bool ProcessMouseWheel(int delta)
		{
			string text = _combobox.Text;
            
            var zoomMode = ParseZoomInfoFromText(text, out var oldZoom);
			switch (zoomMode)
			{
				case ZoomMode.FullPage:
				{
					_combobox.SelectedIndex = _indexOfFullPageItem;
					return false;
				}
                case ZoomMode.PageWidth:
				{
					_combobox.SelectedIndex = _indexOfPageWidthItem;
					return false;
				}
            }

            var newZoom = Math.Max(MinZoomValue, oldZoom);
			newZoom = Math.Min(MaxZoomValue, newZoom);
			// A value at or beyond a bound is clamped onto a preset, for example 20 becomes 8. A
			// preset that is already current returns false.
			if (Defaults.Contains(newZoom))
			{
				Value = newZoom;
                if (newZoom == oldZoom)
                    return false;

                UpdateComboboxText();
				return true;
			}

			var indexOfSelectedItem = GetLargerDefaultValueIndex(oldZoom);

			// For a factor between presets, such as 0.6 (larger index 3), a positive delta selects
			// index 2 (0.5) and a negative one selects index 3 (0.75). The resulting
			// SelectionChanged then applies the new Value. A delta of zero changes nothing.
			if (delta > 0)
				_combobox.SelectedIndex = indexOfSelectedItem - 1;
			else if (delta < 0)
				_combobox.SelectedIndex = indexOfSelectedItem;

			UpdateComboboxText();
			return true;
		}
		#endregion

		#region override methods
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			// Without the named template part the control stays inert and no handlers are
			// attached.
			_combobox = GetTemplateChild(ZoomBox) as ComboBox;

			if (_combobox == null)
				return;

			UpdateComboboxItems();
			UpdateComboboxText();

			AdjustWidth(_combobox);
			_combobox.PreviewMouseWheel += (_, e) => { e.Handled = ProcessMouseWheel(e.Delta); };
			_combobox.PreviewKeyDown += (_, e) =>
			{
				var key = e.Key;
				if (key == Key.Enter || key == Key.Return)
				{
					SetZoomFromText(_combobox.Text);
					UpdateComboboxText();
				}
			};
			_combobox.SelectionChanged += (_, e) =>
			{
				if (_comboboxIndexInternalChanged)
				{
					return;
				}

				// Falls back to the typed text when no item is selected.
				SetZoomFromText(GetComboBoxItemContent(_combobox.SelectedItem) ?? _combobox.Text);
			};
		}

		/// <summary>
		/// Sizes the ComboBox to its widest item, measured with a GDI font built from the WPF
		/// family and size, plus the horizontal padding.
		/// </summary>
		private static void AdjustWidth(ComboBox comboBox)
		{
			var itemsText = comboBox.Items.Cast<object>().Select(item => GetComboBoxItemContent(item)).ToList();

			using var font = new System.Drawing.Font(comboBox.FontFamily.Source, (float)comboBox.FontSize);
			int MeasureWidth(string s) => System.Windows.Forms.TextRenderer.MeasureText(s ?? string.Empty, font).Width;
			var diff = comboBox.Padding.Left + comboBox.Padding.Right;
			comboBox.Width = (int)Math.Ceiling(itemsText.Max(MeasureWidth) + diff);
		}

		private static string GetComboBoxItemContent(object item)
		{
			if (item == null)
				return null;

			// Matches only a ComboBoxItem whose Content is non-null. Other items, such as the
			// plain strings added here, use ToString.
			if (item is ComboBoxItem {Content: { }} comboBoxItem)
				return comboBoxItem.Content.ToString();

			return item.ToString();
		}

		private ZoomMode ParseZoomInfoFromText(string text, out double zoomValue)
		{
			// If the text names no fit mode and holds no digits, the current Value comes back
			// unchanged.
			zoomValue = Value;

			// Compares against the localized names, ignoring case under the current culture.
			bool isPageWidth = string.Equals(text, WpfResources.PageWidth, StringComparison.CurrentCultureIgnoreCase);
			if (isPageWidth)
            {
                return ZoomMode.PageWidth;
			}

            bool isFullPage = string.Equals(text, WpfResources.FullPage, StringComparison.CurrentCultureIgnoreCase);
			if (isFullPage)
            {
				return ZoomMode.FullPage;
            }

			var match = GetNumericRegex.Match(text);
			if (match.Groups.Count > 0 && !string.IsNullOrEmpty(match.Groups[0].Value))
			{
				if (double.TryParse(match.Groups[0].Value, out var value))
					zoomValue = value / 100;
			}

			return ZoomMode.None;
		}

		/// <summary>
		/// Setup text without applying new zoom value and updating element
		/// </summary>
		/// <param name="text"></param>
		internal void SetZoomTextOnly(string text)
		{
			_combobox.Text = text;
		}

		internal void SetZoomFromText(string text)
		{
            var zoomMode = ParseZoomInfoFromText(text, out var zoomValue);
			// ZoomMode is set first, so its change callback already refreshes the text. A fit mode
			// ends here without touching Value.
			ZoomMode = zoomMode;
            
            if (zoomMode != ZoomMode.None)
                return;

            zoomValue = Math.Max(MinZoomValue, zoomValue);
			zoomValue = Math.Min(MaxZoomValue, zoomValue);

			// Value is left alone when its rounded form already equals the clamped target, so no
			// change callback fires.
			if (ZoomMath.GetRoundZoom(Value, 2) == zoomValue)
				return;

			Value = zoomValue;
		}

		private void UpdateComboboxText()
		{
			if (_combobox == null)
				return;

			if (ZoomMode != ZoomMode.None)
			{
				_combobox.Text = ZoomMode == ZoomMode.FullPage ? WpfResources.FullPage : WpfResources.PageWidth;
				_comboboxIndexInternalChanged = true;
				// Text is written first, then the matching fit-mode item is selected, with the
				// handler muted.
				_combobox.SelectedIndex = GetSelectedIndex(_combobox.Text);
				_comboboxIndexInternalChanged = false;
				return;
			}

			var newComboboxText = Value.ToString(ItemFormat);
			_comboboxIndexInternalChanged = true;
			// A factor that is not a preset, for example 0.6 shown as "60 %", finds no item and
			// selects -1. Text is assigned after the index so that the selection change does not
			// overwrite the displayed value.
			_combobox.SelectedIndex = GetSelectedIndex(newComboboxText);
			_comboboxIndexInternalChanged = false;
			_combobox.Text = newComboboxText;
		}

		private void UpdateComboboxItems()
		{
            var itemCollection =
				_combobox
					.Items;
			itemCollection.Clear();

			foreach (var item in Defaults)
			{
				// Uses the same "p0" format as UpdateComboboxText, so GetSelectedIndex can match
				// by string equality.
				_combobox.Items.Add(item.ToString(ItemFormat));
			}
            _indexOfPageWidthItem = _combobox.Items.Add(WpfResources.PageWidth);
            _indexOfFullPageItem = _combobox.Items.Add(WpfResources.FullPage);
        }

		private int GetSelectedIndex(string text)
		{
			var selectedIndex = -1;
			// Returns -1 when the ComboBox is missing, empty, or holds no exactly equal item.
			if (_combobox != null && _combobox.Items.Count > 0)
				selectedIndex = _combobox.Items.IndexOf(text);

			return selectedIndex;
		}
		#endregion
	}
}
