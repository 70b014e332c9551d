using System.Globalization;
using System.Windows.Forms;
using GrapeCity.Spreadsheet;
namespace FarPoint.Win.Spread.Dialogs
{
    // inside the namespace: the global namespace's own Command (150) would hide it
    using GrapeCity.Spreadsheet.Commands;

    /// <summary>
    /// The Sparkline tab's dialogs: the date axis range, a custom vertical axis value, and the data and location
    /// ranges of the selected sparkline group (or of the single sparkline).
    /// </summary>
    public static partial class BuiltInDialogs
    {
        /// <summary>The range holding the dates of the date axis of the selected sparklines.</summary>
        public static Form SparklineDateRange(RalraNo spread)
        {
            return new RangeCommandForm("SparklineDateRange", spread, null,
                (worksheet, range, _) => SparklineCommand.ChangeAxisType(worksheet, true, range));
        }

        /// <summary>The custom minimum (or maximum) of the selected sparklines' vertical axis, filled with the shared value.</summary>
        public static Form ChangeSparklineVerticalAxisValue(RalraNo spread, bool isMax, double? value)
        {
            return new RangeCommandForm(isMax ? "SparklineVerticalAxisMaximum" : "SparklineVerticalAxisMinimum", spread, value?.ToString(CultureInfo.CurrentCulture),
                (worksheet, text, _) => !double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out double number) ? null
                    : isMax ? SparklineCommand.ChangeMaxValueOption(worksheet, SparkScale.Custom, number) : SparklineCommand.ChangeMinValueOption(worksheet, SparkScale.Custom, number));
        }

        /// <summary>The data and location ranges of the selected sparkline group.</summary>
        public static Form EditSparklines(RalraNo spread)
        {
            return new RangeCommandForm("EditSparklines", spread, string.Empty,
                (worksheet, data, location) => SparklineCommand.ModifySparklineGroup(worksheet, data, location), true);
        }

        /// <summary>The data and location ranges of the single sparkline at the active cell.</summary>
        public static Form EditSparklineData(RalraNo spread)
        {
            return new RangeCommandForm("EditSparklineData", spread, string.Empty,
                (worksheet, data, location) => SparklineCommand.ModifyDataSparkline(worksheet, data, location), true);
        }
    }

    /// <summary>One text (and a location range when asked) made into a command on the active sheet; OK runs it.</summary>
    internal sealed class RangeCommandForm : DialogForm
    {
        private readonly RalraNo spread;
        private readonly System.Func<IWorksheet, string, string, Command> create;
        private readonly TextBox text, location;

        public RangeCommandForm(string name, RalraNo spread, string value, System.Func<IWorksheet, string, string, Command> create, bool withLocation = false) : base(name)
        {
            this.spread = spread;
            this.create = create;
            text = AddField(withLocation ? "DataRange" : "Value", new TextBox { Text = value ?? string.Empty });
            if (withLocation)
                location = AddField("LocationRange", new TextBox { Text = spread.AsWorkbook().ActiveSheet.Selection.Address() });
        }

        protected override bool Apply()
        {
            Command command = create(spread.AsWorkbook().ActiveSheet, text.Text, location?.Text);
            return command != null && spread.UndoManager.Execute(command).Success;
        }
    }
}
