/*
 * Renders a laid-out table in one of two ways, chosen by the type of render context. For a
 * PagesRenderContext it creates a PageTable on the page and copies the table's size, padding,
 * spacing, summary, border and rules onto it. It then draws the outer border and adds one page row
 * per laid-out row, letting each source row render into that row; RowRender adds one PageCell per
 * WPTableCell. The context's tag carries the current target between the two methods. For a
 * GraphicsRenderContext the rows paint directly and the table border is painted after them.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Border;
using GrapeCity.QuaveRen.Core.Document.JaldaFen.Table;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Core.Document;
using GrapeCity.QuaveRen.Controls.Table;

namespace DataDynamics.EvviRio
{
	internal sealed class WPTableRender : ITableRender
	{
		#region ITableRender Members
		bool ITableRender.TableRender(BaseTable table, IRenderContext context)
		{
			if (context is PagesRenderContext wpcontext)
			{
				RectangleF bounds=wpcontext.bounds;
				// The clip saved here is restored just before returning true, so clipping changes
				// made while the rows render do not leak to later page content.
				wpcontext.page.SaveClip();
				PageTable tb=wpcontext.page.DrawTable(bounds);
				// Layout stays suspended while attributes and rows are added and resumes once,
				// after the last row.
				tb.SuspendLayout();
				
				tb.Attributes.Width.Type	=table.Attributes.Width.Type;
				tb.Attributes.Width.Value	=table.Attributes.Width.Value;
				tb.Attributes.Height.Type	=table.Attributes.Height.Type;
				tb.Attributes.Height.Value	=table.Attributes.Height.Value;
				tb.Attributes.CellPadding.Top.Value		=table.Attributes.CellPadding.Top.Value;
				tb.Attributes.CellPadding.Left.Value	=table.Attributes.CellPadding.Left.Value;
				tb.Attributes.CellPadding.Bottom.Value	=table.Attributes.CellPadding.Bottom.Value;
				tb.Attributes.CellPadding.Right.Value	=table.Attributes.CellPadding.Right.Value;
				tb.CellSpacing		=table.CellSpacing;
				tb.Summary			=table.Summary;

				// Takes the first row whose Visible flag is set; hidden leading rows are skipped,
				// and if no row is visible firstRow stays null.
				WPTableRow firstRow=null;
				foreach (WPTableRow row in table.Rows)
				{
					if (row.Visible)
					{
						firstRow=row;
						break;
					}
				}
				// For non-HTML tables the table border is replaced by the first visible row's
				// border before being copied to the page table and drawn; HTML tables keep their
				// own border, as does a table with no visible row.
				if (!((WPTable)table).IsHTMLTable && firstRow != null)
				{
					table.Border=firstRow.Border;
				}

				tb.Border	=table.Border;

				// The border rectangle is the table bounds inflated by the border, then moved by
				// the page offset; each side's width comes from the table's BorderWidth.
				RectangleF  borderBounds=table.Border.InflateInches(DeviceInfo.Default,table.Bounds);
				borderBounds.Offset(wpcontext.pageOffset);
				float  top=((WPTable)table).BorderWidth.Top;
				float  left=((WPTable)table).BorderWidth.Left;
				float  bottom=((WPTable)table).BorderWidth.Bottom;
				float  right=((WPTable)table).BorderWidth.Right;
				wpcontext.page.DrawBorder(table.Border,borderBounds,top,left,bottom,right);
				tb.Rules	=table.Rules;
				int rowsCount=table.Rows.Count;
				for (int i=0;i<rowsCount;++i)
				{
					WPTableRow newRow=new WPTableRow();

					Row row=table.Rows[i];

					// A page row is created only for indexes that also exist in LayoutRows, so a
					// table with 5 rows but 3 layout rows adds and renders only the first 3; a
					// null layout row still adds a row, keeping its default height.
					if (table.LayoutRows.Count != 0 && i<table.LayoutRows.Count )
					{
						LayoutRow  layoutRow=(LayoutRow)table.LayoutRows[i];
						if (layoutRow != null)
						{
							newRow.Height=layoutRow.ActualHeight;
						}
						tb.Rows.Add(newRow);
						// RowRender reads tag as the page row to fill, so tag must point at this
						// new row before the source row renders.
						wpcontext.tag=newRow;
						((WPTableRow)row).Render(wpcontext);
					}
				}
				tb.ResumeLayout();
				wpcontext.page.RestoreClip();
				return true;

			}
			else if (context is GraphicsRenderContext gcontext)
			{
				GraphicsRenderContext grcontext=context as GraphicsRenderContext;
				foreach (object o in table.Rows)
				{
					((WPTableRow)o).Render(context);
				}
				// The X of the bounds is clamped to zero before the graphics offset is applied, so
				// a table laid out at a negative X has its border drawn from the left edge.
				RectangleF rf=table.Bounds;
				if (rf.X < 0.0) rf.X = 0;
				rf.Offset(grcontext.Offset);
				table.Attributes.Border.Render(grcontext.Graphics,rf);
				return true;
			}
			return false;
		}

		bool ITableRender.RowRender(Row row,IRenderContext context)
		{
			if (context is PagesRenderContext prc)
			{
				// The target page row is read once from tag; the loop below later overwrites tag,
				// so it must not be read again.
				Row pr=(Row)prc.tag;

				foreach (IInternalTableCell item in row.Cells)
				{
					// Cells that are not WPTableCell get no PageCell and are skipped.
					ITableCell cell=item as WPTableCell;
					if (cell != null)
					{
						PageCell newcell=new PageCell();
						pr.Cells.Add(newcell);
						((ITableCell)newcell).Visible=cell.Visible;

						newcell.Attributes.Align		=cell.Attributes.Align;
						newcell.Attributes.VAlign		=cell.Attributes.VAlign;
						newcell.Attributes.ColSpan		=cell.Attributes.ColSpan;
						newcell.Attributes.RowSpan		=cell.Attributes.RowSpan;
						newcell.Attributes.Width.Type	=cell.Attributes.Width.Type;
						newcell.Attributes.Width.Value	=cell.Attributes.Width.Value;
						newcell.Attributes.Height.Type	=cell.Attributes.Height.Type;
						newcell.Attributes.Height.Value	=cell.Attributes.Height.Value;
						newcell.Attributes.Border		=cell.Attributes.Border;
						newcell.Bounds					=cell.Bounds;
						newcell.Attributes.Padding.Top.Value	=cell.Attributes.Padding.Top.Value;
						newcell.Attributes.Padding.Bottom.Value	=cell.Attributes.Padding.Bottom.Value;
						newcell.Attributes.Padding.Left.Value	=cell.Attributes.Padding.Left.Value;
						newcell.Attributes.Padding.Right.Value	=cell.Attributes.Padding.Right.Value;

						// After the cell takes the page as a resource, tag is switched to the
						// cell's own page, so the cell content renders into that cell.
						newcell.SetResource(prc.page);
						prc.tag=newcell.Page;

						((WPTableCell)item).Render(prc);
					}
		
				}
				return true;
            }
            else if (context is GraphicsRenderContext context1)
            {
                foreach (WPTableCell cell in row.Cells)
					cell.Render(context1);
                return true;
            }
            return false;
		}

		bool ITableRender.CellRender(ITableCell cell,IRenderContext context)
		{
			// Always returns false; in this class cells render only through RowRender, which calls
			// each WPTableCell's Render.
			return false;
		}
		#endregion

	}
}
