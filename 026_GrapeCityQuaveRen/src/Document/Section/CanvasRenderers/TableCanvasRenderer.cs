/*
 * Draws a table. The context origin is first shifted to the table's top-left, and each row is
 * rendered through a CellPageRenderContext built on the same context. The table's border lines are
 * then drawn on top with their own pen. The renderState saved before the rows is restored after
 * them. The origin shift is undone in the outer finally, so later items are positioned as before.
 */
using System.Security;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Drawing2D;
using System.Collections;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Drawing.Gdi;

namespace GrapeCity.QuaveRen.Document.Section.CanvasRenderers
{
	/// <summary>
	/// Summary description for TableCanvasRenderer.
	/// </summary>
	internal sealed class TableCanvasRenderer : CanvasRenderer<Table>
	{
		protected override void RenderImpl(RenderContext context, Table canvas)
		{
			var crc = new CellPageRenderContext( context );
			var rowCol = canvas.BaseTable.Rows;
			Row r;
			int count = rowCol.Count;

			try
			{
				// adjust origin coordinates because
				// set the origin to top-left corner of the textbox
				context.origin.X += canvas.Bounds.X;
				context.origin.Y += canvas.Bounds.Y;

				RenderContextState saved = context.renderState;

				for( int row = 0; row < count; row++ )
				{
					r = rowCol[row] as Row;

					// Each cell's page gets the table page's user preferences before its row is
					// rendered.
					foreach( PageCell cell in r.Cells )
						cell.Page.UserPreferences = canvas.Page.UserPreferences;

					// rendering by row object 2002/10/04
					r.Render( crc );
				}
				context.renderState = saved;

				// drawing the borderlines
				Graphics gdi = context.Graphics;
				// On screen, border coordinates and widths are multiplied by the DPI, and when
				// printing by 100. For example, a point at X 1.5 with origin X 0.5 on a 96-DPI
				// screen lands at 144 + 48 = 192, and at 200 when printing.
				float xcoord_x = gdi.DpiX;
				float ycoord_y = gdi.DpiY;
				PointF start = PointF.Empty;
				PointF end = PointF.Empty;
				float offsetX_X = context.origin.X * ( context.Printing ? 100 : xcoord_x );
				float offsetY_Y = context.origin.Y * ( context.Printing ? 100 : ycoord_y );
				// changed 2003/03/19
				Pen borderpen = new Pen( Color.Black );
				// The smoothing mode is changed only for the border lines and is restored in the
				// finally below.
				SmoothingMode sm = gdi.SmoothingMode;
				try
				{
					// Square caps extend each line end by half the pen width, so border lines that
					// meet at corners overlap instead of leaving gaps.
					borderpen.SetLineCap(	LineCap.Square, LineCap.Square, DashCap.Flat );
					gdi.SmoothingMode = SmoothingMode.HighQuality;

					BorderLine bl;
					ArrayList bls = canvas.BaseTable.BorderLines;
					count = bls.Count;

					for( int idx = 0; idx < count; idx++ )
					{
						bl = bls[idx] as BorderLine;

						start.X = bl.StartPoint.X * ( context.Printing ? 100 : xcoord_x );
						start.Y = bl.StartPoint.Y * ( context.Printing ? 100 : ycoord_y );

						start.X += offsetX_X;
						start.Y += offsetY_Y;

						end.X = bl.EndPoint.X * ( context.Printing ? 100 : xcoord_x );
						end.Y = bl.EndPoint.Y * ( context.Printing ? 100 : ycoord_y );

						end.X += offsetX_X;
						end.Y += offsetY_Y;

						borderpen.Color = bl.Color;
						// Pen width always uses the horizontal factor, including for vertical
						// lines.
						borderpen.Width = bl.Thickness * ( context.Printing ? 100 : xcoord_x );
						borderpen.DashStyle = bl.Style;

						gdi.DrawLine( borderpen, start, end );
					}
				}
				finally
				{
					// changed line borders 2003/03/19
					gdi.SmoothingMode = sm;
					borderpen.Dispose();
				}
			}
			finally
			{
				// restore the original coordinate
				context.origin.X -= canvas.Bounds.X;
				context.origin.Y -= canvas.Bounds.Y;
			}
		}
	}
}
