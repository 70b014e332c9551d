using System;
using System.Windows.Forms;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Commands.PivotTables;
using SortOrder = GrapeCity.Spreadsheet.SortOrder;

namespace FarPoint.Win.Spread.Dialogs
{
    /// <summary>The sort, outline settings, paste special and create pivot table dialogs.</summary>
    public static partial class BuiltInDialogs
    {
        /// <summary>Custom sort of the selection: up to three keys (columns by letter) with their orders, and headers.</summary>
        public static void SortingForm(RalraNo spread)
        {
            IRange selection = spread.AsWorkbook().ActiveSheet.Selection;
            using (var form = new SortForm(selection))
                form.ShowDialog(spread.TopLevelControl);
        }

        /// <summary>Where the outline's summary rows and columns stand (below, right of the detail).</summary>
        public static Form OutlineSetting(RalraNo spread)
        {
            return new OutlineSettingForm(spread.AsWorkbook().ActiveSheet.Outline);
        }

        /// <summary>Pastes the clipboard into the selection with what to paste, the operation, skip blanks and transpose.</summary>
        public static void PasteSpecial(RalraNo spread)
        {
            IRange selection = spread.AsWorkbook().ActiveSheet.Selection;
            using (var form = new PasteSpecialForm())
                if (form.ShowDialog(spread.TopLevelControl) == DialogResult.OK)
                    selection.PasteSpecial(form.Paste, form.Operation, form.SkipBlanks, form.Transpose);
        }

        /// <summary>Create PivotTable (shown here, modeless): the source range (the selection) and where the table goes.</summary>
        public static Form CreatePivotTable(RalraNo spread)
        {
            var form = new CreatePivotTableForm(spread);
            form.Show(spread.TopLevelControl);
            return form;
        }
    }

    internal sealed class SortForm : DialogForm
    {
        private readonly IRange range;
        private readonly TextBox[] keys = new TextBox[3];
        private readonly ComboBox[] orders = new ComboBox[3];
        private readonly CheckBox headers, matchCase;

        public SortForm(IRange range) : base("Sort")
        {
            this.range = range;
            for (int i = 0; i < 3; i++)
            {
                keys[i] = AddField("SortBy" + (i + 1), new TextBox());
                orders[i] = AddField("Order" + (i + 1), new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList });
                orders[i].Items.AddRange(new object[] { SortOrder.Ascending, SortOrder.Descending });
                orders[i].SelectedIndex = 0;
            }
            keys[0].Text = range.Worksheet.Cells[range.Row, range.Column].EntireColumn.Address(false, false).Split(':')[0];
            headers = AddField(null, new CheckBox { Text = "MyDataHasHeaders", AutoSize = true });
            matchCase = AddField(null, new CheckBox { Text = "CaseSensitive", AutoSize = true });
        }

        /// <summary>A key is a column letter; it names the column's first cell of the range.</summary>
        private string Key(int i)
        {
            string column = keys[i].Text.Trim();
            return column.Length == 0 ? null : range.Worksheet.Range(column + (range.Row + 1)).Address(false, false);
        }

        protected override bool Apply()
        {
            if (Key(0) == null)
                return false;
            range.Sort(Key(0), (SortOrder)orders[0].SelectedItem, Key(1), SortType.SortLabels, (SortOrder)orders[1].SelectedItem,
                Key(2), (SortOrder)orders[2].SelectedItem, headers.Checked ? YesNoGuess.Yes : YesNoGuess.No, matchCase.Checked);
            return true;
        }
    }

    internal sealed class OutlineSettingForm : DialogForm
    {
        private readonly IOutline outline;
        private readonly CheckBox below, right;

        public OutlineSettingForm(IOutline outline) : base("OutlineSettings")
        {
            this.outline = outline;
            below = AddField(null, new CheckBox { Text = "SummaryRowsBelowDetail", AutoSize = true, Checked = outline.SummaryRow == SummaryRow.Below });
            right = AddField(null, new CheckBox { Text = "SummaryColumnsRightOfDetail", AutoSize = true, Checked = outline.SummaryColumn == SummaryColumn.Right });
        }

        protected override bool Apply()
        {
            outline.SummaryRow = below.Checked ? SummaryRow.Below : SummaryRow.Above;
            outline.SummaryColumn = right.Checked ? SummaryColumn.Right : SummaryColumn.Left;
            return true;
        }
    }

    internal sealed class PasteSpecialForm : DialogForm
    {
        private readonly ComboBox paste = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly ComboBox operation = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly CheckBox skipBlanks, transpose;

        public PasteSpecialForm() : base("PasteSpecial")
        {
            foreach (PasteType type in Enum.GetValues(typeof(PasteType)))
                paste.Items.Add(type);
            foreach (var op in new[] { PasteSpecialOperation.None, PasteSpecialOperation.Add, PasteSpecialOperation.Subtract, PasteSpecialOperation.Multiply, PasteSpecialOperation.Divide })
                operation.Items.Add(op);
            paste.SelectedItem = PasteType.All;
            operation.SelectedIndex = 0;
            AddField("Paste", paste);
            AddField("Operation", operation);
            skipBlanks = AddField(null, new CheckBox { Text = "SkipBlanks", AutoSize = true });
            transpose = AddField(null, new CheckBox { Text = "Transpose", AutoSize = true });
        }

        public PasteType Paste => (PasteType)paste.SelectedItem;
        public PasteSpecialOperation Operation => (PasteSpecialOperation)operation.SelectedItem;
        public bool SkipBlanks => skipBlanks.Checked;
        public bool Transpose => transpose.Checked;
    }

    internal sealed class CreatePivotTableForm : DialogForm
    {
        private readonly RalraNo spread;
        private readonly TextBox source, destination;

        public CreatePivotTableForm(RalraNo spread) : base("CreatePivotTable")
        {
            this.spread = spread;
            source = AddField("TableRange", new TextBox { Text = spread.AsWorkbook().ActiveSheet.Selection.Address(true, true, ReferenceStyle.A1, true) });
            destination = AddField("Location", new TextBox());
        }

        protected override bool Apply()
        {
            var command = new CreatePivotTableCommand(spread.AsWorkbook(), source.Text, destination.Text);
            return spread.UndoManager.Execute(command).Success;
        }
    }
}
