/*
 * Edits a date or date-time parameter with a DateTimePicker formatted by the current culture,
 * showing the time part unless the model is date-only. When the model supports relative dates, the
 * picker goes on a first tab. A second tab holds three combo boxes for the start, shift and range
 * parts, each two-way bound to its own model property, while the tab control is bound to
 * IsRelativeDate. Switching tabs moves the tab control and the content panel between two fixed
 * heights. Without relative dates only the picker is added, and its Value binding is returned
 * directly.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Win.Controls;
using GrapeCity.QuaveRen.Viewer.Win.Theming;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.ViewModel;

namespace GrapeCity.QuaveRen.Viewer.Win.Views.ParameterViews
{
    // The engine's own GrapeCity.QuaveRen.Resources would be found first.
    using Resources = GrapeCity.QuaveRen.Viewer.Win.Properties.Resources;
    internal class DateTimeParameterControl : ParameterControlBase, IColorableControl
    {
        private DateTimePicker _dtpValue;
        /// <summary>
        /// These are the tab control heights for the specific-date tab and the relative-date tab.
        /// Their difference, 91 - 47 = 44, is how much the content panel grows or shrinks on a tab
        /// switch.
        /// </summary>
        private const int SpecificDateHeight = 47;
        private const int RelativeDateHeight = 91;

        public DateTimeParameterControl(ParameterViewModel model) : base(model)
        {
        }

        protected override System.IDisposable BindContentControls(ParameterViewModel model, Panel contentHolder)
        {
            var dateTimeFormatInfo = CultureInfo.CurrentCulture.DateTimeFormat;
            Padding padding = new Padding(0);
            // Same choice as in the other parameter controls: a themable picker inside Visual
            // Studio, and a plain one otherwise.
            _dtpValue = !(model.IsRunningInsideVisualStudio?.Invoke() ?? false)
                ? new DateTimePicker
                {
                    Dock = DockStyle.Fill,
                    Margin = new Padding(0),
                    Format = DateTimePickerFormat.Custom
                }
                : new ColorableDatePicker(() => model.IsRunningInsideFlatEUD?.Invoke() ?? false)
                {
                    Dock = DockStyle.Fill,
                    Margin = new Padding(0),
                    Format = DateTimePickerFormat.Custom
                };

            if (!model.DateOnly)
            {
                // Example for en-US: the short date pattern M/d/yyyy plus the long time pattern
                // h:mm:ss tt gives "M/d/yyyy h:mm:ss tt".
                _dtpValue.CustomFormat = dateTimeFormatInfo.ShortDatePattern + " " + dateTimeFormatInfo.LongTimePattern;
            }
            else
            {
                _dtpValue.CustomFormat = dateTimeFormatInfo.ShortDatePattern;
            }

            if (model.SupportRelativeDate)
            {
                var bg = new TabPage { Text = Resources.SpecificDate, Margin = padding };
                bg.Controls.Add(_dtpValue);
                var tabPageDateRange = new TabPage { Text = Resources.RelativeDate, Margin = padding };
                // The combo boxes are stacked at y = 0, 22 and 44, spanning the tab page's width
                // and stretching with it through their anchors.
                var cbDateStart = InitComboBox(RelativeDatePart.DateStartValues, new System.Drawing.Point(0, 0), tabPageDateRange.Width);
                var cbDateShift = InitComboBox(RelativeDatePart.DateShiftValues, new System.Drawing.Point(0, 22), tabPageDateRange.Width);
                var cbDateRange = InitComboBox(RelativeDatePart.DateRangeValues, new System.Drawing.Point(0, 44), tabPageDateRange.Width);
                tabPageDateRange.Controls.AddRange(new Control[] { cbDateRange, cbDateShift, cbDateStart });
                // The starting minimum height follows the model's current mode, so the first
                // layout fits the tab for relative or specific dates.
                var minimumSize = model.IsRelativeDate ? new System.Drawing.Size(50, RelativeDateHeight) : new System.Drawing.Size(50, SpecificDateHeight);

                TabControl tabControl = new TabControl { Dock = DockStyle.Fill, Margin = padding, MinimumSize = minimumSize };
                tabControl.Controls.Add(bg);
                tabControl.Controls.Add(tabPageDateRange);
                // This handler only changes sizes; the IsRelativeDate value itself goes through
                // the tab adapter binding below.
                tabControl.SelectedIndexChanged += TabControlOnSelectedIndexChanged;

                contentHolder.Controls.Add(tabControl);

                var collection = new DisposablesCollection();
                collection.Add(model.TwoWayBind(m => m.IsRelativeDate, tabControl,
                    (m, v) => m.IsRelativeDate = v,
                    new DateTimeTabControlAdapter(tabControl)));

                collection.Add(model.TwoWayBind(m => m.Value, _dtpValue,
                    (m, v) => m.Value = v,
                    new DateTimePickerAdapter(_dtpValue, DateTime.Now)));

                collection.Add(model.TwoWayBind(m => m.StartDatePart, cbDateStart,
                    (m, v) => m.StartDatePart = v,
                    new ComboBoxValueAdapter<RelativeDatePart>(cbDateStart)));

                collection.Add(model.TwoWayBind(m => m.ShiftDatePart, cbDateShift,
                    (m, v) => m.ShiftDatePart = v,
                    new ComboBoxValueAdapter<RelativeDatePart>(cbDateShift)));

                collection.Add(model.TwoWayBind(m => m.RangeDatePart, cbDateRange,
                    (m, v) => m.RangeDatePart = v,
                    new ComboBoxValueAdapter<RelativeDatePart>(cbDateRange)));

                // Registering the unsubscription in the collection means disposing it also removes
                // the tab event handler.
                collection.Add(() => { tabControl.SelectedIndexChanged -= TabControlOnSelectedIndexChanged; });

                return collection;
            }

            contentHolder.Controls.Add(_dtpValue);
            // With a single binding, that binding itself is the disposable returned.
            return model.TwoWayBind(m => m.Value, _dtpValue,
                (m, v) => m.Value = v,
                new DateTimePickerAdapter(_dtpValue, DateTime.Now));
        }

        public IEnumerable<ColorableElement> GetElements()
        {
            return _dtpValue.GetComponentElements();
        }

        public IEnumerable<IColorableControl> GetChildControls()
        {
            return Enumerable.Empty<IColorableControl>();
        }
        public Action<IColorableControl> ReApplyColors { get; set; }

        void TabControlOnSelectedIndexChanged(object sender, EventArgs args)
        {
            var tabControl = sender as TabControl;
            // Only a TabControl sender can be resized, so any other sender is ignored.
            if (tabControl == null)
                return;
            // Index 1 is the relative-date tab, added second. Selecting it grows the content panel
            // by 44 pixels, and any other index shrinks it by the same amount, so the panel height
            // follows the tab control's minimum height.
            if (tabControl.SelectedIndex == 1)
            {
                tabControl.MinimumSize = new System.Drawing.Size(50, RelativeDateHeight);
                ChangeContentPanelHeight(44);
            }
            else
            {
                tabControl.MinimumSize = new System.Drawing.Size(50, SpecificDateHeight);
                ChangeContentPanelHeight(-44);
            }
        }
        /// <summary>
        /// Builds a drop-down list limited to its own items, filled with the given parts in their
        /// given order.
        /// </summary>
        private static ComboBox InitComboBox(IEnumerable<RelativeDatePart> values, System.Drawing.Point location, int width)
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
