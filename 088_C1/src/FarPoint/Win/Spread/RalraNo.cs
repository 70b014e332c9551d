using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
    // 154's global CellRange (a document-library internal the grid sees) would hide the grid's own.
    using CellRange = FarPoint.Win.Spread.Model.CellRange;

    /// <summary>
    /// The spreadsheet grid control: holds sheets, shows the active one with its headers, grid
    /// lines, cell values, styles and spans, moves the active cell with the mouse and keys, and
    /// edits a cell in a text box (F2 or typing; Enter keeps, Escape drops).
    /// </summary>
    [System.ComponentModel.Design.Serialization.DesignerSerializer("GrapeCity.Win.Spread.Design.Surface.Core.SpreadCodeDomSerializer, GrapeCity.Win.Spread.Design.Surface.Core", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design")]
    public partial class RalraNo : Control
    {
        private const int RowHeaderWidth = 40;
        private const int ColumnHeaderHeight = 20;
        private int activeSheetIndex;
        private TextBox editor;

        /// <summary>A grid with no sheets: its callers (designers, exports) add their own.</summary>
        public RalraNo()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.Selectable, true);
            Sheets = new SheetViewCollection(this);
        }

        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
        public SheetViewCollection Sheets { get; }

        private SpreadView rootWorkbook;

        /// <summary>The view of the whole grid, which the grid's commands run on.</summary>
        public SpreadView GetRootWorkbook()
        {
            return rootWorkbook ?? (rootWorkbook = new SpreadView(this));
        }

        /// <summary>The grid's undo and redo history (that of its root view).</summary>
        public UndoRedo.UndoManager UndoManager => GetRootWorkbook().UndoManager;

        public event EventHandler ActiveSheetChanged;

        public int ActiveSheetIndex
        {
            get { return activeSheetIndex; }
            set
            {
                if (value < 0 || value >= Sheets.Count)
                    throw new ArgumentOutOfRangeException(nameof(value));
                if (value == activeSheetIndex)
                    return;
                StopCellEditing();
                activeSheetIndex = value;
                Invalidate();
                ActiveSheetChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public SheetView ActiveSheet
        {
            get { return Sheets.Count == 0 ? null : Sheets[Math.Min(activeSheetIndex, Sheets.Count - 1)]; }
            set { ActiveSheetIndex = Sheets.IndexOf(value); }
        }

        public bool EditMode => editor != null;

        /// <summary>The rectangle of a cell (of its whole span) in client coordinates.</summary>
        public Rectangle GetCellRectangle(int row, int column)
        {
            SheetView sheet = ActiveSheet;
            CellRange span = sheet.GetSpanCell(row, column) ?? new CellRange(row, column, 1, 1);
            int x = Left0(sheet), y = Top0(sheet);
            for (int c = 0; c < span.Column; c++) x += sheet.GetColumnWidth(c);
            for (int r = 0; r < span.Row; r++) y += sheet.GetRowHeight(r);
            int w = 0, h = 0;
            for (int c = span.Column; c < span.Column + span.ColumnCount; c++) w += sheet.GetColumnWidth(c);
            for (int r = span.Row; r < span.Row + span.RowCount; r++) h += sheet.GetRowHeight(r);
            return new Rectangle(x, y, w, h);
        }

        /// <summary>The cell under a client point, or (-1, -1) over the headers or past the last cell.</summary>
        public Point HitTest(Point p)
        {
            SheetView sheet = ActiveSheet;
            int row = -1, column = -1;
            if (p.Y < (sheet.ColumnHeaderVisible ? ColumnHeaderHeight : 0) || p.X < HeaderWidth(sheet))
                return new Point(-1, -1);
            for (int c = 0, x = Left0(sheet); c < sheet.ColumnCount && x <= p.X; x += sheet.GetColumnWidth(c), c++)
                if (p.X < x + sheet.GetColumnWidth(c)) column = c;
            for (int r = 0, y = Top0(sheet); r < sheet.RowCount && y <= p.Y; y += sheet.GetRowHeight(r), r++)
                if (p.Y < y + sheet.GetRowHeight(r)) row = r;
            return row < 0 || column < 0 ? new Point(-1, -1) : new Point(column, row);
        }

        public void StartCellEditing()
        {
            SheetView sheet = ActiveSheet;
            if (editor != null || sheet == null || sheet.RowCount == 0 || sheet.ColumnCount == 0 || !sheet.CanEdit || sheet.Protect && sheet.ActiveCell.Locked || !RaiseEditModeStarting())
                return;
            Cell cell = sheet.ActiveCell;
            editor = new TextBox { BorderStyle = BorderStyle.None, ShortcutsEnabled = AutoClipboard, Font = cell.Font, Bounds = Rectangle.Inflate(GetCellRectangle(cell.Row, cell.Column), -1, -1) };
            string formula = cell.Formula;
            editor.Text = formula.Length > 0 ? "=" + formula : cell.Text;
            editor.KeyDown += EditorKeyDown;
            Controls.Add(editor);
            editor.Focus();
            if (EditModeReplace)
                editor.SelectAll();
            else
                editor.SelectionStart = editor.Text.Length;
            EditModeOn?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Ends editing and stores the text ("=..." as a formula); text the cell type rejects keeps the editor open.</summary>
        public bool StopCellEditing()
        {
            if (editor == null)
                return true;
            SheetView sheet = ActiveSheet;
            string text = editor.Text;
            try
            {
                if (AllowUserFormulas && text.StartsWith("=", StringComparison.Ordinal))
                    sheet.SetFormula(sheet.ActiveRowIndex, sheet.ActiveColumnIndex, text);
                else
                    sheet.SetText(sheet.ActiveRowIndex, sheet.ActiveColumnIndex, text);
            }
            catch (FormatException e)
            {
                RaiseError(e);
                return false;
            }
            CancelCellEditing();
            return true;
        }

        public void CancelCellEditing()
        {
            if (editor == null)
                return;
            TextBox box = editor;
            editor = null;
            Controls.Remove(box);
            box.Dispose();
            Focus();
            Invalidate();
            EditModeOff?.Invoke(this, EventArgs.Empty);
        }

        private void EditorKeyDown(object sender, KeyEventArgs e)
        {
            if (MappedAction(InputMapMode.WhenAncestorOfFocused, e.KeyData) != null)
            {
                if (!SpreadActions.None.Equals(MappedAction(InputMapMode.WhenAncestorOfFocused, e.KeyData)))
                {
                    PerformMappedAction(InputMapMode.WhenAncestorOfFocused, e.KeyData);
                    e.Handled = e.SuppressKeyPress = true;
                }
            }
            else if (e.KeyCode == Keys.Enter)
            {
                bool reopen = EditModePermanent;
                if (StopCellEditing())
                {
                    MoveActiveCell(ActiveSheet.ActiveRowIndex + 1, ActiveSheet.ActiveColumnIndex);
                    if (reopen && !EditMode)
                        StartCellEditing();
                }
                e.Handled = e.SuppressKeyPress = true;
            }
            else if (e.KeyCode == Keys.Escape)
            {
                CancelCellEditing();
                e.Handled = e.SuppressKeyPress = true;
            }
        }

        protected override bool IsInputKey(Keys keyData)
        {
            if (SpreadActions.None.Equals(MappedAction(InputMapMode.WhenFocused, keyData)))
                return false;
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Up: case Keys.Down: case Keys.Left: case Keys.Right: case Keys.Tab: case Keys.Enter:
                    return true;
            }
            return base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            SheetView sheet = ActiveSheet;
            if (sheet == null)
                return;
            if (PerformMappedAction(InputMapMode.WhenFocused, e.KeyData))
            {
                e.Handled = !SpreadActions.None.Equals(MappedAction(InputMapMode.WhenFocused, e.KeyData));
                return;
            }
            CellRange span = sheet.GetSpanCell(sheet.ActiveRowIndex, sheet.ActiveColumnIndex) ?? new CellRange(sheet.ActiveRowIndex, sheet.ActiveColumnIndex, 1, 1);
            switch (e.KeyCode)
            {
                case Keys.Up: MoveActiveCell(span.Row - 1, span.Column); break;
                case Keys.Down: case Keys.Enter: MoveActiveCell(span.Row + span.RowCount, span.Column); break;
                case Keys.Left: MoveActiveCell(span.Row, span.Column - 1); break;
                case Keys.Right: case Keys.Tab: MoveActiveCell(span.Row, span.Column + span.ColumnCount); break;
                case Keys.F2: StartCellEditing(); break;
                case Keys.Delete: sheet.SetValue(span.Row, span.Column, null); break;
                default: return;
            }
            e.Handled = true;
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            if (editor == null && !char.IsControl(e.KeyChar))
            {
                StartCellEditing();
                editor.Text = e.KeyChar.ToString();
                editor.SelectionStart = 1;
                e.Handled = true;
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            bool hadFocus = ContainsFocus;
            Focus();
            Point cell = HitTest(e.Location);
            if (cell.X >= 0 && (hadFocus || MoveActiveOnFocus))
                MoveActiveCell(cell.Y, cell.X);
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            if (RaiseCellEvent(CellDoubleClick, e))
                return;
            if (HitTest(e.Location).X >= 0)
                StartCellEditing();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            SheetView sheet = ActiveSheet;
            g.Clear(SystemColors.AppWorkspace);
            if (sheet == null)
                return;
            int left = Left0(sheet), top = Top0(sheet);
            using (var gridPen = new Pen(sheet.GridLineColor))
            using (var headerBrush = new SolidBrush(SystemColors.Control))
            {
                // cells, row by row, skipping the covered parts of spans
                for (int r = 0, y = top; r < sheet.RowCount && y < ClientSize.Height; y += sheet.GetRowHeight(r), r++)
                {
                    for (int c = 0, x = left; c < sheet.ColumnCount && x < ClientSize.Width; x += sheet.GetColumnWidth(c), c++)
                    {
                        CellRange span = sheet.GetSpanCell(r, c);
                        if (span != null && (span.Row != r || span.Column != c))
                            continue;
                        Rectangle rect = span == null ? new Rectangle(x, y, sheet.GetColumnWidth(c), sheet.GetRowHeight(r)) : GetCellRectangle(r, c);
                        Cell cell = sheet.Cells[r, c];
                        using (var back = new SolidBrush(cell.BackColor))
                            g.FillRectangle(back, rect);
                        Visualization.FunctionVisualizer.Paint(g, rect, sheet, r, c, cell.Value);
                        sheet.HorizontalGridLine.Paint(g, sheet.GridLineColor, rect.X, rect.Bottom - 1, rect.Right - 1, rect.Bottom - 1, 0, -1);
                        sheet.VerticalGridLine.Paint(g, sheet.GridLineColor, rect.Right - 1, rect.Y, rect.Right - 1, rect.Bottom - 1, -1, 0);
                        (sheet.GetBorder(r, c) as ComplexBorder)?.Paint(g, rect);
                        // a formula's error is painted as its name (#DIV/0!, ...), as Text gives it
                        object value = cell.Value;
                        cell.CellType.PaintCell(g, rect, cell, value is GrapeCity.CalcEngine.CalcError ? cell.Text : value);
                    }
                }
                foreach (CellRange selection in sheet.GetSelections())
                {
                    if (!ShadesSelection(sheet, selection))
                        continue;
                    Rectangle a = GetCellRectangle(selection.Row, selection.Column), b = GetCellRectangle(selection.Row + selection.RowCount - 1, selection.Column + selection.ColumnCount - 1);
                    Rectangle block = Rectangle.Union(a, b);
                    if (sheet.SelectionStyle == SelectionStyles.SelectionColors || sheet.SelectionStyle == SelectionStyles.Both)
                        using (var tint = new SolidBrush(Color.FromArgb(40, SystemColors.Highlight)))
                            g.FillRectangle(tint, block);
                    if (SelectionRenderer != null && (sheet.SelectionStyle == SelectionStyles.SelectionRenderer || sheet.SelectionStyle == SelectionStyles.Both))
                        SelectionRenderer.PaintSelection(g, block.X, block.Y, block.Width, block.Height);
                }
                if (sheet.RowCount > 0 && sheet.ColumnCount > 0 && FocusCellMode != FocusCellMode.None)
                {
                    Rectangle active = GetCellRectangle(sheet.ActiveRowIndex, sheet.ActiveColumnIndex);
                    IFocusIndicatorRenderer focusRenderer = FocusRenderer ?? ActiveSkin.FocusRenderer;
                    if (focusRenderer != null)
                        focusRenderer.Paint(g, active.X, active.Y, active.Width, active.Height, true, true, true, true);
                    else
                        using (var pen = new Pen(FocusCellColor, 2))
                            g.DrawRectangle(pen, active.X + 1, active.Y + 1, active.Width - 2, active.Height - 2);
                }
                PaintTraceArrows(g, sheet);
                PaintSplitBars(g, sheet);
                // headers
                if (sheet.ColumnHeaderVisible)
                    for (int c = 0, x = left; c < sheet.ColumnCount && x < ClientSize.Width; x += sheet.GetColumnWidth(c), c++)
                        Header(g, headerBrush, gridPen, new Rectangle(x, 0, sheet.GetColumnWidth(c), ColumnHeaderHeight), sheet.GetColumnLabel(c));
                if (sheet.RowHeaderVisible)
                    for (int r = 0, y = top; r < sheet.RowCount && y < ClientSize.Height; y += sheet.GetRowHeight(r), r++)
                        Header(g, headerBrush, gridPen, new Rectangle(0, y, RowHeaderWidth, sheet.GetRowHeight(r)), sheet.GetRowLabel(r));
                if (sheet.RowHeaderVisible && sheet.ColumnHeaderVisible)
                    Header(g, headerBrush, gridPen, new Rectangle(0, 0, RowHeaderWidth, ColumnHeaderHeight), string.Empty);
            }
            base.OnPaint(e);
        }

        private void Header(Graphics g, Brush brush, Pen pen, Rectangle r, string text)
        {
            g.FillRectangle(brush, r);
            g.DrawRectangle(pen, r.X, r.Y, r.Width - 1, r.Height - 1);
            TextRenderer.DrawText(g, text, Font, r, SystemColors.ControlText, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine);
        }

        private static int HeaderWidth(SheetView sheet) => sheet.RowHeaderVisible ? RowHeaderWidth : 0;
        private int Left0(SheetView sheet) => HeaderWidth(sheet) - ViewportColumnOffset(sheet);
        private int Top0(SheetView sheet) => (sheet.ColumnHeaderVisible ? ColumnHeaderHeight : 0) - ViewportOffset(sheet);

        /// <summary>
        /// Adds a new sheet at index (-1: at the end) named name (null: the first free "Sheet" and number), with
        /// rowCount rows and columnCount columns (-1: the sheet's own); activate makes it the active sheet, raising
        /// ActiveSheetChanged only when raiseEvents is set.
        /// </summary>
        public SheetView AddNewSheetView(int index, string name, int rowCount, int columnCount, bool activate, bool raiseEvents)
        {
            if (name == null)
            {
                int number = Sheets.Count + 1;
                while (Sheets.Find("Sheet" + number) != null)
                    number++;
                name = "Sheet" + number;
            }
            var sheet = new SheetView(name);
            if (rowCount >= 0)
                sheet.RowCount = rowCount;
            if (columnCount >= 0)
                sheet.ColumnCount = columnCount;
            Sheets.Insert(index < 0 ? Sheets.Count : index, sheet);
            if (activate)
            {
                if (raiseEvents)
                    ActiveSheet = sheet;
                else
                    activeSheetIndex = Sheets.IndexOf(sheet);
            }
            return sheet;
        }

        /// <summary>Ends the cell edit in progress, so that a designer changing the sheets works on their values.</summary>
        public void UpdateDesignTime()
        {
            StopCellEditing();
        }

        /// <summary>Whether the grid's workbook has its structure (its sheets) protected.</summary>
        public bool IsProtectedStructure => workbook != null && ((GrapeCity.Spreadsheet.IWorkbook)workbook).ProtectStructure;

        internal void OnSheetsChanged()
        {
            if (activeSheetIndex >= Sheets.Count)
                activeSheetIndex = Math.Max(0, Sheets.Count - 1);
            Invalidate();
        }
    }

    /// <summary>The sheets of a grid control; a sheet belongs to one control at a time.</summary>
    public class SheetViewCollection : Collection<SheetView>
    {
        private readonly RalraNo owner;

        internal SheetViewCollection(RalraNo owner)
        {
            this.owner = owner;
        }

        /// <summary>The view of the grid that holds these sheets.</summary>
        public SpreadView SpreadView => owner.GetRootWorkbook();

        /// <summary>While set, clearing empties the list only: the grid keeps its active sheet and painting until sheets come back.</summary>
        public bool ClearInnerListOnly { get; set; }

        public void AddRange(SheetView[] sheets)
        {
            if (owner.Initializing)
                Clear();
            foreach (SheetView sheet in sheets)
                Add(sheet);
        }

        /// <summary>The number of sheets; setting it removes the last sheets or adds new ones ("Sheet" and their number) at the end.</summary>
        public new int Count
        {
            get => base.Count;
            set
            {
                while (base.Count > value)
                    RemoveAt(base.Count - 1);
                while (base.Count < value)
                    Add(new SheetView("Sheet" + (base.Count + 1)));
            }
        }

        /// <summary>A sheet by its name (ignoring case), or null (as Find).</summary>
        public SheetView this[string sheetName] => Find(sheetName);

        /// <summary>A sheet by its name (ignoring case), or null.</summary>
        public SheetView Find(string sheetName)
        {
            foreach (SheetView sheet in this)
                if (string.Equals(sheet.SheetName, sheetName, StringComparison.OrdinalIgnoreCase))
                    return sheet;
            return null;
        }

        protected override void InsertItem(int index, SheetView item)
        {
            if (item == null)
                throw new ArgumentNullException(nameof(item));
            if (item.Parent != null)
                throw new InvalidOperationException($"Sheet '{item.SheetName}' already belongs to a control.");
            if (Find(item.SheetName) != null)
                throw new ArgumentException($"A sheet named '{item.SheetName}' already exists.", nameof(item));
            item.Parent = owner;
            base.InsertItem(index, item);
            owner.OnSheetsChanged();
        }

        protected override void RemoveItem(int index)
        {
            this[index].Parent = null;
            base.RemoveItem(index);
            owner.OnSheetsChanged();
        }

        protected override void SetItem(int index, SheetView item)
        {
            RemoveItem(index);
            InsertItem(index, item);
        }

        protected override void ClearItems()
        {
            foreach (SheetView sheet in this)
                sheet.Parent = null;
            base.ClearItems();
            if (!ClearInnerListOnly)
                owner.OnSheetsChanged();
        }
    }
}
