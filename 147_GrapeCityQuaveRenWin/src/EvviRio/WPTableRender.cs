/*
 * Renders a table into one of two targets. For a page context, TableRender builds a page table
 * mirroring the source table's size, padding, spacing and border, and draws that border. It then
 * adds one page row per laid-out row and has the source row render with the context's tag pointing
 * at that row. RowRender reads the tag, adds a page cell per WPTableCell, and renders each cell
 * with the tag set to that cell's page. For a graphics context rows and cells draw directly, then
 * the table border is drawn. Any other context returns false.
 */
using System;
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.Core.Document.JaldaFen.Table;
using GrapeCity.QuaveRen.Page;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Core.Document;
using GrapeCity.QuaveRen.Core.Document.Drawing;
using GrapeCity.QuaveRen.Document.Section;

namespace GrapeCity.QuaveRen.Win.EvviRio
{
    internal sealed class WPTableRender : ITableRender
    {
        #region Methods

        bool ITableRender.TableRender(BaseTable table, IRenderContext context)
        {
            if (context is PagesRenderContext)
            {
                PagesRenderContext pageContext = (PagesRenderContext)context;
                RectangleF bounds = pageContext.bounds;

                // Paired with RestoreClip just before returning true.
                pageContext.page.SaveClip();

                var pageTable = pageContext.page.DrawTable(bounds);
                // Layout stays suspended while attributes and rows are copied; it resumes once
                // the rows are added.
                pageTable.SuspendLayout();
                pageTable.Attributes.Width.Type = table.Attributes.Width.Type;
                pageTable.Attributes.Width.Value = table.Attributes.Width.Value;
                pageTable.Attributes.Height.Type = table.Attributes.Height.Type;
                pageTable.Attributes.Height.Value = table.Attributes.Height.Value;
                pageTable.Attributes.CellPadding.Top.Value = table.Attributes.CellPadding.Top.Value;
                pageTable.Attributes.CellPadding.Left.Value = table.Attributes.CellPadding.Left.Value;
                pageTable.Attributes.CellPadding.Bottom.Value = table.Attributes.CellPadding.Bottom.Value;
                pageTable.Attributes.CellPadding.Right.Value = table.Attributes.CellPadding.Right.Value;
                pageTable.CellSpacing = table.CellSpacing;
                pageTable.Summary = table.Summary;

                // The first visible row supplies the border; for tables that are not HTML tables
                // it replaces the source table's own Border, so the source object is changed. The
                // cast requires a WPTable.
                WPTableRow firstVisibleRow = null;
                foreach (WPTableRow row in table.Rows)
                {
                    if (row.Visible)
                    {
                        firstVisibleRow = row;
                        break;
                    }
                }

                if (!((WPTable) table).IsHTMLTable && firstVisibleRow != null)
                {
                    table.Border = firstVisibleRow.Border;
                }

                pageTable.Border = table.Border;

                // The border rectangle is the table bounds inflated by the border in inches, then
                // moved by the page offset; each side's width is passed separately.
                RectangleF r = table.Border.InflateInches(DeviceInfo.Default, table.Bounds);
                r.Offset(pageContext.pageOffset);

                float top = ((WPTable) table).BorderWidth.Top;
                float left = ((WPTable) table).BorderWidth.Left;
                float bottom = ((WPTable) table).BorderWidth.Bottom;
                float right = ((WPTable) table).BorderWidth.Right;

                pageContext.page.DrawBorder(table.Border, r, top, left, bottom, right);

                pageTable.Rules = table.Rules;

                int rowCount = table.Rows.Count;
                for (int i = 0; i < rowCount; i++)
                {
                    var pageRow = new WPTableRow();
                    Row row = table.Rows[i];
                    // Rows with no matching layout row are skipped entirely: with 5 rows and 3
                    // layout rows, rows 3 and 4 are neither added nor rendered. A null layout row
                    // is still added, keeping the new row's default height.
                    if (table.LayoutRows.Count != 0 && i < table.LayoutRows.Count)
                    {
                        LayoutRow layoutRow = table.LayoutRows[i];
                        if (layoutRow != null)
                        {
                            pageRow.Height = layoutRow.ActualHeight;
                        }

                        pageTable.Rows.Add(pageRow);
                        // RowRender reads pc.tag as its target row, so the tag must be set before
                        // this row renders.
                        pageContext.tag = pageRow;
                        ((WPTableRow) row).Render(pageContext);
                    }
                }

                pageTable.ResumeLayout();
                pageContext.page.RestoreClip();
                return true;
            }
            else if (context is GraphicsRenderContext)
            {
                GraphicsRenderContext sGraphics = context as GraphicsRenderContext;
                // Every row must be a WPTableRow or the foreach cast throws; the border is drawn
                // after the rows, so it sits on top of them.
                foreach (WPTableRow row in table.Rows)
                {
                    row.Render(context);
                }

                {
                    var tableBounds = table.Bounds;
                    // A negative X is clamped to 0 before the context offset is applied.
                    if (tableBounds.X < 0)
                        tableBounds.X = 0;
                    tableBounds.Offset(sGraphics.Offset);
                    GrapeCity.QuaveRen.Core.Document.Drawing.Gdi.BorderRenderer.Render(table.Attributes.Border, sGraphics.Graphics, tableBounds, false);
                }
                return true;
            }

            return false;
        }

