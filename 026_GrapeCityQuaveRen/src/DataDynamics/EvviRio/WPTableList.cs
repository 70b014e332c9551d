using System.Collections.Generic;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Controls.Table;
using System.Drawing;
using GrapeCity.QuaveRen.Drawing.Gdi;

namespace DataDynamics.EvviRio
{
    /// <summary>
    /// Represents collection of <c>Table</c> objects.
    /// </summary>
    internal sealed class WPTableList : List<WPTable>, System.ICloneable
    {
        /// <summary>
        /// Determines whether the object is being rendered at design-time or run-time.
        /// </summary>
        internal bool IsDesignTime;

        /// <summary>
        /// Constructs an instance of <c>WPTableList</c> object.
        /// </summary>
        public WPTableList()
        {
        }

        /// <summary>
        /// Builds the list from tables already cloned by Clone.
        /// </summary>
        private WPTableList(IEnumerable<WPTable> tables)
            : base(tables)
        {            
        }

        /// <summary>
        /// Creates a copy of this object with every table cloned.
        /// </summary>
        public object Clone()
        {
            IList<WPTable> tables = new List<WPTable>();
            foreach(WPTable table in this)
            {
                tables.Add((WPTable)table.Clone());
            }
            return new WPTableList(tables);
        }

        /// <summary>
        /// Gets the Table object at the specified location.
        /// </summary>
        /// <param name="tablePositon">Id of document position of Table.</param>
        /// <returns>Table object at the specified position.</returns>
        internal WPTable GetTableAtPos(int tablePositon)
        {
            int count = this.Count;
            for(int i=0; i<count; i++ )
            {
                WPTable tableObj =this[i];
                // Tables are looked up by the character position where they sit in the document,
                // not by list index.
                if (tablePositon == tableObj.CharacterPosition)
                    return tableObj;
            }
            return null;
        }

        /// <summary>
        /// Renders the content of a WPTable object with a given Id at the specified position of 
        /// the specified System.Drawing.Graphics object.
        /// </summary>
        /// <param name="g">System.Drawing.Graphics object on which the table is to be rendered.</param>
        /// <param name="tableIndex">Id of document position of Table object.</param>
        /// <param name="tableOffset">Absolute offset of table location.</param>
        /// <param name="startPos">Start position, in table object, to draw.</param>
        /// <param name="endPos">End position, in table object, to draw.</param>
        internal void RenderToGraphics(Graphics g, int tableIndex, PointF tableOffset, float startPos, float endPos)
        {
            WPTable tableObj = this.GetTableAtPos(tableIndex);
            if (tableObj == null)
                return;


			IRenderContext context = new GraphicsRenderContext(g,tableOffset);
			tableObj.Render(context);
        }

        /// <summary>
        /// Renders the content of a WPTable object at the specified position on a specified page.
        /// </summary>
        /// <param name="page">The object on which the content is to be rendered.</param>
        /// <param name="tableIndex">The id of document position at which WPTable object is stored in the WPTableList collection.</param>
        /// <param name="pageOffSet">The offset position, in the page object, where parent area object resides.</param>
        /// <param name="tableOffSet">The offset position, in the page obkect, where WPTable object resides.</param>
        /// <param name="docWidth">The width of WPTable object.</param>
        /// <param name="startPos">The start position, in the WPTable object, to be drawn on the page object.</param>
        /// <param name="endPos">The end position, in the WPTable object, to be drawn on the page object.</param>
        public void RenderToPage(Page page, int tableIndex, PointF pageOffSet, PointF tableOffSet, float docWidth, float startPos, float endPos)
        {
            WPTable tableObj = this.GetTableAtPos(tableIndex);
            if (tableObj == null)
                return;

            // A reference Graphics is made only to build the cache; both are disposed after
            // rendering.
            Graphics g = SafeGraphics.CreateReferenceGraphics();

            GraphicsCache gCache = new GraphicsCache(g);

            // The height is given as endPos, not endPos minus startPos.
            RectangleF bounds =
                new RectangleF(tableObj.Location.X + tableOffSet.X, tableObj.Location.Y + tableOffSet.Y, docWidth, endPos);

			PagesRenderContext context;
			context.cache = gCache;
			context.page = page;
			context.pageOffset = tableOffSet;
			context.startPos = startPos;
			context.endPos = endPos;
			context.bounds = bounds;
			context.backColor = Color.Transparent;
			context.tag = null;
			tableObj.Render(context);

            g.Dispose();
            gCache.Dispose();
        }

