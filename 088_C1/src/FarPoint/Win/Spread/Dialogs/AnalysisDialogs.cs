using System;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.PivotTables;

namespace FarPoint.Win.Spread.Dialogs
{
    // inside the namespace: the global namespace's own Command (150) would hide it
    using GrapeCity.Spreadsheet.Commands;
    using GrapeCity.Spreadsheet.Commands.PivotTables;

    /// <summary>The forecast sheet and pivot field grouping dialogs.</summary>
    public static partial class BuiltInDialogs
    {
        /// <summary>A forecast sheet from a values range and its timeline range, up to the forecast end.</summary>
        public static Form ForecastSheet(RalraNo spread)
        {
            return new ForecastSheetForm(spread);
        }

        /// <summary>Groups the pivot field at the active cell: from, to and by (empty: automatic) and, for dates, the periods.</summary>
        public static Form PivotGroupField(RalraNo spread, IPivotField field)
        {
            return new PivotGroupForm(spread, field);
        }
    }

    internal sealed class ForecastSheetForm : DialogForm
    {
        private readonly RalraNo spread;
        private readonly TextBox values, timeline;
        private readonly DateTimePicker end = new DateTimePicker();
        private readonly NumericUpDown seasonality = new NumericUpDown { Minimum = 0, Maximum = 8760 };
        private readonly NumericUpDown confidence = new NumericUpDown { Minimum = 0, Maximum = 99.99m, DecimalPlaces = 2, Value = 95 };
        private readonly CheckBox interpolation, statistics, lineChart;

        public ForecastSheetForm(RalraNo spread) : base("ForecastSheet")
        {
            this.spread = spread;
            values = AddField("ValuesRange", new TextBox());
            timeline = AddField("TimelineRange", new TextBox());
            AddField("ForecastEnd", end);
            AddField("Seasonality", seasonality);
            AddField("ConfidenceInterval", confidence);
            interpolation = AddField(null, new CheckBox { Text = "FillMissingPoints", AutoSize = true, Checked = true });
            statistics = AddField(null, new CheckBox { Text = "IncludeForecastStatistics", AutoSize = true });
            lineChart = AddField(null, new CheckBox { Text = "LineChart", AutoSize = true, Checked = true });
        }

        protected override bool Apply()
        {
            IWorkbook workbook = spread.AsWorkbook();
            IWorksheet worksheet = workbook.ActiveSheet;
            IRange v = worksheet.Range(values.Text), t = worksheet.Range(timeline.Text);
            // The forecast starts at the timeline's last point.
            object last = worksheet.Cells[t.Row2, t.Column2].Value;
            DateTime start = last is double d ? DateTime.FromOADate(d) : last is DateTime date ? date : DateTime.MinValue;
            if (start == DateTime.MinValue || end.Value <= start)
                return false;
            var command = new CreateForecastSheetCommand(workbook, start, end.Value,
                new WorksheetReference(worksheet, new Reference(v.Row, v.Column, v.Row2, v.Column2)),
                new WorksheetReference(worksheet, new Reference(t.Row, t.Column, t.Row2, t.Column2)),
                (int)seasonality.Value, interpolation.Checked, AggregateFunction.AVERAGE, (double)confidence.Value / 100, statistics.Checked, lineChart.Checked);
            return spread.UndoManager.Execute(command).Success;
        }
    }

    internal sealed class PivotGroupForm : DialogForm
    {
        private readonly RalraNo spread;
        private readonly TextBox start, end, by;
        private readonly CheckedListBox periods = new CheckedListBox { Width = 160, Height = 120, CheckOnClick = true };

        public PivotGroupForm(RalraNo spread, IPivotField field) : base("Grouping")
        {
            this.spread = spread;
            Text = field.Name;
            start = AddField("StartingAt", new TextBox());
            end = AddField("EndingAt", new TextBox());
            by = AddField("By", new TextBox());
            foreach (PivotGroupPeriods period in Enum.GetValues(typeof(PivotGroupPeriods)))
                periods.Items.Add(period);
            AddField("Periods", periods);
        }

        private static double? Number(TextBox box) =>
            double.TryParse(box.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out double value) ? value : (double?)null;

        protected override bool Apply()
        {
            PivotGroupPeriods[] chosen = periods.CheckedItems.Cast<PivotGroupPeriods>().ToArray();
            Command command = PivotTableCommand.Group(spread.AsWorkbook().ActiveSheet.Selection, Number(start), Number(end), Number(by), chosen.Length == 0 ? null : chosen);
            return spread.UndoManager.Execute(command).Success;
        }
    }
}
