/*
 * Edits a date or date-time parameter through a DateTimePicker that is two-way bound to the
 * model's Value, with the display format taken from the model or the current culture. When the
 * model supports relative dates, the picker goes on a first tab and a second tab holds three combo
 * boxes for the start, shift and range parts. IsRelativeDate follows the selected tab, and the
 * minimum height of the tab control switches between two fixed values. Switching tabs also resizes
 * the content panel through the base class. All bindings, plus the removal of the tab event
 * handler, are returned as one disposable.
 */
using System.Windows.Forms;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.ViewModel;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using GrapeCity.QuaveRen.Viewer.Common.Internal;
using GrapeCity.QuaveRen.Viewer.Win.Properties;
using GrapeCity.QuaveRen.Viewer.Win.Theming;
using GrapeCity.QuaveRen.Viewer.Win.Views.Services.ControlLocalization;
using GrapeCity.Viewer.Common;

namespace GrapeCity.QuaveRen.Viewer.Win.Views.ParameterViews
{
	internal class DateTimeParameterControl : ParameterControlBase, IColorableControl
	{
		private DateTimePicker _dtpValue;

		/// <summary>
		/// Minimum tab control heights for the specific-date and relative-date tabs. Their
		/// difference, 91 − 47 = 44, is the amount the panel grows or shrinks on a tab switch.
		/// </summary>
		private const int SpecificDateHeight = 47;
		private const int RelativeDateHeight = 91;

		public DateTimeParameterControl(ParameterViewModel model) : base(model)
		{
		}

		protected override IDisposable BindContentControls(ParameterViewModel model, Panel contentHolder)
		{
			
			DateTimeFormatInfo dtFormat = CultureInfo.CurrentCulture.DateTimeFormat;
			Padding emptyMargin = new Padding(0);
			// The themed picker is used only inside Visual Studio, and Custom format makes the
			// picker show whatever CustomFormat is set below.
			_dtpValue = ((model.IsRunningInsideVisualStudio?.Invoke() ?? false)
				? new ColorableDatePicker(() => model.IsRunningInsideFlatEUD?.Invoke() ?? false) as DateTimePicker
				: new DateTimePicker())
				.Set(d => d.Dock = DockStyle.Fill)
				.Set(d => d.Margin = emptyMargin)
				.Set(d => d.Format = DateTimePickerFormat.Custom);
			// A one-character DisplayFormat is treated as a standard format specifier and any
			// longer string as a custom pattern. With no DisplayFormat, the picker shows the
			// culture's short date, followed by the long time unless the parameter is date-only.
			if (!string.IsNullOrWhiteSpace(model.DisplayFormat))
				if (model.DisplayFormat.Length == 1)
				{
					try
					{
						// GetAllDateTimePatterns throws for a character that is not a standard
						// specifier, and the catch then falls back to the short date pattern. For
						// "D", the culture's first long date pattern is used.
						string pattern =
							dtFormat.GetAllDateTimePatterns(model.DisplayFormat[0]).FirstOrDefault();
						_dtpValue.CustomFormat = pattern ?? dtFormat.ShortDatePattern;
					}
					catch
					{
						_dtpValue.CustomFormat = dtFormat.ShortDatePattern;
					}
				}
				else
				{
					_dtpValue.CustomFormat = model.DisplayFormat;
				}
			else if (!model.DateOnly)
				_dtpValue.CustomFormat = dtFormat.ShortDatePattern + " " + dtFormat.LongTimePattern;
			else
				_dtpValue.CustomFormat = dtFormat.ShortDatePattern;
			// The relative-date branch returns its own bindings, so the plain picker setup after
			// this block runs only when relative dates are not supported.
			if (model.SupportRelativeDate)
			{
				TabPage specificDateTab = new TabPage
				{
					Text = Resources.SpecificDate,
					Margin = emptyMargin
				};
				specificDateTab.Controls.Add(_dtpValue);
				TabPage relativeDateTab = new TabPage
				{
					Text = Resources.RelativeDate,
					Margin = emptyMargin
				};
				// The three boxes are stacked 22 pixels apart from the top. They take the tab's
				// width at creation and stretch with it through their left and right anchors.
				ComboBox dateStartValues = InitComboBox(RelativeDatePart.DateStartValues, new Point(0, 0), relativeDateTab.Width);
				ComboBox dateShiftValues = InitComboBox(RelativeDatePart.DateShiftValues, new Point(0, 22), relativeDateTab.Width);
				ComboBox dateRangeValues = InitComboBox(RelativeDatePart.DateRangeValues, new Point(0, 44), relativeDateTab.Width);
				relativeDateTab.Controls.AddRange(new Control[] { dateRangeValues , dateShiftValues, dateStartValues } );

				// Matches the starting minimum height to the tab the model is expected to select,
				// because the SelectedIndexChanged handler only runs on later changes.
				Size minTabControlSize = model.IsRelativeDate ? new Size(50, RelativeDateHeight) : new Size(50, SpecificDateHeight);
				
				TabControl tabControl = new TabControl
				{
					Dock = DockStyle.Fill,
					Margin = emptyMargin,
					MinimumSize = minTabControlSize
				};
				tabControl.Controls.Add(specificDateTab);
				tabControl.Controls.Add(relativeDateTab);
				tabControl.SelectedIndexChanged += TabControlOnSelectedIndexChanged;
				contentHolder.Controls.Add(tabControl);
				return new DisposablesCollection {
					model.TwoWayBind(tabControl, m => m.IsRelativeDate, (m, v)=> m.IsRelativeDate = v, new DateTimeTabControlAdapter(tabControl)),
					model.TwoWayBind(_dtpValue, m => m.Value, (m, v)=>m.Value=v,
						new DateTimePickerAdapter(_dtpValue, DateTime.Now)),
					model.TwoWayBind(dateStartValues, m => m.StartDatePart, (m, v)=>m.StartDatePart=v, new ComboBoxValueAdapter<RelativeDatePart>(dateStartValues)),
					model.TwoWayBind(dateShiftValues, m => m.ShiftDatePart, (m, v)=>m.ShiftDatePart=v, new ComboBoxValueAdapter<RelativeDatePart>(dateShiftValues)),
					model.TwoWayBind(dateRangeValues, m => m.RangeDatePart, (m, v)=>m.RangeDatePart=v, new ComboBoxValueAdapter<RelativeDatePart>(dateRangeValues)),
					() => tabControl.SelectedIndexChanged -= TabControlOnSelectedIndexChanged
				};
			}
			contentHolder.Controls.Add(_dtpValue);
			return model.TwoWayBind(_dtpValue, m => m.Value, (m, v) => m.Value = v,
				new DateTimePickerAdapter(_dtpValue, DateTime.Now));
		}