        /// <summary>
        /// Calculate the width and position for the cells in every row of each WPTable object.
        /// </summary>
        /// <param name="availableWidth">Available width for a WPTable object.</param>
        internal void LayoutTables(float availableWidth)
        {
            foreach (WPTable table in this)
            {
                // Width and location come from the first visible row only; a table with no visible
                // rows skips that step but still gets spans, padding and borders computed.
                foreach (WPTableRow row in table.Rows)
                {
                    table.isDesignTime = IsDesignTime;
                    if (row.Visible)
                    {
                        table.SetWidthAndLocation(row, availableWidth);
                        break;
                    }
                }
                
                table.ComputeRowColSpans();
                table.ComputePadding();
                table.UpdateBordersForCell();
                table.UpdateRowsForHTMLTables();
            }
        }

        /// <summary>
        /// Calculates the layout of each WPTable object again if any its width 
        /// exceeds the specified available width. 
        /// </summary>
        /// <param name="availableWidth">Available width for WPTable object.</param>
        internal void ReLayoutTables(float availableWidth)
        {
            foreach(WPTable table in this)
            {
                foreach(WPTableRow row in table.Rows)
                {
                    if (row.Visible)
                    {
                        // Only tables marked by VerifyTableWidths are laid out again; the row loop
                        // just finds whether any row is visible.
                        if (!table.NeedsReLayout)
                            break;
                        
                        table.TableLayout = TableLayoutType.FixedLayout;
                        // Each table starts from the full available width.
                        float width = availableWidth;
                        width -= (table.BorderWidth.Left + table.BorderWidth.Right);
                        width -= (table.CellSpacingLeft + table.CellSpacingRight);

                        if (table.IsHTMLTable)
                            table.ComputeCellWidthsForHtmlTables(width);
                        else
                            table.ComputeCellWidthsForRTFTables(width);

                        table.NeedsReLayout = false;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Verifies the width of a WPTable object against the specified, currently available width.
        /// </summary>
        /// <param name="availableWidth">Width of current viewing area for a WPTable object.</param>
        /// <returns>True, if a WPTable object width is greater than the currently available one.</returns>
        internal bool VerifyTableWidths(float availableWidth)
        {
            // Each table too wide is marked, not just the first, so ReLayoutTables can redo all of
            // them.
            bool needsReLayout = false;

            foreach( WPTable table in this)
            {
                if (table.Bounds.Width > availableWidth)
                {
                    table.NeedsReLayout = true;
                    needsReLayout = true;
                }
            }

            return needsReLayout;
        }

        /// <summary>
        /// Updates the positions of each WPTable, WPTableRow, and WPTableCell object.
        /// </summary>
        /// <param name="curPos">Current position cursor.</param>
        /// <param name="offset">Amount to offset tables.</param>
        internal void UpdateTablePositions(long curPos, int offset)
        {
            int cnt = this.Count;
            if(cnt <= 0) return;
                
            for(int i=0; i<cnt; i++)
            {
                WPTable currentTable = this[i];

                // An edit inside the table moves only the cells at or after curPos and, once, the
                // table end, not the table start.
                if (currentTable.CharacterPosition < curPos && currentTable.endPos > curPos)
                {
                    int rows = currentTable.Rows.Count;

                    for ( int j=0; j<rows; j++)
                    {
                        WPTableRow row = (WPTableRow)currentTable.Rows[j];
                        int cells = row.Cells.Count;

                        for(int k=0; k<cells; k++)
                        {
                            WPTableCell cell = (WPTableCell)row.Cells[k];
                            int cellStartPos = cell.CurrentPosition;
                            int cellEndPos = cell.EndPosition;

                            if (cellStartPos > curPos || cellEndPos >= curPos)
                            {
                                if (cellStartPos <= curPos && cellEndPos > curPos)
                                {
                                    // start of the cell is before the current position
                                    cell.EndPosition += offset;
                                }
                                else if (cellStartPos >= curPos && cellEndPos > curPos)
                                {
                                    // start of the cell is after the current position
                                    cell.CurrentPosition += offset;
                                    cell.EndPosition += offset;
                                }
                            }
                        }
                    }

                    currentTable.endPos += offset;
                }
                else if (currentTable.CharacterPosition > curPos)
                {
                    currentTable.CharacterPosition += offset;

                    int rows = currentTable.Rows.Count;
                    for ( int j=0; j<rows; j++)
                    {
                        WPTableRow row = (WPTableRow)currentTable.Rows[j];
                        int cells = row.Cells.Count;

                        for (int k=0; k<cells; k++)
                        {
                            WPTableCell cell = (WPTableCell)row.Cells[k];
                            cell.CurrentPosition += offset;
                            cell.EndPosition += offset;
                        }
                    }

                    currentTable.endPos += offset;
                }
            }
        }

        /// <summary>
        /// Gets a string representation of the Table object.
        /// </summary>
        public override string ToString()
        {
            // Returns the text of the first table only, or an empty string when the list is empty.
            foreach(WPTable table in this)
            {
                return table.ToString();
            }
            return string.Empty;
        }
    }
}
