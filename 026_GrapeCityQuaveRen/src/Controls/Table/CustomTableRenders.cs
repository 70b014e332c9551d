/*
 * Renders a table and its rows into one of two kinds of render context. For a PagesRenderContext,
 * TableRender builds a page table copying the source table's size, spacing, border and rules, then
 * for each row adds an empty page row, puts it in the context's tag and renders the source row.
 * RowRender reads that tag as the parent row and, for each visible cell, adds a page cell with
 * copied attributes and swaps the tag to that cell's page before rendering the cell. For an
 * ARGraphicsRenderContext, rows render first and the table's border lines are then drawn over
 * them.
 */
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Document.Section;

namespace GrapeCity.QuaveRen.Controls.Table
{
    internal class CustomTableRenders : ITableRender
    {
        /// <summary>
        /// Returns true only when the context is one of the two handled types; any other context
        /// gives false.
        /// </summary>
        public bool TableRender(BaseTable table, IRenderContext context)
        {
            if (context is PagesRenderContext)
            {
                var pagesContext = (PagesRenderContext)context;
                System.Drawing.RectangleF bounds = pagesContext.bounds;
                // Intersecting with the border-inflated bounds lets the border draw just outside
                // the content bounds; the saved clip is restored once the columns are added.
                pagesContext.page.SaveClip();
                // inflate the bounds for the table to account for the border that will be drawn
                System.Drawing.RectangleF tableBounds = table.Border.InflateInches(pagesContext.cache.Graphics, bounds);
                pagesContext.page.IntersectClip(tableBounds);

                // The fill is skipped for a transparent or empty color and for zero-height bounds.
                if (pagesContext.backColor != System.Drawing.Color.Transparent &&
                    pagesContext.backColor != System.Drawing.Color.Empty && bounds.Height != 0)
                {
                    pagesContext.page.BackColor = pagesContext.backColor;
                    pagesContext.page.FillRect(bounds);
                }
                var pageTable = pagesContext.page.DrawTable(bounds);
                // Layout stays suspended while rows and columns are added and resumes only after
                // both are in.
                pageTable.SuspendLayout();

                pageTable.Attributes.Width.Type = table.Attributes.Width.Type;
                pageTable.Attributes.Width.Value = table.Attributes.Width.Value;

                pageTable.Attributes.Height.Type = table.Attributes.Height.Type;
                pageTable.Attributes.Height.Value = table.Attributes.Height.Value;

                pageTable.CellPadding = table.CellPadding;
                pageTable.CellSpacing = table.CellSpacing;
                pageTable.Summary = table.Summary;
                pageTable.Border = table.Border;
                pageTable.Rules = table.Rules;
                var rows = table.Rows;
                int count = rows.Count;
                for (int i = 0; i < count; i++)
                {
                    Row tableRow = rows[i];
                    var pRow = new Row();
                    pRow.Height = tableRow.Height;
                    pageTable.Rows.Add(pRow);
                    // The tag must hold the new page row before the source row renders, since
                    // RowRender casts it back to Row as the parent for its cells.
                    pagesContext.tag = pRow;
                    tableRow.Render(pagesContext);
                    // The row flagged as last is still added and rendered; only the rows after it
                    // are left out.
                    if (tableRow.LastRowToRender)
                        break;
                }

                // Every column is copied whatever row the loop above stopped at.
                for (int i = 0; i < table.Columns.Count; i++)
                {
                    Column column = table.Columns[i];
                    var pageCol = new Column();
                    pageCol.Attributes.Width.Type = column.Attributes.Width.Type;
                    pageCol.Attributes.Width.Value = column.Attributes.Width.Value;
                    pageTable.Columns.Add(pageCol);
                }

                pageTable.ResumeLayout();
                pagesContext.page.RestoreClip();
                return true;
            }
            else if (context is ARGraphicsRenderContext)
            {
                RowCollection rows = table.Rows;
                int count = rows.Count;
                System.Drawing.PointF startPoint=System.Drawing.PointF.Empty;
                System.Drawing.PointF endPoint = System.Drawing.PointF.Empty;
                System.Drawing.Pen pen = new System.Drawing.Pen(System.Drawing.Color.Black);
                pen.SetLineCap(System.Drawing.Drawing2D.LineCap.Square, System.Drawing.Drawing2D.LineCap.Square, System.Drawing.Drawing2D.DashCap.Flat);
                ARGraphicsRenderContext argContext = context as ARGraphicsRenderContext;
                System.Drawing.Graphics graphics = argContext.Graphics.Graphics;

                // Rows draw before the border lines, so borders end up on top of cell content.
                for (int i = 0; i < count; i++)
                {
                    rows[i].Render(context);
                }
                float dpiX = graphics.DpiX;
                float dpiY = graphics.DpiY;
                // The caller's smoothing mode is restored after the lines are drawn.
                var smoothMode = graphics.SmoothingMode;
                graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality; ;
                for (int i = 0; i < table.BorderLines.Count; i++)
                {
                    BorderLine borderLine = table.BorderLines[i] as BorderLine;
                    // Line points are scaled by DPI, then offset: an X of 1.5 at DpiX 96 gives
                    // 144, and an offset X of 10 makes it 154.
                    startPoint.X = borderLine.StartPoint.X * dpiX;
                    startPoint.Y = borderLine.StartPoint.Y * dpiY;
                    startPoint.X = startPoint.X + argContext.Offset.X;
                    startPoint.Y = startPoint.Y + argContext.Offset.Y;

                    endPoint.X = borderLine.EndPoint.X * dpiX;
                    endPoint.Y = borderLine.EndPoint.Y * dpiY;
                    endPoint.X = endPoint.X + argContext.Offset.X;
                    endPoint.Y = endPoint.Y + argContext.Offset.Y;

                    pen.Color = borderLine.Color;
                    // Thickness becomes the pen width as is, without DPI scaling, unlike the
                    // points.
                    pen.Width = borderLine.Thickness;
                    pen.DashStyle = borderLine.Style;
                    graphics.DrawLine(pen, startPoint, endPoint);
                }
                pen.Dispose();

                graphics.SmoothingMode = smoothMode;
                return true;
            }

            return false;
        }

