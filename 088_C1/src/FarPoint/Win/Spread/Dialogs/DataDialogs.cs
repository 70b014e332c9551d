using System;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Commands;

namespace FarPoint.Win.Spread.Dialogs
{
    /// <summary>
    /// The Data and Table Design tabs' dialogs: goal seek, data table, text to columns, remove duplicates, create
    /// table and resize table. Cell and range boxes take A1 references on the active sheet.
    /// </summary>
    public static partial class BuiltInDialogs
    {
        /// <summary>Goal seek: the set cell reaches the value by changing the changing cell.</summary>
        public static Form GoalSeek(RalraNo spread)
        {
            return new GoalSeekForm(spread);
        }

        /// <summary>What-if data table over the selection, with its row and column input cells.</summary>
        public static Form DataTable(RalraNo spread)
        {
            return new DataTableForm(ActiveWorksheet(spread));
        }

        /// <summary>Splits the text of the selected column by the delimiters chosen; null when the selection spans columns.</summary>
        public static Form TextToColumns(RalraNo spread)
        {
            IRange selection = ActiveWorksheet(spread).Selection;
            return selection.ColumnCount != 1 ? null : new TextToColumnsForm(selection);
        }

        /// <summary>
        /// Removes the rows repeating the chosen columns from the table at the active cell (or the selection); null when
        /// that range is a single cell.
        /// </summary>
        public static Form RemoveDuplicates(RalraNo spread)
        {
            IWorksheet worksheet = ActiveWorksheet(spread);
            IRange range = worksheet.Selection.Table?.Range ?? worksheet.Selection;
            return range.RowCount * (long)range.ColumnCount <= 1 ? null : new RemoveDuplicatesForm(range, worksheet.Selection.Table != null);
        }

        /// <summary>
        /// Create Table (shown here, modeless): the range (the selection) and whether it has headers; the table gets the
        /// given table style.
        /// </summary>
        public static Form CreateTable(RalraNo spread, string tableStyleName, bool hasHeaders)
        {
            var form = new CreateTableForm(spread, tableStyleName, hasHeaders);
            form.Show(spread.TopLevelControl);
            return form;
        }

        /// <summary>Resize Table: the new range of the table at the active cell.</summary>
        public static Form TableResize(RalraNo spread)
        {
            return new TableResizeForm(ActiveWorksheet(spread).Selection.Table);
        }

        private static IWorksheet ActiveWorksheet(RalraNo spread) => spread.AsWorkbook().ActiveSheet;
    }

    internal sealed class GoalSeekForm : DialogForm
    {
        private readonly RalraNo spread;
        private readonly TextBox setCell, changingCell;
        private readonly TextBox toValue;

        public GoalSeekForm(RalraNo spread) : base("GoalSeek")
        {
            this.spread = spread;
            IWorksheet worksheet = spread.AsWorkbook().ActiveSheet;
            setCell = AddField("SetCell", new TextBox { Text = worksheet.Selection.Address(false, false) });
            toValue = AddField("ToValue", new TextBox());
            changingCell = AddField("ByChangingCell", new TextBox());
        }

        protected override bool Apply()
        {
            IWorksheet worksheet = spread.AsWorkbook().ActiveSheet;
            if (!double.TryParse(toValue.Text, out double goal))
                return false;
            IRange set = worksheet.Range(setCell.Text), changing = worksheet.Range(changingCell.Text);
            var command = new GoalSeekCommand(worksheet, set.Row, set.Column, goal, worksheet, changing.Row, changing.Column);
            return spread.UndoManager.Execute(command).Success;
        }
    }

    internal sealed class DataTableForm : DialogForm
    {
        private readonly IWorksheet worksheet;
        private readonly TextBox rowInput, columnInput;

        public DataTableForm(IWorksheet worksheet) : base("DataTable")
        {
            this.worksheet = worksheet;
            rowInput = AddField("RowInputCell", new TextBox());
            columnInput = AddField("ColumnInputCell", new TextBox());
        }

        protected override bool Apply() =>
            worksheet.Selection.DataTable(rowInput.Text.Length == 0 ? null : rowInput.Text, columnInput.Text.Length == 0 ? null : columnInput.Text);
    }