        bool ITableRender.RowRender(Row row, IRenderContext context)
        {
            if (context is PagesRenderContext)
            {
                PagesRenderContext pc = (PagesRenderContext)context;
                // Holds the page row that TableRender stored just before rendering this row.
                Row pageRow = (Row) pc.tag;

                foreach (IInternalTableCell tableCell in row.Cells)
                {
                    // Cells that are not WPTableCell become null here and are skipped, adding no
                    // page cell.
                    ITableCell cell = tableCell as WPTableCell;

                    if (cell != null)
                    {
                        var pageCell = new PageCell();
                        pageRow.Cells.Add(pageCell);

                        ((ITableCell)pageCell).Visible = cell.Visible;
                        pageCell.Attributes.Align = cell.Attributes.Align;
                        pageCell.Attributes.VAlign = cell.Attributes.VAlign;
                        pageCell.Attributes.ColSpan = cell.Attributes.ColSpan;
                        pageCell.Attributes.RowSpan = cell.Attributes.RowSpan;

                        pageCell.Attributes.Width.Type = cell.Attributes.Width.Type;
                        pageCell.Attributes.Width.Value = cell.Attributes.Width.Value;
                        pageCell.Attributes.Height.Type = cell.Attributes.Height.Type;
                        pageCell.Attributes.Height.Value = cell.Attributes.Height.Value;
                        pageCell.Attributes.Border = cell.Attributes.Border;
                        pageCell.Bounds = cell.Bounds;

                        pageCell.Attributes.Padding.Top.Value = cell.Attributes.Padding.Top.Value;
                        pageCell.Attributes.Padding.Bottom.Value = cell.Attributes.Padding.Bottom.Value;
                        pageCell.Attributes.Padding.Left.Value = cell.Attributes.Padding.Left.Value;
                        pageCell.Attributes.Padding.Right.Value = cell.Attributes.Padding.Right.Value;
                        // The cell is tied to the page first, then its Page becomes the tag for
                        // the cell's own rendering; the tag is overwritten for each cell, so
                        // afterward it holds the last cell's page.
                        pageCell.SetResource(pc.page);

                        pc.tag = pageCell.Page;
                        ((WPTableCell)tableCell).Render(pc);
                    }
                }

                return true;
            }
            else if (context is GraphicsRenderContext)
            {
                GraphicsRenderContext sGraphics = context as GraphicsRenderContext;
                // Unlike the page path, each cell is cast directly, so a cell of another type
                // throws InvalidCastException.
                foreach (var tableCell in row.Cells)
                {
                    ((WPTableCell)tableCell).Render(sGraphics);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Always returns false; cells are handled inside RowRender instead.
        /// </summary>
        bool ITableRender.CellRender(ITableCell cell, IRenderContext context)
        {
            return false;
        }

        #endregion
    }
}
