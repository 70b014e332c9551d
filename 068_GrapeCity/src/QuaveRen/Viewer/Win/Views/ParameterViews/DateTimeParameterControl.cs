/*
 * Edits a date/time parameter with a DateTimePicker whose format comes from the current culture.
 * The time part is dropped when the model is DateOnly. When the model supports relative dates, the
 * picker goes in a first tab and a second tab holds three combo boxes for the start, shift and
 * range parts. The selected tab is bound to IsRelativeDate. Switching tabs changes the tab
 * control's minimum height and grows or shrinks the content panel by the difference between the
 * two heights.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using GrapeCity.QuaveRen.Viewer.Win.Properties;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Common.Internal;
using GrapeCity.QuaveRen.Viewer.Win.Theming;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.ViewModel;

namespace GrapeCity.QuaveRen.Viewer.Win.Views.ParameterViews
{
	internal class DateTimeParameterControl : ParameterControlBase, IColorableControl
	{
		public DateTimeParameterControl(ParameterViewModel model) : base(model)
		{
		}

		private DateTimePicker _dtpValue;

		/// <summary>
		/// Minimum heights of the tab control for the specific and relative tabs. Their difference,
		/// 91 - 47 = 44, is the amount the content panel changes.
		/// </summary>
		private const int SpecificDateHeight = 47;
		private const int RelativeDateHeight = 91;

		protected override IDisposable BindContentControls(ParameterViewModel model, Panel contentHolder)
		{
			var dtFormat = CultureInfo.CurrentCulture.DateTimeFormat;
			var zeroPadding = new Padding(0);
			_dtpValue = (model.IsRunningInsideVisualStudio?.Invoke() == true)
				? new ColorableDatePicker(() => model.IsRunningInsideFlatEUD?.Invoke() == true)
					{ Dock = DockStyle.Fill, Margin = new Padding(0), Format = DateTimePickerFormat.Custom }
				: new DateTimePicker
					{ Dock = DockStyle.Fill, Margin = new Padding(0), Format = DateTimePickerFormat.Custom };
			if (!model.DateOnly)
			{
				// For example, under en-US this gives "M/d/yyyy h:mm:ss tt".
				_dtpValue.CustomFormat = dtFormat.ShortDatePattern + " " + dtFormat.LongTimePattern;
			}
			else
			{
				_dtpValue.CustomFormat = dtFormat.ShortDatePattern;
			}

			if (model.SupportRelativeDate)
			{
				var tab1 = new TabPage {Text = Resources.SpecificDate, Margin = zeroPadding};
				tab1.Controls.Add(_dtpValue);

				var tab2 = new TabPage { Text = Resources.RelativeDate, Margin = zeroPadding };
				// The combo boxes are stacked 22 pixels apart (y = 0, 22, 44) at the tab's width
				// at construction time, and anchored so they stretch with it.
				var dateStart = InitComboBox(RelativeDatePart.DateStartValues, new Point(0, 0), tab2.Width);
				var dateShift = InitComboBox(RelativeDatePart.DateShiftValues, new Point(0, 22), tab2.Width);
				var dateRange = InitComboBox(RelativeDatePart.DateRangeValues, new Point(0, 44), tab2.Width);
				tab2.Controls.AddRange(new Control[] { dateRange, dateShift, dateStart });

				// The starting height must match the tab the model starts on, because the handler
				// only adjusts on later changes.
				var minimunSize = model.IsRelativeDate ? new Size(50, RelativeDateHeight) : new Size(50, SpecificDateHeight);

				var tc = new TabControl{ Dock = DockStyle.Fill, Margin = zeroPadding, MinimumSize = minimunSize };
				tc.Controls.Add(tab1);
				tc.Controls.Add(tab2);
				tc.SelectedIndexChanged += TabControlOnSelectedIndexChanged;

				contentHolder.Controls.Add(tc);

				var col = new DisposablesCollection();

				col.Add(model.TwoWayBind(tc, m => m.IsRelativeDate, (m, v) => m.IsRelativeDate = v, new DateTimeTabControlAdapter(tc)));

				col.Add(model.TwoWayBind(_dtpValue, m => m.Value, (m, v) => m.Value = v, new DateTimePickerAdapter(_dtpValue, DateTime.Now)));
				col.Add(model.TwoWayBind(dateStart, m => m.StartDatePart, (m, v) => m.StartDatePart = v, new ComboBoxValueAdapter<RelativeDatePart>(dateStart)));
				col.Add(model.TwoWayBind(dateShift, m => m.ShiftDatePart, (m, v) => m.ShiftDatePart = v, new ComboBoxValueAdapter<RelativeDatePart>(dateShift)));
				col.Add(model.TwoWayBind(dateRange, m => m.RangeDatePart, (m, v) => m.RangeDatePart = v, new ComboBoxValueAdapter<RelativeDatePart>(dateRange)));

				// Detaches the tab handler when the bindings are disposed.
				col.Add(() =>
				{
					tc.SelectedIndexChanged -= TabControlOnSelectedIndexChanged;
				});

				return col;
			}

			// Without relative-date support the picker fills the content panel directly and only
			// Value is bound.
			contentHolder.Controls.Add(_dtpValue);
			return model.TwoWayBind(_dtpValue, m => m.Value, (m, v) => m.Value = v,
				new DateTimePickerAdapter(_dtpValue, DateTime.Now));

		}

		public IEnumerable<ColorableElement> GetElements()
		{
			return _dtpValue.GetComponentElements();
		}

		public IEnumerable<IColorableControl> GetChildControls()
		{
			yield break;
		}

		public Action<IColorableControl> ReApplyColors { get; set; }

		private void TabControlOnSelectedIndexChanged(object sender, EventArgs args)
		{
			var tc = sender as TabControl;
			if (tc == null)
			{
				return;
			}

			// Index 1 is the relative tab, added second. Entering it adds 44 to the panel height
			// and leaving it subtracts 44, so the handler assumes switches alternate between the
			// two tabs.
			if (tc.SelectedIndex == 1)
			{
				tc.MinimumSize = new Size(50, RelativeDateHeight);
				ChangeContentPanelHeight(RelativeDateHeight - SpecificDateHeight);
			}
			else
			{
				tc.MinimumSize = new Size(50, SpecificDateHeight);
				ChangeContentPanelHeight(SpecificDateHeight - RelativeDateHeight);
			}

		}

		/// <summary>
		/// Builds a fixed drop-down filled with the given parts, in order.
		/// </summary>
		private static ComboBox InitComboBox(IEnumerable<RelativeDatePart> values, Point location, int width)
		{
			var cb = new ComboBox
			{
				DropDownStyle = ComboBoxStyle.DropDownList,
				Location = location,
				Width = width,
				Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right
			};
			foreach (var value in values)
			{
				cb.Items.Add(value);
			}

			return cb;
		}
	}
}