        public bool RowRender(Row row, IRenderContext context)
        {
            if (context is PagesRenderContext)
            {
                var pagesContext = (PagesRenderContext)context;
                // The tag must be the Row set by TableRender; any other non-null object makes this
                // cast throw.
                Row parent = (Row)pagesContext.tag;
                CellCollection cells = row.Cells;
                for (int i = 0; i < cells.Count; i++)
                {
                    ITableCell tableCell = cells[i] as ITableCell;
                    IInternalTableCell cell = tableCell as IInternalTableCell;
                    // Invisible cells get no page cell, so the page row can hold fewer cells than
                    // the source row.
                    if (tableCell.Visible)
                    {
                        var pageCell = new PageCell();
                        parent.Cells.Add(pageCell);
                        pageCell.Attributes.Align = tableCell.Attributes.Align;
                        pageCell.Attributes.VAlign = tableCell.Attributes.VAlign;
                        pageCell.Attributes.ColSpan = tableCell.Attributes.ColSpan;
                        pageCell.Attributes.RowSpan = tableCell.Attributes.RowSpan;
                        pageCell.Attributes.Width.Type = tableCell.Attributes.Width.Type;
                        pageCell.Attributes.Width.Value = tableCell.Attributes.Width.Value;
                        pageCell.Attributes.Height.Type = tableCell.Attributes.Height.Type;
                        pageCell.Attributes.Height.Value = tableCell.Attributes.Height.Value;
                        pageCell.Attributes.Border = tableCell.Attributes.Border;
                        pageCell.Bounds = tableCell.Bounds;
                        // The tag now points at this cell's page so the cell renders into it; it
                        // stays there after the loop until TableRender sets the next row.
                        pagesContext.tag = pageCell.Page;
                        cell.Render(pagesContext);
                    }
                }
                return true;
            }
            else if (context is ARGraphicsRenderContext)
            {
                CellCollection cells = row.Cells;

                for (int i = 0; i < cells.Count; i++)
                {
                    // Here every cell renders, with no Visible check as in the pages path.
                    IInternalTableCell cell = (cells[i]) as IInternalTableCell;
                    cell.Render(context);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// No cell rendering is handled here, so false is returned for every context.
        /// </summary>
        public bool CellRender(ITableCell cell, IRenderContext context)
        {
            return false;
        }
    }
}