		#region IColorableControl implementation
		/// <summary>
		/// Only the picker is exposed for theming. The tab control and the relative-date combo
		/// boxes are not colored here.
		/// </summary>
		public IEnumerable<ColorableElement> GetElements()
		{
			return _dtpValue.GetComponentElements();
		}

		public IEnumerable<IColorableControl> GetChildControls()
		{
			return Enumerable.Empty<IColorableControl>();
		}
		
		public Action<IColorableControl> ReApplyColors { get; set; }
		#endregion

		private void TabControlOnSelectedIndexChanged(object sender, EventArgs args)
		{
			// Index 1 is the relative-date tab because it was added second. The minimum height is
			// raised to 91 and the panel grows by 44, and any other index reverses this.
			if (!(sender is TabControl cb)) return;
			if (cb.SelectedIndex == 1)
			{
				cb.MinimumSize = new Size(50, RelativeDateHeight);
				ChangeContentPanelHeight(44);
			}
			else
			{
				cb.MinimumSize = new Size(50, SpecificDateHeight);
				ChangeContentPanelHeight(-44);
			}
		}

		/// <summary>
		/// Fills a drop-down list with the given relative date parts in their enumeration order,
		/// placed at a fixed location and anchored to stretch horizontally.
		/// </summary>
		private static ComboBox InitComboBox(IEnumerable<RelativeDatePart> values, Point location, int width)
		{
			var result = new ComboBox
			{
				DropDownStyle = ComboBoxStyle.DropDownList,
				Location = location,
				Width = width,
				Anchor = AnchorStyles.Top | AnchorStyles.Right | AnchorStyles.Left
			};
			foreach (RelativeDatePart part in values)
			{
				result.Items.Add(part);
			}
			return result;
		}
	}
}
