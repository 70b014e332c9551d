using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.PivotTables;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// The ribbon's custom table styles: the editor that names a new, changed or copied style of the
    /// control's workbook (AsWorkbook(); a pivot table style when a pivot table is active), and the
    /// gallery's preview of a style laid out on a sheet. The styles change through 154's
    /// TableStyleCommand in the control's undo list.
    /// </summary>
    public static class TableUtils
    {
        private sealed class EditorForm : Form
        {
            internal readonly RalraNo Spread;
            internal readonly IPivotTable PivotTable;
            internal readonly TextBox NameBox = new TextBox { Name = "StyleName", Left = 12, Top = 12, Width = 260 };
            internal readonly CheckBox DefaultBox = new CheckBox { Name = "SetAsDefault", Left = 12, Top = 44, Width = 260 };

            internal EditorForm(RalraNo spread, IPivotTable pivotTable)
            {
                Spread = spread;
                PivotTable = pivotTable;
                FormBorderStyle = FormBorderStyle.FixedDialog;
                MinimizeBox = MaximizeBox = ShowInTaskbar = false;
                StartPosition = FormStartPosition.CenterParent;
                ClientSize = new Size(284, 112);
                // the wrapper's strings are not in the sources: the controls carry no text
                var ok = new Button { Name = "OK", DialogResult = DialogResult.OK, Left = 116, Top = 78, Width = 75 };
                var cancel = new Button { Name = "Cancel", DialogResult = DialogResult.Cancel, Left = 197, Top = 78, Width = 75 };
                Controls.AddRange(new Control[] { NameBox, DefaultBox, ok, cancel });
                AcceptButton = ok;
                CancelButton = cancel;
            }

            internal Workbook Workbook => (Workbook)Spread.AsWorkbook();

            internal GrapeCity.Spreadsheet.TableStyleCollection Styles => (GrapeCity.Spreadsheet.TableStyleCollection)Workbook.TableStyles;

            internal bool IsDefault(string name) => name == (PivotTable != null ? Styles.DefaultPivotStyle : Styles.DefaultTableStyle);

            /// <summary>Shows the editor with the name given; the name typed when closed with OK and not taken by another style, else null.</summary>
            internal string Ask(string name, string own)
            {
                NameBox.Text = name;
                DefaultBox.Checked = own != null && IsDefault(own);
                if (ShowDialog(Spread) != DialogResult.OK)
                    return null;
                string typed = NameBox.Text.Trim();
                return typed.Length == 0 || (typed != own && Styles[typed] != null) ? null : typed;
            }

            internal bool Run(TableStyleCommand command, ref bool dirty)
            {
                if (!Spread.UndoManager.Execute(command).Success)
                    return false;
                dirty = true;
                return true;
            }
        }

        /// <summary>The editor of the control's table styles (pivot table styles while <paramref name="pivotTable"/> is not null).</summary>
        public static Form TableStyleEditorForm(RalraNo spread, IPivotTable pivotTable) => new EditorForm(spread, pivotTable);

        /// <summary>
        /// Shows the editor for a new style (the name box empty); OK with a name no style takes adds it, empty,
        /// and makes it the default (of pivot tables while one is active) when checked. The last argument: every caller passes true; no caller shows its meaning, it is not used.
        /// </summary>
        public static GrapeCity.Spreadsheet.TableStyle CreateNewTableStyle(Form editor, ref bool dirty, bool flag)
        {
            var form = (EditorForm)editor;
            string name = form.Ask("", null);
            bool pivot = form.PivotTable != null;
            if (name == null || !form.Run(TableStyleCommand.Add(form.Workbook, new Dictionary<TableStyleElementType, Tuple<StyleFormat, int>>(), name, form.DefaultBox.Checked && !pivot), ref dirty))
                return null;
            GrapeCity.Spreadsheet.TableStyle style = form.Styles[name];
            if (pivot)
            {
                style.ShowAsAvailablePivotTableStyle = true;
                if (form.DefaultBox.Checked)
                    form.Run(TableStyleCommand.SetAsDefault(form.Workbook, name, true), ref dirty);
            }
            return style;
        }

        /// <summary>Shows the editor for the style; OK renames it when the name changed and makes it the default when checked.</summary>
        public static void ModifyTableStyle(Form editor, GrapeCity.Spreadsheet.TableStyle tableStyle, ref bool dirty, bool flag)
        {
            var form = (EditorForm)editor;
            if (tableStyle == null || tableStyle.BuiltIn)
                return;
            string name = form.Ask(tableStyle.Name, tableStyle.Name);
            if (name != null)
                form.Run(TableStyleCommand.Modify(form.Workbook, new Dictionary<TableStyleElementType, Tuple<StyleFormat, int>>(), tableStyle.Name, form.DefaultBox.Checked, name), ref dirty);
        }

        /// <summary>Shows the editor for a copy of the named style (its name made unique); OK adds the copy with the style's elements.</summary>
        public static GrapeCity.Spreadsheet.TableStyle DuplicateTableStyle(Form editor, string name, ref bool dirty, bool flag)
        {
            var form = (EditorForm)editor;
            GrapeCity.Spreadsheet.TableStyle source = form.Styles[name];
            string copy = source == null ? null : form.Ask(form.Styles.GenerateUniqueName(name), null);
            if (copy == null)
                return null;
            GrapeCity.Spreadsheet.TableStyle style = source.Duplicate(copy);
            if (style != null && form.DefaultBox.Checked)
                form.Run(TableStyleCommand.SetAsDefault(form.Workbook, copy, form.PivotTable != null), ref dirty);
            else if (style != null)
                dirty = true;
            return style;
        }

        /// <summary>
        /// Draws the sheet's cells from (row, column) to (lastRow, lastColumn) at the origin, each cell
        /// columnWidth by rowHeight: its fill and its borders, colours resolved in <paramref name="workbook"/>
        /// (the styles' theme). The last argument: no caller shows its meaning (the ribbon passes false); it is not used.
        /// </summary>
        public static void DrawTableStylePreview(Graphics graphics, IWorkbook workbook, SheetView sheetView, int row, int column, int lastRow, int lastColumn, int columnWidth, int rowHeight, bool flag)
        {
            IWorksheet worksheet = sheetView.AsWorksheet();
            ColorManager colors = ((Workbook)workbook).WorkbookSet.ColorManager;
            for (int r = row; r <= lastRow; r++)
                for (int c = column; c <= lastColumn; c++)
                {
                    var cell = new Rectangle((c - column) * columnWidth, (r - row) * rowHeight, columnWidth, rowHeight);
                    IRange range = worksheet.Cells[r, c];
                    GrapeCity.Spreadsheet.Color fill = range.Interior.Color;
                    if (!fill.IsEmpty() && !fill.IsAutoColor())
                        using (var brush = new SolidBrush(System.Drawing.Color.FromArgb(colors.ToArgbColor(workbook, fill).ToArgb())))
                            graphics.FillRectangle(brush, cell);
                    DrawBorder(graphics, colors, workbook, range.Borders[BordersIndex.Top], cell.Left, cell.Top, cell.Right, cell.Top);
                    DrawBorder(graphics, colors, workbook, range.Borders[BordersIndex.Bottom], cell.Left, cell.Bottom, cell.Right, cell.Bottom);
                    DrawBorder(graphics, colors, workbook, range.Borders[BordersIndex.Left], cell.Left, cell.Top, cell.Left, cell.Bottom);
                    DrawBorder(graphics, colors, workbook, range.Borders[BordersIndex.Right], cell.Right, cell.Top, cell.Right, cell.Bottom);
                }
        }

        private static void DrawBorder(Graphics graphics, ColorManager colors, IWorkbook workbook, GrapeCity.Spreadsheet.IBorder border, int x1, int y1, int x2, int y2)
        {
            if (border.LineStyle == BorderLineStyle.None)
                return;
            GrapeCity.Spreadsheet.Color color = border.Color;
            int argb = color.IsEmpty() || color.IsAutoColor() ? System.Drawing.Color.Black.ToArgb() : colors.ToArgbColor(workbook, color).ToArgb();
            using (var pen = new Pen(System.Drawing.Color.FromArgb(argb)))
                graphics.DrawLine(pen, x1, y1, x2, y2);
        }
    }
}
