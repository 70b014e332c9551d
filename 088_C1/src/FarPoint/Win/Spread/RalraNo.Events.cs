using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.Xml.Linq;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
    // 154's global CellRange (a document-library internal the grid sees) would hide the grid's own.
    using CellRange = FarPoint.Win.Spread.Model.CellRange;

    /// <summary>
    /// Behaviours of older versions that a grid may keep (the wrapper reads Style as bit 1; the
    /// others take the next free bits).
    /// </summary>
    [Flags]
    public enum LegacyBehaviors
    {
        None = 0,
        Style = 1,
        Ribbon = 2,
        UseActiveCell = 4,
        GCEditCellType = 8,
        EnableCellRangeBehavior = 16,
        ChartTab = 32,
        ChartTabContextPopup = 64,
        NotRecalcCell = 128,
        SpreadLegacyDesign = 256
    }

    public enum TabStripPolicy { AsNeeded, Always, Never }

    /// <summary>Where the sheet tab strip sits (the tab strip settings dialog's placement choice).</summary>
    public enum TabStripPlacement { WithScrollBar, Bottom, Top }

    public enum ScrollBarPolicy { AsNeeded, Always, Never }

    public enum ScrollBarTrackPolicy { Off, Vertical, Horizontal, Both }

    public enum SelectionStyles { None, SelectionColors, SelectionRenderer, Both }

    /// <summary>The parts of the grid that can have their own mouse cursor.</summary>
    public enum CursorType { Normal, ColumnHeader, RowHeader, Corner }

    public enum VerticalPosition { Top, Center, Bottom, Nearest }

    public enum HorizontalPosition { Left, Center, Right, Nearest }

    public enum HitTestType { None, Viewport, ColumnHeader, RowHeader, Corner, WindowlessObject }

    /// <summary>Text files: UseDataType reads numbers and dates as such; UnFormatted writes raw values; LoadRowHeaders writes and reads each row's header label as the first value of its line.</summary>
    [Flags]
    public enum TextFileFlags { None = 0, UseDataType = 1, UnFormatted = 2, LoadRowHeaders = 4 }

    public delegate void CellClickEventHandler(object sender, CellClickEventArgs e);

    /// <summary>A click on a cell or a column header cell; Cancel stops what the grid would do next.</summary>
    public class CellClickEventArgs : EventArgs
    {
        public CellClickEventArgs(SheetView sheet, int row, int column, int x, int y, MouseButtons button, bool columnHeader, bool rowHeader)
        {
            Sheet = sheet;
            Row = row;
            Column = column;
            X = x;
            Y = y;
            Button = button;
            ColumnHeader = columnHeader;
            RowHeader = rowHeader;
            View = sheet?.Parent?.GetRootWorkbook();
        }

        /// <summary>A click as a view reports it (the form the dialogs use to rescale a click).</summary>
        public CellClickEventArgs(SpreadView view, int row, int column, int x, int y, MouseButtons button, bool columnHeader, bool rowHeader, bool columnFooter)
            : this(view?.Sheet, row, column, x, y, button, columnHeader, rowHeader)
        {
            View = view;
            ColumnFooter = columnFooter;
        }

        public SpreadView View { get; }

        /// <summary>Whether the click is on a column footer cell (the grid shows no footer, so only a caller sets it).</summary>
        public bool ColumnFooter { get; }

        public SheetView Sheet { get; }
        public int Row { get; }
        public int Column { get; }
        public int X { get; }
        public int Y { get; }
        public MouseButtons Button { get; }
        public bool ColumnHeader { get; }
        public bool RowHeader { get; }
        public bool Cancel { get; set; }
    }

    public class HeaderHitTestInformation
    {
        internal HeaderHitTestInformation(int row, int column) { Row = row; Column = column; }
        public int Row { get; }
        public int Column { get; }
    }

    public class ViewportHitTestInformation
    {
        internal ViewportHitTestInformation(int row, int column) { Row = row; Column = column; }
        public int Row { get; }
        public int Column { get; }
    }

    /// <summary>What lies under a point of the grid: a header cell, a cell of the viewport, or nothing.</summary>
    public class HitTestInformation
    {
        internal HitTestInformation(HitTestType type, HeaderHitTestInformation header, ViewportHitTestInformation viewport)
        {
            Type = type;
            HeaderInfo = header;
            ViewportInfo = viewport;
        }

        public HitTestType Type { get; }
        public HeaderHitTestInformation HeaderInfo { get; }
        public ViewportHitTestInformation ViewportInfo { get; }
    }

    /// <summary>Draws the frame around the active cell, on the sides asked for (a cell cut off by the view shows fewer).</summary>
    public interface IFocusIndicatorRenderer
    {
        void Paint(Graphics g, int x, int y, int width, int height, bool left, bool top, bool right, bool bottom);
    }

    /// <summary>A solid frame of one colour and width; a transparent colour shows no frame.</summary>
    public class SolidFocusIndicatorRenderer : IFocusIndicatorRenderer
    {
        public SolidFocusIndicatorRenderer() : this(Color.Black, 1)
        {
        }

        public SolidFocusIndicatorRenderer(Color color, int thickness)
        {
            Color = color;
            Thickness = thickness;
        }

        public Color Color { get; set; }
        public int Thickness { get; set; }

        public void Paint(Graphics g, int x, int y, int width, int height, bool left, bool top, bool right, bool bottom)
        {
            if (Color.A == 0 || Thickness <= 0)
                return;
            using (var brush = new SolidBrush(Color))
            using (Region band = FocusFrame.Band(new Rectangle(x, y, width, height), Thickness, left, top, right, bottom))
                g.FillRegion(brush, band);
        }
    }

    /// <summary>
    /// Cell click events, hit testing, cursors, scrolling by rows, the active-cell frame, a layout
    /// read at creation, and Excel output.
    /// </summary>
    public partial class RalraNo : ISupportInitialize
    {
        private readonly Dictionary<CursorType, Cursor> cursors = new Dictionary<CursorType, Cursor>();
        private int viewportTopRow;

        /// <summary>
        /// A grid laid out by a designer: the layout (XML text, see ApplyLayout) replaces the
        /// default sheet; no layout leaves it.
        /// </summary>
        public RalraNo(LegacyBehaviors legacyBehaviors, object layout) : this(legacyBehaviors)
        {
            if (layout is string xml && xml.Length > 0)
                ApplyLayout(XElement.Parse(xml));
        }

        public event CellClickEventHandler CellClick;
        public event CellClickEventHandler CellDoubleClick;

        public TabStripPolicy TabStripPolicy { get; set; }

        public TabStripPlacement TabStripPlacement { get; set; }

        private TabStrip tabStrip;

        public TabStrip TabStrip => tabStrip ?? (tabStrip = new TabStrip(this));

        /// <summary>The caption of the message boxes the grid's dialogs and commands show.</summary>
        public string MessageBoxCaption { get; set; }

        public ScrollBarPolicy HorizontalScrollBarPolicy { get; set; }
        public ScrollBarPolicy VerticalScrollBarPolicy { get; set; }
        public ScrollBarTrackPolicy ScrollBarTrackPolicy { get; set; }
        public HorizontalScrollMode HorizontalScrollBarMode { get; set; }
        public VerticalScrollMode VerticalScrollBarMode { get; set; }
        public int HorizontalScrollBarSmallChange { get; set; } = 1;

        /// <summary>Rows that one wheel notch scrolls.</summary>
        public int VerticalScrollBarSmallChange { get; set; } = 3;

        /// <summary>Draws the active cell's frame; null draws the default frame.</summary>
        public IFocusIndicatorRenderer FocusRenderer { get; set; }

        public SheetView GetSheet(int index) => Sheets[index];

        /// <summary>Between BeginInit and EndInit (designer code) the sheets given by AddRange are the grid's whole list.</summary>
        internal bool Initializing { get; private set; }

        public void BeginInit()
        {
            Initializing = true;
            SuspendLayout();
        }

        public void EndInit()
        {
            Initializing = false;
            ResumeLayout();
            Invalidate();
        }

        /// <summary>The cursor over a part of the grid; null gives that part the default cursor again.</summary>
        public void SetCursor(CursorType type, Cursor cursor)
        {
            if (cursor == null)
                cursors.Remove(type);
            else
                cursors[type] = cursor;
        }

        /// <summary>
        /// Reads a layout: &lt;Spread&gt;&lt;Sheet Name= RowCount= ColumnCount= ColumnHeaderRowCount=&gt;
        /// with &lt;Column Index= Label= Tag= Width= Visible= Resizable= CellType="Text|CheckBox"/&gt; and
        /// &lt;HeaderCell Row= Column= Text=/&gt; elements, one Sheet element a sheet.
        /// </summary>
        private void ApplyLayout(XElement spread)
        {
            Sheets.Clear();
            foreach (XElement element in spread.Elements("Sheet"))
            {
                var sheet = new SheetView((string)element.Attribute("Name") ?? "Sheet" + (Sheets.Count + 1));
                sheet.RowCount = (int?)element.Attribute("RowCount") ?? sheet.RowCount;
                sheet.ColumnCount = (int?)element.Attribute("ColumnCount") ?? sheet.ColumnCount;
                sheet.ColumnHeaderRowCount = (int?)element.Attribute("ColumnHeaderRowCount") ?? 1;
                foreach (XElement c in element.Elements("Column"))
                {
                    Column column = sheet.Columns[(int)c.Attribute("Index")];
                    if (c.Attribute("Label") != null) column.Label = (string)c.Attribute("Label");
                    if (c.Attribute("Tag") != null) column.Tag = (string)c.Attribute("Tag");
                    if (c.Attribute("Width") != null) column.Width = (int)c.Attribute("Width");
                    column.Visible = (bool?)c.Attribute("Visible") ?? true;
                    column.Resizable = (bool?)c.Attribute("Resizable") ?? true;
                    switch ((string)c.Attribute("CellType"))
                    {
                        case "CheckBox":
                            column.CellType = new CheckBoxCellType();
                            sheet.ColumnHeader.Columns[column.Index].CellType = new CheckBoxCellType();
                            break;
                        case "Text":
                            column.CellType = new TextCellType();
                            break;
                    }
                }
                foreach (XElement h in element.Elements("HeaderCell"))
                    sheet.ColumnHeader.Cells[(int)h.Attribute("Row"), (int)h.Attribute("Column")].Value = (string)h.Attribute("Text");
                Sheets.Add(sheet);
            }
        }

        /// <summary>What lies under a client point.</summary>
        public HitTestInformation HitTest(int x, int y)
        {
            SheetView sheet = ActiveSheet;
            int left = sheet.RowHeaderVisible ? RowHeaderWidth : 0, top = sheet.ColumnHeaderVisible ? ColumnHeaderHeight : 0;
            int column = -1;
            for (int c = 0, cx = Left0(sheet); c < sheet.ColumnCount && cx <= x; cx += sheet.GetColumnWidth(c), c++)
                if (x < cx + sheet.GetColumnWidth(c)) column = c;
            if (y < top)
            {
                if (x < left)
                    return new HitTestInformation(HitTestType.Corner, null, null);
                return new HitTestInformation(HitTestType.ColumnHeader, new HeaderHitTestInformation(column < 0 ? -1 : 0, column), null);
            }
            Point cell = HitTest(new Point(Math.Max(x, left), y));
            int row = cell.Y;
            if (x < left)
                return new HitTestInformation(HitTestType.RowHeader, new HeaderHitTestInformation(row, 0), null);
            return new HitTestInformation(HitTestType.Viewport, null, new ViewportHitTestInformation(row, column));
        }

        /// <summary>The cell under a client point (one cell), or null.</summary>
        public CellRange GetCellFromPixel(int rowViewportIndex, int columnViewportIndex, int x, int y)
        {
            Point cell = HitTest(new Point(x, y));
            return cell.X < 0 ? null : new CellRange(cell.Y, cell.X, 1, 1);
        }

        public int GetViewportTopRow(int rowViewportIndex, int columnViewportIndex) => viewportTopRow;

        /// <summary>The last row that shows wholly.</summary>
        public int GetViewportBottomRow(int rowViewportIndex, int columnViewportIndex)
        {
            SheetView sheet = ActiveSheet;
            int row = viewportTopRow, y = sheet.ColumnHeaderVisible ? ColumnHeaderHeight : 0;
            while (row < sheet.RowCount && y + sheet.GetRowHeight(row) <= ClientSize.Height)
                y += sheet.GetRowHeight(row++);
            return Math.Max(viewportTopRow, row - 1);
        }

        /// <summary>Scrolls so that the row is the first shown.</summary>
        public void SetViewportTopRow(int rowViewportIndex, int columnViewportIndex, int row)
        {
            viewportTopRow = Math.Max(0, Math.Min(row, ActiveSheet.RowCount - 1));
            Invalidate();
        }

        /// <summary>Scrolls the active row into view, at the top, middle or bottom.</summary>
        public void ShowActiveCell(VerticalPosition vertical, HorizontalPosition horizontal)
        {
            SheetView sheet = ActiveSheet;
            int shown = Math.Max(1, GetViewportBottomRow(0, 0) - viewportTopRow + 1);
            int active = sheet.ActiveRowIndex;
            switch (vertical)
            {
                case VerticalPosition.Top: SetViewportTopRow(0, 0, active); break;
                case VerticalPosition.Center: SetViewportTopRow(0, 0, active - shown / 2); break;
                case VerticalPosition.Bottom: SetViewportTopRow(0, 0, active - shown + 1); break;
                default:
                    if (active < viewportTopRow || active >= viewportTopRow + shown)
                        SetViewportTopRow(0, 0, active < viewportTopRow ? active : active - shown + 1);
                    break;
            }
        }

        private int viewportLeftColumn;

        /// <summary>The width of the columns scrolled off to the left.</summary>
        private int ViewportColumnOffset(SheetView sheet)
        {
            int offset = 0;
            for (int c = 0; c < Math.Min(viewportLeftColumn, sheet.ColumnCount); c++)
                offset += sheet.GetColumnWidth(c);
            return offset;
        }

        private int ViewportOffset(SheetView sheet)
        {
            int offset = 0;
            for (int r = 0; r < Math.Min(viewportTopRow, sheet.RowCount); r++)
                offset += sheet.GetRowHeight(r);
            return offset;
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            if (ActiveSheet != null && ActiveSheet.RowCount > 0)
                SetViewportTopRow(0, 0, viewportTopRow - Math.Sign(e.Delta) * VerticalScrollBarSmallChange);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (ActiveSheet == null)
                return;
            HitTestType type = HitTest(e.X, e.Y).Type;
            CursorType part = type == HitTestType.ColumnHeader ? CursorType.ColumnHeader : type == HitTestType.RowHeader ? CursorType.RowHeader : type == HitTestType.Corner ? CursorType.Corner : CursorType.Normal;
            Cursor = cursors.TryGetValue(part, out Cursor cursor) ? cursor : cursors.TryGetValue(CursorType.Normal, out cursor) ? cursor : Cursors.Default;
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            RaiseCellEvent(CellClick, e);
        }

        /// <summary>Raises a cell event for the cell or header cell under the mouse; true when a handler cancelled it or nothing is there.</summary>
        private bool RaiseCellEvent(CellClickEventHandler handler, MouseEventArgs e)
        {
            if (ActiveSheet == null)
                return true;
            HitTestInformation info = HitTest(e.X, e.Y);
            CellClickEventArgs args;
            if (info.Type == HitTestType.ColumnHeader && info.HeaderInfo.Column >= 0)
                args = new CellClickEventArgs(ActiveSheet, info.HeaderInfo.Row, info.HeaderInfo.Column, e.X, e.Y, e.Button, true, false);
            else if (info.Type == HitTestType.Viewport && info.ViewportInfo.Row >= 0 && info.ViewportInfo.Column >= 0)
                args = new CellClickEventArgs(ActiveSheet, info.ViewportInfo.Row, info.ViewportInfo.Column, e.X, e.Y, e.Button, false, false);
            else
                return true;
            handler?.Invoke(this, args);
            return args.Cancel || args.ColumnHeader || IsDisposed;
        }

        /// <summary>
        /// Writes the sheets to an Excel workbook (.xlsx with UseOOXMLFormat, else .xls), cell for
        /// cell. False when the file can't be written.
        /// </summary>
        public bool SaveExcel(string fileName, FarPoint.Excel.ExcelSaveFlags flags)
        {
            return ExcelFile.Save(this, fileName, (flags & FarPoint.Excel.ExcelSaveFlags.UseOOXMLFormat) != 0);
        }
    }
}
