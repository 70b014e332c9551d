/*
 * Lays out a container area as an HTML table grid. TableRenderer2 gathers the rounded top/bottom
 * and left/right edges of the visible children into sorted row and column grid lines, and creates
 * a filler TableCell for every grid position. It places each child at its top-left position,
 * marking every other position the child covers as spanned. It then writes a colgroup and one tr
 * per grid row, handing each child to its own renderer with the matching rowspan and colspan.
 * NestedTableRenderer builds the same grid from the children's children. Grid lines and cell
 * coordinates must use the same origins and rounding, because cells are found by exact lookup in
 * the line lists.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GrapeCity.QuaveRen.Core.Export.Html.Page.Renderers;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Core.Export.Html.Page.Styling
{
    /// <summary>
    /// One grid position: a region plus the area drawn there. The area is null for a filler
    /// position created by CreateLocationArray.
    /// </summary>
    internal struct TableCell
    {
        private readonly ILayoutArea layoutArea;
        private CellRegion region;

        public TableCell(CellRegion region, ILayoutArea reportItem)
        {
            layoutArea = reportItem;
            this.region = region;
        }

        public TableCell(CellRegion region)
            : this(region, null)
        {
        }

        public ILayoutArea LayoutArea
        {
            get { return layoutArea; }
        }

        public CellRegion Region
        {
            get { return region; }
            // The setter exists because the struct is changed through a copy: callers read the
            // cell, set Region, and store the cell back into its list.
            set { region = value; }
        }
    }
    /// <summary>
    /// Flattens one level: each direct child contributes only its own children as cells and grid
    /// lines, and the direct children get no cells of their own.
    /// </summary>
    internal sealed class NestedTableRenderer : TableRenderer2
    {
        protected override ICollection<TableCell> CollectCells(ILayoutArea rootItem, IList<float> rows, IList<float> columns)
        {
            List<TableCell> children = new List<TableCell>();
            if (rootItem.Children != null)
                foreach (ILayoutArea child in rootItem.Children)
                {
                    if (HtmlStyleHelper.ShouldSkipRendering(child))
                        continue;

                    // Rows are measured from the root's top. Columns are measured inside
                    // CreateCell from each grandchild's parent's left.
                    ICollection<TableCell> positions = GetChildPositions(rootItem.Top, child, rows, columns);
                    if (positions != null)
                        children.AddRange(positions);
                }
            return children;
        }

        private ICollection<TableCell> GetChildPositions(float parentTop, ILayoutArea item, IList<float> rows, IList<float> columns)
        {
            List<TableCell> children = new List<TableCell>();
            if (item.Children != null)
                foreach (ILayoutArea child in item.Children)
                {
                    if (HtmlStyleHelper.ShouldSkipRendering(child))
                        continue;

                    TableCell pos = CreateCell(parentTop, child, rows, columns);
                    children.Add(pos);
                }
            return children;
        }

        /// <summary>
        /// Merges the grid lines of every visible child's children into one sorted, de-duplicated
        /// set. The base call measures x from that child's left and y from this item's top, the
        /// same origins CreateCell uses for the grandchildren.
        /// </summary>
        protected override void CollectGridLines(float parentTop, ILayoutArea item, out ICollection<float> rows, out ICollection<float> columns)
        {
            SortedList<float, object> d = new SortedList<float, object>();
            SortedList<float, object> d1 = new SortedList<float, object>();

            if (item.Children != null)
                foreach (ILayoutArea child in item.Children)
                {
                    if (HtmlStyleHelper.ShouldSkipRendering(child))
                        continue;

                    ICollection<float> childRows, childColumns;
                    base.CollectGridLines(item.Top, child, out childRows, out childColumns);
                    AddGridLines(childRows, d);
                    AddGridLines(childColumns, d1);
                }

            rows = d.Keys;
            columns = d1.Keys;
        }
    }
    /// <summary>
    /// Inclusive range of grid rows and columns an item covers; for example, FirstColumn 1 and
    /// LastColumn 3 span three columns. IsSpanned marks a filler position covered by a placed item.
    /// The constructor takes the column before the row in each pair.
    /// </summary>
    internal struct CellRegion
    {
        private readonly int lastColumn;
        private readonly int lastRow;
        private readonly int firstRow;
        private readonly int firstColumn;
        private bool isSpanned;

        public CellRegion(int firstColumn, int firstRow, int lastColumn, int lastRow)
        {
            this.firstRow = firstRow;
            this.firstColumn = firstColumn;
            this.lastRow = lastRow;
            this.lastColumn = lastColumn;
            isSpanned = false;
        }

        public int LastRow
        {
            get { return lastRow; }
        }

        public int LastColumn
        {
            get { return lastColumn; }
        }

        public int FirstRow
        {
            get { return firstRow; }
        }

        public int FirstColumn
        {
            get { return firstColumn; }
        }

        public bool IsSpanned
        {
            get { return isSpanned; }
            set { isSpanned = value; }
        }
    }
    internal class TableRenderer2 : AreaRendererBase
    {
        /// <summary>
        /// Style for empty filler cells: a 1pt line box keeps an empty td from making its row
        /// taller than the height set on the tr.
        /// </summary>
        private const string DefaultLineHeight = "line-height:1pt;font-size:1pt;";

        /// <summary>
        /// Attributes for a grid td. Spans are added only when withSpans is set, and only when
        /// greater than 1.
        /// </summary>
        internal static System.Collections.Specialized.NameValueCollection CreateCellAttributes(RenderInfo criteria, bool withSpans)
        {
            System.Collections.Specialized.NameValueCollection attributes = new System.Collections.Specialized.NameValueCollection();
            attributes.Add("align", "left");
            attributes.Add("valign", "top");
            if (withSpans)
            {
                attributes.Add("style", "margin:0;padding:0;border-collapse:collapse;table-layout:fixed;");
                if (criteria.RowSpan > 1)
                    attributes.Add("rowspan", criteria.RowSpan.ToString());
                if (criteria.ColSpan > 1)
                    attributes.Add("colspan", criteria.ColSpan.ToString());
            }
            else
                attributes.Add("style", "margin:0;padding:0;");

            return attributes;
        }

        /// <summary>
        /// cellpadding and cellspacing are always zero, so cells sit exactly on the grid lines.
        /// fullWidth adds a fixed-layout table that fills its container.
        /// </summary>
        internal static System.Collections.Specialized.NameValueCollection CreateTableAttributes(bool fullWidth)
        {
            System.Collections.Specialized.NameValueCollection attributes = new System.Collections.Specialized.NameValueCollection();
            attributes.Add("cellpadding", "0");
            attributes.Add("cellspacing", "0");
            if (fullWidth)
            {
                attributes.Add("style", "margin:0;padding:0;border-collapse:collapse;table-layout:fixed;");
                attributes.Add("width", "100%");
            }
            return attributes;
        }

        /// <summary>
        /// Builds the grid, places the children, then writes the markup. Outside a table, the spans
        /// go on a plain td and the area's own attributes go on the table. Inside a table, the
        /// area's attributes go on the td and a full-width table follows. Either way two elements
        /// are left open, and the final two EndElement calls close them.
        /// </summary>
        internal override void RenderArea(IPageContext documentBuilder, ILayoutArea area, RenderInfo criteria)
        {
            IList<float> rows, columns;
            CalcRowsColumns(area, out rows, out columns);
            List<List<TableCell>> cells = CreateLocationArray(rows, columns);
            FillLocationArray(CollectCells(area, rows, columns), cells);

            if ((criteria.Flags & RenderOptions.InTable) == 0)
            {
                documentBuilder.BodyWriter.StartElementWithAttributes("td", TableRenderer2.CreateCellAttributes(criteria, true));
                // The spans are already on this td, so they are reset to 1 and the cell flags are
                // added before the criteria reach the table.
                criteria = TableRenderer2.ResetSpans(criteria);
                WriteAreaAttributes(documentBuilder, area, criteria, "table", TableRenderer2.CreateTableAttributes(false));
            }
            else
            {
                criteria = criteria.AddFlags(RenderOptions.NoPositioning | RenderOptions.NotShifted);
                WriteAreaAttributes(documentBuilder, area, criteria, "td", TableRenderer2.CreateCellAttributes(criteria, false));
                documentBuilder.BodyWriter.StartElementWithAttributes("table", TableRenderer2.CreateTableAttributes(true));
            }

            this.RenderColumnGroup(documentBuilder, columns);
            RenderRows(documentBuilder, cells, rows, columns);

            documentBuilder.BodyWriter.EndElement();
            documentBuilder.BodyWriter.EndElement();
        }

        internal static RenderInfo ResetSpans(RenderInfo criteria)
        {
            criteria = criteria.AddFlags(CellOptions);
            criteria.RowSpan = 1;
            criteria.ColSpan = 1;
            return criteria;
        }

        private static void FillLocationArray(IEnumerable<TableCell> children, IList<List<TableCell>> reportItemsArray)
        {
            foreach (TableCell pos in children)
                AddReportItemIntoArray(pos, reportItemsArray);
        }

        /// <summary>
        /// Locates the child's first and last columns in the first-row list, marks every position
        /// in its row and column range as spanned, then puts the child into its top-left position.
        /// Example: a child covering rows 0-1 and columns 1-3 gives index 1 and spans 3, marks six
        /// positions, and replaces entry [0][1]. A child whose first row lies past the grid is
        /// dropped.
        /// </summary>
        private static void AddReportItemIntoArray(TableCell reportPosition, IList<List<TableCell>> reportItemsArray)
        {
            CellRegion itemRegion = reportPosition.Region;

            if (itemRegion.FirstRow >= reportItemsArray.Count)
                return;
            // Each entry's FirstColumn equals its list index, both for fillers and for a child
            // already placed there, so this lookup yields the child's column index.
            int index = reportItemsArray[itemRegion.FirstRow].FindIndex(cell => cell.Region.FirstColumn == itemRegion.FirstColumn);
            int spans = reportItemsArray[itemRegion.FirstRow].FindIndex(cell => cell.Region.LastColumn == itemRegion.LastColumn) - index + 1;

            for (int i = itemRegion.FirstRow; i < itemRegion.LastRow + 1; i++)
            {
                List<TableCell> cells = reportItemsArray[i];
                for (int j = index; j < (index + spans); j++)
                {
                    TableCell cpos = cells[j];
                    CellRegion region = cpos.Region;

                    // TableCell and CellRegion are structs, so the modified copies must be written
                    // back into the list.
                    region.IsSpanned = true;
                    cpos.Region = region;
                    cells[j] = cpos;
                }
            }

            // The placed child replaces the filler, and its own region keeps IsSpanned false.
            reportItemsArray[itemRegion.FirstRow][index] = reportPosition;
        }

        /// <summary>
        /// Overflow placeholders and children for which ShouldSkipRendering holds get no cell. The
        /// others are positioned from the root's top and from their parent's left.
        /// </summary>
        protected virtual ICollection<TableCell> CollectCells(ILayoutArea rootItem, IList<float> rows, IList<float> columns)
        {
            List<TableCell> children = new List<TableCell>();
            if (rootItem.Children != null)
                foreach (ILayoutArea child in rootItem.Children.Where(item => !HtmlStyleHelper.IsOverflowPlaceholder(item)))
                {
                    if (HtmlStyleHelper.ShouldSkipRendering(child))
                        continue;

                    TableCell pos = CreateCell(rootItem.Top, child, rows, columns);
                    children.Add(pos);
                }
            return children;
        }

        /// <summary>
        /// Converts the child's edges into the coordinate space CollectGridLines uses: x from the
        /// parent's left, y from parentTop.
        /// </summary>
        protected TableCell CreateCell(float parentTop, ILayoutArea child, IList<float> rows, IList<float> columns)
        {
            float parentLeft = child.Parent.Left;
            return new TableCell(
                CalcCellCoordinates(child.Left - parentLeft, child.Top - parentTop, child.Left + child.Width - parentLeft, child.Top + child.Height - parentTop, columns, rows),
                child);
        }

        /// <summary>
        /// Looks up each rounded edge among the grid lines. A left edge at line i starts column i,
        /// and a right edge at line i ends column i-1. Example: columns 0, 720, 1440, 2160 and a
        /// child spanning 720 to 2160 give FirstColumn 1 and LastColumn 2.
        /// </summary>
        private static CellRegion CalcCellCoordinates(float left, float top, float right, float bottom, IList<float> columns, IList<float> rows)
        {
            int firstColumn = columns.IndexOf(Round(left));
            int lastColumn = columns.IndexOf(Round(right)) - 1;
            int firstRow = rows.IndexOf(Round(top));
            int lastRow = rows.IndexOf(Round(bottom)) - 1;

            return new CellRegion(firstColumn, firstRow, lastColumn, lastRow);
        }

        /// <summary>
        /// Writes one tr per grid row, with its height taken from the two adjacent row lines.
        /// Fillers covered by a span are skipped, and the other fillers become empty tds; in the
        /// first row they also carry the column width. A placed child goes to its own renderer with
        /// NoPositioning and spans from its region. If no renderer is found, nothing is written for
        /// its positions.
        /// </summary>
        private void RenderRows(IPageContext documentBuilder, IEnumerable<List<TableCell>> cells, IList<float> rows, IList<float> columns)
        {
            int row = 0;
            // col counts cells from 1 and is not reset per row. It is read only while row is 1,
            // where col-1 is the current column index.
            int col = 1;
            foreach (List<TableCell> rowCells in cells)
            {
                float height = rows[row + 1] - rows[row];
                // row is incremented before the tr is written, so the check for row 1 below
                // identifies the first grid row.
                row++;
                documentBuilder.BodyWriter.StartElementWithAttribute("tr", "style",
                                              string.Format(CultureInfo.InvariantCulture,
                                                "height:{0};", HtmlStyleHelper.GetTranslatedLength(height, documentBuilder.MainContext.Units)));
                foreach (TableCell cell in rowCells)
                {
                    if (cell.LayoutArea == null)
                    {
                        if (!cell.Region.IsSpanned)
                        {
                            string style = DefaultLineHeight;
                            if (row == 1)
                            {
                                float width = Round(columns[col] - columns[col - 1]);
                                style += string.Format(CultureInfo.InvariantCulture, "width:{0}", HtmlStyleHelper.GetTranslatedLength(width, documentBuilder.MainContext.Units));
                            }

                            RenderEmptyCell(documentBuilder, style, true);
                        }
                    }
                    else
                    {
                        AreaRendererBase renderer = documentBuilder.MainContext.GetRenderer(cell.LayoutArea);
                        if (renderer != null)
                        {
                            var params_ = new RenderInfo(RenderOptions.NoPositioning);
                            params_.RowSpan = params_.RowSpan = cell.Region.LastRow - cell.Region.FirstRow + 1;
                            params_.ColSpan = cell.Region.LastColumn - cell.Region.FirstColumn + 1;
                            renderer.RenderArea(documentBuilder, cell.LayoutArea, params_);
                        }
                    }
                    col++;
                }
                documentBuilder.BodyWriter.EndElement();
            }
        }

        private static void RenderEmptyCell(IPageContext documentBuilder, string style, bool zeropx)
        {
            documentBuilder.BodyWriter.StartElement("td");
            documentBuilder.BodyWriter.AddAttribute("style", style);
            if (zeropx)
                documentBuilder.BodyWriter.WriteRawContent("");
            documentBuilder.BodyWriter.EndElement();
        }

        /// <summary>
        /// Writes one col per gap between adjacent column lines, with the rounded width translated
        /// to the output units.
        /// </summary>
        private void RenderColumnGroup(IPageContext documentBuilder, IList<float> columns)
        {
            documentBuilder.BodyWriter.StartElement("colgroup");
            for (int i = 1; i < columns.Count; i++)
            {
                float width = Round(columns[i] - columns[i - 1]);
                System.Collections.Specialized.NameValueCollection attributes = new System.Collections.Specialized.NameValueCollection();
                attributes.Add("width", HtmlStyleHelper.GetTranslatedLength(width, documentBuilder.MainContext.Units));
                attributes.Add("align", "left");
                attributes.Add("valign", "top");
                documentBuilder.BodyWriter.StartElementWithAttributes("col", attributes);
                documentBuilder.BodyWriter.EndElement();
            }
            documentBuilder.BodyWriter.EndElement();
        }

        /// <summary>
        /// Seeds both sets with 0 and the rounded height or width, so the grid spans the whole area
        /// even where no child touches an edge, then adds the children's lines. SortedList serves
        /// as a sorted set: keys are unique and ascending, and values stay null.
        /// </summary>
        private void CalcRowsColumns(ILayoutArea reportItem, out IList<float> rows, out IList<float> columns)
        {
            SortedList<float, object> d = new SortedList<float, object>();
            SortedList<float, object> d1 = new SortedList<float, object>();

            AddGridLines(new[] { 0.0f, Round(reportItem.Height) }, d);

            AddGridLines(new[] { 0.0f, Round(reportItem.Width) }, d1);

            ICollection<float> r;
            ICollection<float> c;
            CollectGridLines(reportItem.Top, reportItem, out r, out c);

            AddGridLines(r, d);
            AddGridLines(c, d1);

            rows = d.Keys;
            columns = d1.Keys;
        }

        protected virtual void CollectGridLines(float parentTop, ILayoutArea item, out ICollection<float> rows, out ICollection<float> columns)
        {
            SortedList<float, object> d = new SortedList<float, object>();
            SortedList<float, object> d1 = new SortedList<float, object>();

            if (item.Children != null)
                foreach (ILayoutArea child in item.Children)
                {
                    if (HtmlStyleHelper.ShouldSkipRendering(child))
                        continue;

                    float posX = child.Left - item.Left;
                    float posY = child.Top - parentTop;

                    float key = Round(posY);

                    if (!d.ContainsKey(key))
                        d.Add(key, null);

                    float key2 = Round(posY + child.Height);

                    if (!d.ContainsKey(key2))
                        d.Add(key2, null);

                    float key3 = Round(posX);
                    if (!d1.ContainsKey(key3))
                        d1.Add(key3, null);

                    float key4 = Round(posX + child.Width);
                    if (!d1.ContainsKey(key4))
                        d1.Add(key4, null);
                }

            rows = d.Keys;
            columns = d1.Keys;
        }

        private static RenderOptions CellOptions
        {
            get
            {
                return RenderOptions.NoPositioning | RenderOptions.HideOverflowStyle | RenderOptions.NotShifted;
            }
        }

        /// <summary>
        /// Positions are rounded again here, so lines from any source match the keys
        /// CalcCellCoordinates looks up.
        /// </summary>
        protected static void AddGridLines(IEnumerable<float> positions, IDictionary<float, object> dex)
        {
            foreach (float position in positions)
            {
                float fposition = Round(position);
                if (!dex.ContainsKey(fposition))
                    dex.Add(fposition, null);
            }
        }

        /// <summary>
        /// Creates (rows.Count - 1) × (columns.Count - 1) fillers, each with a one-position region
        /// at its own row and column. Fewer than two lines in either direction yields no cells.
        /// </summary>
        private static List<List<TableCell>> CreateLocationArray(ICollection<float> rows, ICollection<float> columns)
        {
            List<List<TableCell>> reportItemsArray = new List<List<TableCell>>();
            for (int i = 0; i < rows.Count - 1; i++)
            {
                List<TableCell> cells = new List<TableCell>();
                for (int j = 0; j < columns.Count - 1; j++)
                    cells.Add(new TableCell(new CellRegion(j, i, j, i)));
                reportItemsArray.Add(cells);
            }
            return reportItemsArray;
        }

        /// <summary>
        /// Rounds to a whole number with halves going away from zero; for example, 720.5 becomes
        /// 721 and -0.5 becomes -1. Every grid key and every lookup goes through this method.
        /// </summary>
        private static float Round(float value)
        {
            return (float)System.Math.Round(value, 0, System.MidpointRounding.AwayFromZero);
        }
    }
    /// <summary>
    /// Writes an area as a single td with positioning, overflow hiding and shifting turned off;
    /// CloseArea writes its end tag.
    /// </summary>
    internal sealed class CellRenderer : ImageAreaRenderer
    {
        public CellRenderer(GrapeCity.QuaveRen.Extensibility.Rendering.IRenderersFactory renderersFactory) : base(renderersFactory) { }

        protected override void CloseArea(IPageContext context)
        {
            context.BodyWriter.EndElement();
        }

        protected override void ApplyAreaAttributes(ILayoutArea area, IPageContext context, RenderInfo info, System.Collections.Specialized.NameValueCollection attributes)
        {
            info = info.AddFlags(RenderOptions.NoPositioning | RenderOptions.HideOverflowStyle | RenderOptions.NotShifted);
            WriteAreaAttributes(context, area, info, "td", attributes);
        }
    }
}
