using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace FarPoint.Win.Spread.Dialogs
{
    using CellRange = FarPoint.Win.Spread.Model.CellRange;

    /// <summary>
    /// The dialogs the ribbon's Cells and Editing groups open: row height, column width, default column width,
    /// unhide and move or copy sheets, and go to.
    /// </summary>
    public static partial class BuiltInDialogs
    {
        /// <summary>Asks for a height and gives it to the selected rows (the active row when none is selected).</summary>
        public static void RowHeight(RalraNo spread)
        {
            SheetView sheet = spread.ActiveSheet;
            if (sheet == null || sheet.RowCount == 0)
                return;
            using (var form = new SizeDialog("RowHeight", sheet.Rows[sheet.ActiveRowIndex].Height))
                if (form.ShowDialog(spread.TopLevelControl) == DialogResult.OK)
                    foreach (int row in SelectedIndexes(sheet, true))
                        sheet.Rows[row].Height = form.Value;
        }

        /// <summary>Asks for a width and gives it to the selected columns (the active column when none is selected).</summary>
        public static void ColumnWidth(RalraNo spread)
        {
            SheetView sheet = spread.ActiveSheet;
            if (sheet == null || sheet.ColumnCount == 0)
                return;
            using (var form = new SizeDialog("ColumnWidth", sheet.Columns[sheet.ActiveColumnIndex].Width))
                if (form.ShowDialog(spread.TopLevelControl) == DialogResult.OK)
                    foreach (int column in SelectedIndexes(sheet, false))
                        sheet.Columns[column].Width = form.Value;
        }

        /// <summary>Asks for the width of the active sheet's columns that have none of their own.</summary>
        public static void DefaultColumnWidth(RalraNo spread)
        {
            SheetView sheet = spread.ActiveSheet;
            if (sheet == null)
                return;
            using (var form = new SizeDialog("DefaultColumnWidth", sheet.DefaultColumnWidth))
                if (form.ShowDialog(spread.TopLevelControl) == DialogResult.OK)
                {
                    sheet.DefaultColumnWidth = form.Value;
                    spread.Invalidate();
                }
        }

        /// <summary>Lists the hidden sheets; the checked ones are shown again. True when a sheet was unhidden.</summary>
        public static bool UnhideSheets(RalraNo spread)
        {
            List<SheetView> hidden = spread.Sheets.Where(s => !s.Visible).ToList();
            if (hidden.Count == 0)
                return false;
            using (var form = new SheetListDialog("UnhideSheets", hidden, false))
            {
                if (form.ShowDialog(spread.TopLevelControl) != DialogResult.OK || form.Checked.Count == 0)
                    return false;
                foreach (SheetView sheet in form.Checked)
                    sheet.Visible = true;
                spread.Invalidate();
                return true;
            }
        }

        /// <summary>Moves the active sheet before the chosen one (or to the end), or puts a copy of it there.</summary>
        public static void MoveOrCopySheets(RalraNo spread)
        {
            SheetView active = spread.ActiveSheet;
            if (active == null)
                return;
            using (var form = new SheetListDialog("MoveOrCopySheets", spread.Sheets.ToList(), true))
            {
                if (form.ShowDialog(spread.TopLevelControl) != DialogResult.OK)
                    return;
                int index = form.SelectedIndex < 0 ? spread.Sheets.Count : form.SelectedIndex;
                if (form.CreateCopy)
                {
                    SheetView copy = active.Clone();
                    copy.SheetName = CopyName(active.SheetName, spread.Sheets);
                    spread.Sheets.Insert(index, copy);
                    spread.ActiveSheet = copy;
                }
                else
                {
                    int from = spread.Sheets.IndexOf(active);
                    if (index > from)
                        index--;
                    spread.Sheets.RemoveAt(from);
                    spread.Sheets.Insert(index, active);
                    spread.ActiveSheet = active;
                }
                spread.Invalidate();
            }
        }

        /// <summary>The Go To dialog: the caller reads the reference typed into TextInputInputBox after OK.</summary>
        public static Form GoTo(RalraNo spread)
        {
            return new TextInput("GoTo");
        }

        /// <summary>
        /// The name of a copy as the workbook's Worksheet.DuplicateName makes it: "Name (n)" with n one past the copied
        /// name's own number (from 2), raised until no sheet has it.
        /// </summary>
        private static string CopyName(string name, SheetViewCollection sheets)
        {
            int number = 1;
            System.Text.RegularExpressions.Match suffix = System.Text.RegularExpressions.Regex.Match(name, @"^(.*) \((\d+)\)$");
            if (suffix.Success && int.TryParse(suffix.Groups[2].Value, out number))
                name = suffix.Groups[1].Value;
            else
                number = 1;
            string copyName;
            do
                copyName = name + " (" + (++number).ToString(System.Globalization.CultureInfo.InvariantCulture) + ")";
            while (sheets.Find(copyName) != null);
            return copyName;
        }

        /// <summary>The row (or column) indexes of the active sheet's selections; the active one when there is none.</summary>
        private static IEnumerable<int> SelectedIndexes(SheetView sheet, bool rows)
        {
            CellRange[] selections = sheet.GetSelections();
            if (selections.Length == 0)
                return new[] { rows ? sheet.ActiveRowIndex : sheet.ActiveColumnIndex };
            int count = rows ? sheet.RowCount : sheet.ColumnCount;
            var indexes = new SortedSet<int>();
            foreach (CellRange range in selections)
            {
                int first = rows ? range.Row : range.Column, span = rows ? range.RowCount : range.ColumnCount;
                if (first < 0)
                {
                    first = 0;
                    span = count;
                }
                for (int i = first; i < first + span && i < count; i++)
                    indexes.Add(i);
            }
            return indexes;
        }
    }

    /// <summary>One size in pixels.</summary>
    internal sealed class SizeDialog : DialogForm
    {
        private readonly NumericUpDown box;

        public SizeDialog(string name, float value) : base(name)
        {
            box = AddField("Value", SizeBox(value));
        }

        public float Value => (float)box.Value;
    }

    /// <summary>
    /// A list of sheets by name: with checks (the sheets to act on) or as a single choice ("before sheet"; the last
    /// entry, "(move to end)", gives -1) with a "CreateCopy" box.
    /// </summary>
    internal sealed class SheetListDialog : DialogForm
    {
        private readonly List<SheetView> sheets;
        private readonly CheckedListBox checkedList;
        private readonly ListBox list;
        private readonly CheckBox copy;

        public SheetListDialog(string name, List<SheetView> sheets, bool single) : base(name)
        {
            this.sheets = sheets;
            if (single)
            {
                list = AddField("BeforeSheet", new ListBox { Height = 120, Width = 200 });
                list.Items.AddRange(sheets.Select(s => (object)s.SheetName).ToArray());
                list.Items.Add("(move to end)");
                list.SelectedIndex = list.Items.Count - 1;
                copy = AddField("CreateCopy", new CheckBox());
            }
            else
            {
                checkedList = AddField("Sheets", new CheckedListBox { Height = 120, Width = 200, CheckOnClick = true });
                checkedList.Items.AddRange(sheets.Select(s => (object)s.SheetName).ToArray());
            }
        }

        public List<SheetView> Checked => checkedList.CheckedIndices.Cast<int>().Select(i => sheets[i]).ToList();

        public int SelectedIndex => list.SelectedIndex < sheets.Count ? list.SelectedIndex : -1;

        public bool CreateCopy => copy.Checked;
    }

    /// <summary>A dialog with one text box, TextInputInputBox, that its caller reads after OK.</summary>
    public class TextInput : DialogForm
    {
        public TextInput(string name) : base(name)
        {
            TextInputInputBox = AddField("Reference", new TextBox());
        }

        public TextBox TextInputInputBox { get; }
    }
}
