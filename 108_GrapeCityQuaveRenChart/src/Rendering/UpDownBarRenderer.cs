using System;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Graphics;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	/// <summary>
	/// Renders up and down bars between consecutive data points.
	/// </summary>
	internal class UpDownBarRenderer : BarRendererBase
	{
		const float GAP = 0.1f;

		//========================= construction and init

		public UpDownBarRenderer(SeriesLayer layer) : base(layer, false) {}
		protected UpDownBarRenderer(SeriesLayer layer, bool stacked) : base(layer, stacked) {}

		//========================= overrides

		protected override void DrawBars(
			ChartRendererBase renderer, LegendItem3 series, int seriesIndex, ref PointSink points)
		{
			ISeriesRange ds = series.fiw;
			var axis = fmh.PrimaryAxis;

			int startPos, endPos, dsc = ds.LastIndex;
			axis.GetOffsets(out startPos, out endPos);

			// A negative start offset shortens the visible window by the same amount before
			// clamping to the first value.
			if (startPos < 0)
			{
				endPos += startPos;
				startPos = 0;
			}
			// The window cannot run past the last index of the series; with fewer than two
			// positions there is no pair to draw.
			endPos = Math.Min (endPos, dsc - startPos);
			if (endPos < 2) return;

			System.Collections.ArrayList all =	new System.Collections.ArrayList();

			float max, my = max = (float)ds[startPos];
	
			for (int i=1; i<endPos; i++)
			{ 
				float y = (float)ds[startPos + i]; 
				Direction direction;

				// my and max carry the previous bar's edges; an upswing moves the old top to max
				// and the new value to my, a downswing the reverse.
				if (y > my)
				{
					direction = Direction.Upswing;
					max = my;
					my = y;
				}
				else
				{
					direction = Direction.Downswing;
					my = max;
					max = y;
				}

				//
				// Dimensions
				// Сomputing chunk position
				// The gap is 0.1 between chunks
				// 

				float xStart, xEnd;
				
				// Bar i spans the category of the earlier value of its pair, so it uses index
				// startPos + i - 1.
				axis.GetLabelBounds (startPos + i-1, out xStart, out xEnd);  

				// The bar is inset by GAP on the left and is 0.8 of the category wide, leaving 0.1
				// on each side; a 50 wide category gives x = xStart + 5 and w = 40.
				float x = xStart + (xEnd - xStart) * GAP;

				// y1 and y2 swap as negative sold heights
				// we running from up to bottom all Y coordinates
				//
				float y1 = fmh.SecondaryAxis.ValueToPosition (max);  // up
				float w = (xEnd - xStart) * 0.8f;
				// y2 is a height measured from y1 and can be negative when my maps above max.
				float y2 = fmh.SecondaryAxis.ValueToPosition (my) - y1; //down

				System.Drawing.RectangleF rectf =
					new System.Drawing.RectangleF (
					x, y1, w, y2);

				// Bars one pixel wide or less are skipped, but their center is still recorded for
				// labels.
				if (w > 1)	// 0 and 1 is to slow in rendering
				{		// smth under 1 looks weird anyway so going with *1.
					
						RenderItem mbull = this.CreateBarMarker (
							rectf, direction, series.fjb);

						if (mbull != null) all.Add (mbull);
				} 

				System.Drawing.PointF center =
					new System.Drawing.PointF (x + w / 2,
					y1 +  y2 / 2);
				points.dsz (seriesIndex, i, center);  
			
			}
			// stamping

			this.dph (all, renderer);

			using (new ChartUtilities.MouseHandlerScope(series.fis, renderer,  
				new DrawParams (-1, axis)))
				renderer.DrawItems(all);
		}
		/// <summary>
		/// Создавать стержни с этим методом
		/// </summary>
		protected virtual RenderItem CreateBarMarker(System.Drawing.RectangleF bounds, Direction direction,	
			ChartObjectBase style)
		{
			var f = style as	UpDownSeries;

			Backdrop bd = direction == Direction.Downswing ?
				f.fij: f.fii;

			// A style without a backdrop falls back to a fixed colour per direction.
			if (bd == null) bd = DefaultBackdrop(direction);
			else if (bounds.Height > 0)
			{				  	// trick: all that's important is the ky of coordinates
				// The shared backdrop is cloned so fitting it to this bar does not change the
				// style used by other bars.
				bd = bd.Clone () as Backdrop;
				bd.ede = true;
				bd.FitToRectangle (bounds);
			}

			return new RectangleShape(f.fih, bd, bounds);
		}
		protected static Backdrop DefaultBackdrop(Direction direction)
		{
			return new Backdrop(direction == Direction.Downswing ?
				System.Drawing.Color.Coral :
				System.Drawing.Color.Blue);
		}

		public override LegendMarker[] GetLegendMarkers(LegendItem3 series)
		{
			// Two legend markers are returned, up first and down second, each with the same
			// default backdrop as the bars.
			UpDownSeries knd = (UpDownSeries)series.fjb;
			return this.dpi (
				StdLegendMarkers.Bar, 
				knd.fih,
				new BackdropElement (knd.fii == null ? DefaultBackdrop (Direction.Upswing) : knd.fii), 

				StdLegendMarkers.Bar, 
				knd.fih,
				new BackdropElement(knd.fij == null? DefaultBackdrop (Direction.Downswing): knd.fij),
				PlotBase.dqj (series));
		}
	}
}
