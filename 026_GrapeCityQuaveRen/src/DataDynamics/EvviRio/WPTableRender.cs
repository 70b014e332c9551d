/*
 * Renders a table in one of two ways, picked by the context's runtime type. For a
 * PagesRenderContext it builds a PageTable on the page and copies table, row and cell attributes
 * into new Row and PageCell objects. It hands work downward through rc.tag, which carries the
 * current page row into RowRender and then each cell's page into that cell's Render. For a
 * GraphicsRenderContext it renders rows and cells directly and draws the table border last.
 */
namespace DataDynamics.EvviRio
{
	using System;
	using System.Drawing;
	using GrapeCity.QuaveRen.Controls;
	using GrapeCity.QuaveRen.SectionReportModel;
	using GrapeCity.QuaveRen.Document.Section;
	using GrapeCity.QuaveRen.Controls.Table;

	sealed class WPTableRender: ITableRender
	{
		#region ITableRender Members

		public bool TableRender( BaseTable table, IRenderContext context )
		{
			if (context is PagesRenderContext)
			{
				// Get render data
				PagesRenderContext rc = (PagesRenderContext) context;
				RectangleF rect = rc.bounds;

				// Draw
				rc.page.SaveClip();
			
				table.Border.InflateInches( rc.cache.Graphics, rect );
				PageTable pageTable = rc.page.DrawTable( rect );
				// The page table stays suspended while rows are added.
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

				WPTableRow firstVisibleRow = null;
				foreach( WPTableRow row in table.Rows )
				{
					if (row.Visible)
					{
						firstVisibleRow = row;
						break;
					}
				}

				// Non-HTML tables take the first visible row's border. This assignment changes the
				// source table itself, so later uses of table.Border see the row's border; with no
				// visible row the table keeps its own.
				if (!((WPTable)table).IsHTMLTable && firstVisibleRow != null)
					table.Border = firstVisibleRow.Border;

				pageTable.Border = table.Border;

				// The outline is drawn around the table's own bounds, inflated by its border and
				// shifted by the page offset, rather than around the render rectangle.
				RectangleF tableBounds = table.Border.InflateInches( rc.cache.Graphics, table.Bounds );
				tableBounds.Offset(rc.pageOffset);

				float top = ((WPTable)table).BorderWidth.Top;
				float left = ((WPTable)table).BorderWidth.Left;
				float bottom = ((WPTable)table).BorderWidth.Bottom;
				float right = ((WPTable)table).BorderWidth.Right;
				rc.page.DrawBorder(table.Border, tableBounds, top, left, bottom, right);

				pageTable.Rules = table.Rules;

				int rowCount = table.Rows.Count;

				for(int i=0;i<rowCount;i++)
				{
					Row row = new Row();
					Row pageRow = (Row)table.Rows[i];
					// A row with no matching entry in LayoutRows gets no page row and is not
					// rendered, so the page table can hold fewer rows than the source.
					if (table.LayoutRows.Count == 0 || i >= table.LayoutRows.Count) 
						continue;

                    if (table.LayoutRows[i] is LayoutRow layoutRow)
                    {
                        row.Height = layoutRow.ActualHeight;
                    }

                    pageTable.Rows.Add(row);
					// RowRender reads rc.tag as the page row to fill and leaves it pointing at the
					// last cell's page, so it has to be set again before every row.
					rc.tag = row;

					pageRow.Render(rc);
				}

				// Pairs with the SuspendLayout above. The clip saved before drawing is restored
				// only after the last row.
				pageTable.ResumeLayout();
				rc.page.RestoreClip();
				return true;
			}

			if (context is GraphicsRenderContext)
			{
				GraphicsRenderContext rc = context as GraphicsRenderContext;

				foreach( WPTableRow row in table.Rows )
				{
					row.Render( context );
				}

				RectangleF br = table.Bounds;
				// A negative X is clamped to 0 before the offset is applied; for X -0.2 and an
				// offset X of 1, the border starts at 1.
				if (br.X < 0)
					br.X = 0;
				br.Offset( rc.Offset );

				table.Attributes.Border.Render(rc.Graphics, br);


				return true;
			}

			return false;
		}

		/// <summary>
		/// Expects rc.tag to hold the page Row created by TableRender. Each ITableCell gets a
		/// PageCell appended to that row, with alignment, spans, size, border, bounds and padding
		/// copied over.
		/// </summary>
		public bool RowRender( Row row, IRenderContext context )
		{
			if (context is PagesRenderContext)
			{
				PagesRenderContext rc = (PagesRenderContext) context;
				Row rCurrent = (Row) rc.tag;

				foreach( IInternalTableCell cell in row.Cells )
				{
					ITableCell t = cell as ITableCell;
					// Cells that are not ITableCell get no PageCell and are not rendered on this
					// path.
					if (t == null)
						continue;

					PageCell pageCell = new PageCell();
					rCurrent.Cells.Add(pageCell);
					((ITableCell)pageCell).Visible = t.Visible;

					pageCell.Attributes.Align = t.Attributes.Align;
					pageCell.Attributes.VAlign = t.Attributes.VAlign;
					pageCell.Attributes.ColSpan = t.Attributes.ColSpan;
					pageCell.Attributes.RowSpan = t.Attributes.RowSpan;
					pageCell.Attributes.Width.Type = t.Attributes.Width.Type;
					pageCell.Attributes.Width.Value = t.Attributes.Width.Value;
					pageCell.Attributes.Height.Type = t.Attributes.Height.Type;
					pageCell.Attributes.Height.Value = t.Attributes.Height.Value;
					pageCell.Attributes.Border = t.Attributes.Border;

					pageCell.Bounds = t.Bounds;

					pageCell.Attributes.Padding.Top.Value = t.Attributes.Padding.Top.Value;
					pageCell.Attributes.Padding.Bottom.Value = t.Attributes.Padding.Bottom.Value;
					pageCell.Attributes.Padding.Left.Value = t.Attributes.Padding.Left.Value;
					pageCell.Attributes.Padding.Right.Value = t.Attributes.Padding.Right.Value;

					pageCell.SetResource(rc.page);

					rc.tag = pageCell.Page;
					cell.Render( rc );
				}

				return true;
			}
			else if (context is GraphicsRenderContext)
			{
				GraphicsRenderContext rc = context as GraphicsRenderContext;
				foreach( IInternalTableCell cell in row.Cells )
				{
					cell.Render( rc );
				}
				return true;
			}

			return false;
		}

		public bool CellRender(ITableCell cell, IRenderContext context)
		{
			return false;
		}
		#endregion
	}
}
