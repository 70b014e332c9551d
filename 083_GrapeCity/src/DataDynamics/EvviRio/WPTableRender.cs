/*
 * Renders a table and its rows for two kinds of render context. For a page context, TableRender
 * builds a page table, copies size, padding, spacing, summary and border settings onto it, and
 * draws the outer border. It then adds one page row for each source row that has a layout row and
 * renders that source row. RowRender expects ctx.tag to hold that page row; it adds a page cell
 * for each cell and renders the cell with the cell's page in ctx.tag. For a graphics context, rows
 * and cells draw straight onto the Graphics and the table border is drawn last.
 */
using GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.Border;
using GrapeCity.QuaveRen.Controls.Table;
using GrapeCity.QuaveRen.Document.Section;
using DocTable = GrapeCity.QuaveRen.Controls.Table;
using System.Drawing;
using System.Linq;
using Table = GrapeCity.QuaveRen.Controls.Table;
using Row = GrapeCity.QuaveRen.Row;

namespace DataDynamics.EvviRio
{
    internal sealed class WPTableRender : ITableRender
	{
        #region ITableRender Members
        /// <summary>
        /// Returns true when it handled a page or graphics context, and false for any other
        /// context.
        /// </summary>
        bool ITableRender.TableRender(GrapeCity.QuaveRen.BaseTable table, GrapeCity.QuaveRen.IRenderContext context)
        {
            if (context is PagesRenderContext)
            {
                var ctx = (PagesRenderContext)context;
                RectangleF bounds = ctx.bounds;

                // The clip saved here is restored just before this path returns true, after all
                // rows are drawn.
                ctx.page.SaveClip();

                table.Border.InflateInches(ctx.cache.Graphics, bounds);
                var pageTable = ctx.page.DrawTable(bounds);
                // Layout stays suspended while attributes and rows are added, and resumes once at
                // the end.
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

                //Render top border of table as border of top row, Don't take first row
                //with visible property as false, order row visible true. Vary rare scenario

                WPTableRow wpTableRow = null;
                // The first row whose Visible is true supplies the border. If no row is visible,
                // wpTableRow stays null and the table keeps its own border.
                foreach (WPTableRow tableRow in table.Rows)
                {
                    if (tableRow.Visible)
                    {
                        wpTableRow = tableRow;
                        break;
                    }
                }
                // HTML tables keep their own border. For other tables this assignment replaces
                // table.Border itself, so the page table, the outline drawn below and any later
                // use of this table all see the row's border.
                if (!((WPTable)table).IsHTMLTable && wpTableRow != null)
                {
                    table.Border = wpTableRow.Border;
                }

                pageTable.Border = table.Border;
                // The outline is the table bounds inflated by the border and then moved by the
                // page offset. The four side widths come from the table's BorderWidth.
                RectangleF rect = table.Border.InflateInches(ctx.cache.Graphics, table.Bounds);
                rect.Offset(ctx.pageOffset);
                float top = ((WPTable)table).BorderWidth.Top;
                float left = ((WPTable)table).BorderWidth.Left;
                float bottom = ((WPTable)table).BorderWidth.Bottom;
                float right = ((WPTable)table).BorderWidth.Right;
                ctx.page.DrawBorder(table.Border, rect, top, left, bottom, right);

                pageTable.Rules = table.Rules;

                // Every source row is visited, but a page row is created and rendered only when a
                // non-null layout row exists at the same index; other rows are skipped entirely.
                // For each created row, ctx.tag is set to it just before the source row renders.
                // RowRender casts ctx.tag to a page row and then overwrites it with cell pages, so
                // the tag must be set again for every row.
                int iRows = table.Rows.Count;

                // don't reference to the LayoutRow because it havn't calculated
                for (int i = 0; i < iRows; i++)
                {
                    // create a row
                    GrapeCity.QuaveRen.Document.Section.Row row = new GrapeCity.QuaveRen.Document.Section.Row();
                    // get the row
                    Row baseRow = (Row)table.Rows[i];

                    // if table has LayoutRows and the index is within them
                    if ((table.LayoutRows.Count != 0) && (i < table.LayoutRows.Count))
                    {
                        // get the layout row
                        LayoutRow ltRow = table.LayoutRows[i];

                        // if layout row exist
                        if (ltRow != null)
                        {
                            row.Height = 0;

                            Body body = ((PagesRenderContext)context).section.body;

                            float heightAdjustment;
                            // A body whose exportPageHasBeenRendered flag is set gets no
                            // adjustment. Otherwise the value chosen depends on whether the table
                            // is an HTML table.
                            if (body != null && body.exportPageHasBeenRendered == true)
                            {
                                heightAdjustment = 0;
                            }
                            else
                            {
                                // Top/bottom line are luminescent after exporting to DOCX with
                                // Table original border style and exporting engine for Office Open XML
                                if (table is WPTable && ((WPTable)table).IsHTMLTable)
                                {
                                    heightAdjustment = row.Height == 0 ? 0 : 3.2f;
                                }
                                else
                                {
                                    heightAdjustment = row.Height == 0 ? 0 : 2.4f;
                                }
                            }
                            // The final height is the layout row's ActualHeight, or
                            // Row.MinRowHeight when ActualHeight does not exceed it, minus
                            // heightAdjustment. Because the test is strict, an ActualHeight equal
                            // to the minimum also takes the minimum branch.
                            if (ltRow.ActualHeight > Row.MinRowHeight)
                            {
                                row.Height = ltRow.ActualHeight - heightAdjustment;
                            }
                            else
                            {
                                row.Height = Row.MinRowHeight - heightAdjustment;
                            }

                            // add the row to a table
                            pageTable.Rows.Add(row);

                            // sets the PagesenderContext.tag to the created row
                            ctx.tag = row;

                            // call Render of the baserow
                            baseRow.Render(ctx);
                        }
                    }

                }

                // ResumeLayout pairs with SuspendLayout above, and RestoreClip with SaveClip; both
                // are reached only when the row loop completes.
                pageTable.ResumeLayout();
                ctx.page.RestoreClip();
                return true;
            }

            if (context is GraphicsRenderContext)
            {
                var ctx = context as GraphicsRenderContext;

                // Rows are drawn first and the table border last, so the border paints over the
                // cell content.
                foreach (WPTableRow row in table.Rows)
                {
                    row.Render(context);
                }

                RectangleF rect = table.Bounds;
                // A negative X is clamped to 0 before the context offset is added. For example, X
                // = -0.1 with an offset of 1 starts the border at 1.
                if (rect.X < 0) rect.X = 0;
                rect.Offset(ctx.Offset);

                table.Attributes.Border.Render(ctx.Graphics, rect);
                return true;
            }

            return false;
        }