    internal sealed class TextToColumnsForm : DialogForm
    {
        private readonly IRange range;
        private readonly CheckBox tab, semicolon, comma, space, other, consecutive;
        private readonly TextBox otherChar;

        public TextToColumnsForm(IRange range) : base("TextToColumns")
        {
            this.range = range;
            tab = AddField(null, new CheckBox { Text = "Tab", AutoSize = true, Checked = true });
            semicolon = AddField(null, new CheckBox { Text = "Semicolon", AutoSize = true });
            comma = AddField(null, new CheckBox { Text = "Comma", AutoSize = true });
            space = AddField(null, new CheckBox { Text = "Space", AutoSize = true });
            other = AddField(null, new CheckBox { Text = "Other", AutoSize = true });
            otherChar = AddField("OtherChar", new TextBox { MaxLength = 1 });
            consecutive = AddField(null, new CheckBox { Text = "TreatConsecutiveDelimitersAsOne", AutoSize = true });
        }

        protected override bool Apply()
        {
            char c = otherChar.Text.Length == 1 ? otherChar.Text[0] : '\0';
            range.TextToColumns(range.Row, range.Column, TextParsingType.Delimited, TextQualifier.None, consecutive.Checked,
                tab.Checked, semicolon.Checked, comma.Checked, space.Checked, other.Checked && c != '\0', c);
            return true;
        }
    }

    internal sealed class RemoveDuplicatesForm : DialogForm
    {
        private readonly IRange range;
        private readonly CheckBox headers;
        private readonly CheckedListBox columns;

        public RemoveDuplicatesForm(IRange range, bool hasHeaders) : base("RemoveDuplicates")
        {
            this.range = range;
            headers = AddField(null, new CheckBox { Text = "MyDataHasHeaders", AutoSize = true, Checked = hasHeaders });
            columns = AddField("Columns", new CheckedListBox { Width = 200, Height = 120, CheckOnClick = true });
            headers.CheckedChanged += (s, e) => ListColumns();
            ListColumns();
        }

        /// <summary>The columns by their header text, or by their letters when the data has no headers; all checked.</summary>
        private void ListColumns()
        {
            columns.Items.Clear();
            for (int c = 0; c < range.ColumnCount; c++)
            {
                IRange cell = range.Worksheet.Cells[range.Row, range.Column + c];
                columns.Items.Add(headers.Checked ? cell.Text : cell.EntireColumn.Address(false, false).Split(':')[0], true);
            }
        }

        protected override bool Apply()
        {
            int[] chosen = columns.CheckedIndices.Cast<int>().ToArray();
            if (chosen.Length == 0)
                return false;
            range.RemoveDuplicates(chosen, headers.Checked ? YesNoGuess.Yes : YesNoGuess.No);
            return true;
        }
    }

    internal sealed class CreateTableForm : DialogForm
    {
        private readonly RalraNo spread;
        private readonly string tableStyleName;
        private readonly TextBox range;
        private readonly CheckBox headers;

        public CreateTableForm(RalraNo spread, string tableStyleName, bool hasHeaders) : base("CreateTable")
        {
            this.spread = spread;
            this.tableStyleName = tableStyleName;
            range = AddField("Range", new TextBox { Text = spread.AsWorkbook().ActiveSheet.Selection.Address() });
            headers = AddField(null, new CheckBox { Text = "MyTableHasHeaders", AutoSize = true, Checked = hasHeaders });
        }

        protected override bool Apply()
        {
            var worksheet = (Worksheet)spread.AsWorkbook().ActiveSheet;
            IRange target = worksheet.Range(range.Text);
            var command = TableActionsCommand.Create(worksheet, new Reference(target.Row, target.Column, target.Row2, target.Column2),
                headers.Checked ? YesNoGuess.Yes : YesNoGuess.No, tableStyleName);
            return spread.UndoManager.Execute(command).Success;
        }
    }

    internal sealed class TableResizeForm : DialogForm
    {
        private readonly ITable table;
        private readonly TextBox range;

        public TableResizeForm(ITable table) : base("ResizeTable")
        {
            this.table = table;
            range = AddField("Range", new TextBox { Text = table?.Range.Address() ?? string.Empty });
        }

        protected override bool Apply() => table != null && table.Resize(range.Text);
    }
}