        /// <summary>
        /// In a page context, adds a page cell for each cell to the page row held in ctx.tag and
        /// renders the cell. In a graphics context, renders the cells directly. Returns false for
        /// any other context.
        /// </summary>
        bool ITableRender.RowRender(GrapeCity.QuaveRen.Row row, GrapeCity.QuaveRen.IRenderContext context)
        {
            if (context is PagesRenderContext)
            {
                PagesRenderContext ctx = (PagesRenderContext)context;
                // ctx.tag must hold the page row TableRender stored before rendering this row; any
                // other object there makes this cast throw.
                GrapeCity.QuaveRen.Document.Section.Row trow = (GrapeCity.QuaveRen.Document.Section.Row)ctx.tag;

                foreach (IInternalTableCell cell in row.Cells)
                {
                    // Cells that do not implement the public cell interface are skipped and
                    // produce no page cell.
                    var icell = cell as GrapeCity.QuaveRen.ITableCell;
                    if (icell != null)
                    {
                        // create a new pagecell
                        PageCell tc = new PageCell();

                        // Only square cells, whose width equals their height, have their bounds
                        // adjusted. upShapes records whether a child rectangle or the cell's own
                        // control ruled out the default growth.
                        if (cell.Bounds.Width == cell.Bounds.Height)
                        {
                            bool upShapes = false;

                            foreach (System.Drawing.RectangleF rectangle in cell.OwnChildsRects())
                            {

                                // A child rectangle 1000 wide at the origin ends the scan. If its
                                // vertical test passes nothing changes; otherwise the cell grows
                                // by 1 in height. Any other child leads to the ShapeControl lookup
                                // below.
                                if (rectangle.Width == 1000 && rectangle.X == 0 && rectangle.Y == 0)
                                {
                                    if (cell.Bounds.X == rectangle.X && rectangle.Y == (cell.Bounds.Height / 2) - (rectangle.Height / 2))
                                    {
                                        upShapes = true;
                                        break;
                                    }
                                    else
                                    {
                                        if (upShapes == false)
                                        {
                                            cell.Bounds = new System.Drawing.RectangleF(cell.Bounds.X, cell.Bounds.Y, cell.Bounds.Width, cell.Bounds.Height + 1f); ;
                                        }
                                        upShapes = true;
                                        break;
                                    }
                                }
                                else
                                {
                                    // IndexOf returns -1 when the cell is absent, and the range
                                    // check turns that into no match. The lookup concerns the cell
                                    // itself, not the child rectangle, so it gives the same answer
                                    // for every child.
                                    int shapeIndex = row.controls.IndexOf(cell);

                                    if (shapeIndex < row.controls.Count && shapeIndex >= 0)
                                    {

                                        GrapeCity.QuaveRen.Controls.WritableControl control = (GrapeCity.QuaveRen.Controls.WritableControl)row.controls[shapeIndex];

                                        if (control is GrapeCity.QuaveRen.Controls.ShapeControl)
                                        {
                                            upShapes = true;
                                            break;
                                        }
                                    }
                                }
                            }

                            // If the scan ended without setting upShapes, the cell grows by 1.5
                            // when it sits at Y 0 and by 3 otherwise. For example, bounds (0, 0,
                            // 1, 1) become (0, 0, 1, 2.5).
                            if(upShapes == false)
                            {
                                if (cell.Bounds.Y == 0)
                                {
                                    cell.Bounds = new System.Drawing.RectangleF(cell.Bounds.X, cell.Bounds.Y, cell.Bounds.Width, cell.Bounds.Height + 1.5f);
                                }
                                else
                                {
                                    cell.Bounds = new System.Drawing.RectangleF(cell.Bounds.X, cell.Bounds.Y, cell.Bounds.Width, cell.Bounds.Height + 3);
                                } 
                            }
                          
                        }

                        // The page cell is added to the page row first, and its visibility and
                        // attributes are copied afterwards.
                        trow.Cells.Add((GrapeCity.QuaveRen.Document.Section.ITableCell)tc);

                        ((GrapeCity.QuaveRen.Document.Section.ITableCell)tc).Visible = icell.Visible;

                        tc.Attributes.Align = icell.Attributes.Align;
                        tc.Attributes.VAlign = icell.Attributes.VAlign;
                        tc.Attributes.ColSpan = icell.Attributes.ColSpan;
                        tc.Attributes.RowSpan = icell.Attributes.RowSpan;

                        // Use the with/height and padding attributes from the table to properly size the cell and table.
                        tc.Attributes.Width.Type = icell.Attributes.Width.Type;
                        tc.Attributes.Width.Value = icell.Attributes.Width.Value;

                        tc.Attributes.Height.Type = icell.Attributes.Height.Type;
                        tc.Attributes.Height.Value = icell.Attributes.Height.Value;

                        tc.Attributes.Border = icell.Attributes.Border;

                        tc.Bounds = icell.Bounds;

                        tc.Attributes.Padding.Top.Value = icell.Attributes.Padding.Top.Value;
                        tc.Attributes.Padding.Bottom.Value = icell.Attributes.Padding.Bottom.Value;
                        tc.Attributes.Padding.Left.Value = icell.Attributes.Padding.Left.Value;
                        tc.Attributes.Padding.Right.Value = icell.Attributes.Padding.Right.Value;

                        // SetResource ties the cell to the page, and then ctx.tag switches to
                        // tc.Page, so cell.Render receives the page cell's page. The page row is
                        // not put back into ctx.tag afterwards.
                        tc.SetResource(ctx.page);

                        ctx.tag = tc.Page;

                        cell.Render(ctx);
                    }
                }
                return true;
            }
            if (context is GraphicsRenderContext)
            {
                var ctx = context as GraphicsRenderContext;
                // In the graphics path every cell renders. The same square-cell scan runs, but its
                // outcome differs from the page path.
                foreach (IInternalTableCell cell in row.Cells)
                {
                    if (cell.Bounds.Width == cell.Bounds.Height)
                    {
                        bool upShapes = false;

                        foreach (System.Drawing.RectangleF rectangle in cell.OwnChildsRects())
                        {

                            // Here a child 1000 wide at the origin that fails the vertical test
                            // falls through to the ShapeControl lookup instead of growing the
                            // cell.
                            if (rectangle.Width == 1000 && rectangle.X == 0 && rectangle.Y == 0)
                            {
                                if (cell.Bounds.X == rectangle.X && rectangle.Y == (cell.Bounds.Height / 2) - (rectangle.Height / 2))
                                {
                                    upShapes = true;
                                    break;
                                }
                                else
                                {
                                    int shapeIndex = row.controls.IndexOf(cell);

                                    if (shapeIndex < row.controls.Count && shapeIndex >= 0)
                                    {
                                        GrapeCity.QuaveRen.Controls.WritableControl control = (GrapeCity.QuaveRen.Controls.WritableControl)row.controls[shapeIndex];

                                        if (control is GrapeCity.QuaveRen.Controls.ShapeControl)
                                        {
                                            upShapes = true;
                                            break;
                                        }
                                    }


                                }
                            }
                        }

                        if (upShapes == false)
                        {
                            // Moving Y up by 1.5 while adding 1.5 to Height keeps the bottom edge
                            // fixed and extends the cell upward. For example, (0, 2, 1, 1) becomes
                            // (0, 0.5, 1, 2.5), and the bottom stays at 3.
                            cell.Bounds = new System.Drawing.RectangleF(cell.Bounds.X, cell.Bounds.Y - 1.5f, cell.Bounds.Width, cell.Bounds.Height + 1.5f);
                        }
                    }

                    cell.Render(ctx);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Always returns false, whatever the context.
        /// </summary>
        bool ITableRender.CellRender(GrapeCity.QuaveRen.ITableCell cell, GrapeCity.QuaveRen.IRenderContext context)
        {
            return false;
        }
        #endregion

    }
}
