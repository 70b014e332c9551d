using System;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Graphics;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	/// <summary>
	/// Area diagram model. Designed for rendering areas.
	/// </summary>
	internal class AreaRenderer : SeriesRendererBase
	{
		#region === Construction and init ==================================

		public AreaRenderer(SeriesLayer layer) : base(layer, false) {}
		protected AreaRenderer(SeriesLayer layer, bool stacked) : base(layer, stacked) {}

		#endregion

		#region === Basic functionality ====================================  

		protected override void DrawAreas(
			ChartRendererBase renderer, double[,] data, 
			ref PointSink points)
		{ 
			//
			// Read data
			// Prepare space in array for correct work
			//
			AxisLabelLayout categoryAxis = ((PlotBase)this).fmh.PrimaryAxis as AxisLabelLayout;
			LogarithmicAxisScale valueAxis = ((PlotBase)this).fmh.SecondaryAxis as LogarithmicAxisScale;

			int startPos, endPos;
			categoryAxis.GetOffsets (out startPos, out endPos);
	               
			// Position of value zero is the baseline the first area is closed against.
			float minY = valueAxis.ValueToPosition(0);	// zero level
				float[]	xc = new float[this.dhz];
			double[] values = new double[this.dhz];

			// compute the x coordinate for our array
			for (int i=0; i< this.dhz; i++)
			{
				values[i]=0;
				
				float x1, x2; 
				categoryAxis.GetLabelBounds (i + startPos, out x1, out x2);

				// Each point sits at the middle of its category.
				xc[i] = 0.5f*(x1 + x2);

			}
			//
			// Run through lines that we need to draw
			// and count points on every line
			//
			int k = 0;
			LegendItem3 prevs = null;

			foreach (LegendItem3 series in this.__n67659e1d72f97ccb643adc44())
			{
				//
				// Create a polyline - as independent area contour
				// Last existence of this polyline provides rendering
				// on a drawing area
				// In drawing, on each line draws union of two contours -
				// previous K and current one
				//
				if (series.fis != null) renderer.OnFlush();

				// The first area needs its dhz points plus two baseline corners; later areas need
				// the previous top edge reversed plus the new one, 2 * dhz points.
				System.Drawing.PointF[] pc = 
					new System.Drawing.PointF[prevs == null? 
				    this.dhz + 2: this.dhz * 2];	// prepare for overflow

				int cureC = 0;
				if (prevs == null )// first raw always something very simple
				{
					// Baseline corners go right to left so the contour closes into the forward
					// line.
					pc[cureC++]=new System.Drawing.PointF(xc[this.dhz-1], minY);  
					pc[cureC++]=new System.Drawing.PointF(xc[0], minY);  

				}
				else
				{
					// building background now.
					// left to right
					for (int x = this.dhz; --x>=0; )
						pc[cureC++] =  
							new System.Drawing.PointF(xc[x],
							valueAxis.ValueToPosition(values[x]));
				}

				//
				// Next is the line (x,y)
				//
				for (int u = 0; u < this.dhz; u++)
					values[u] += data[k, u];

 				// values holds running totals, so each area is drawn on top of all earlier series.
 				for (int x = 0; x < this.dhz; x++)
				{
					System.Drawing.PointF point = 
						new System.Drawing.PointF(xc[x],
						valueAxis.ValueToPosition(values[x]));

					pc[cureC++] = point; // forward line

					// remember point
					points.dsz (k, x, point);
				}
                
				//
				// Drawing ==> fill it all with surfaceses ...
				//

				ChartObjectBase style = series.fjb;

				if ( style is LineStyle3  )
				{				
					LineStyle3 r  = style as LineStyle3;
					if (r.Fill != null)
					{
						// my is the smallest Y and my1 the largest; startpos is the point with the
						// largest Y, found scanning from the end so the first such index wins.
						float my = Single.MaxValue;
						float my1 = Single.MinValue;
						
						int startpos =-1;
						
						for (int j = pc.Length;--j >= 0; )
						{
							my = Math.Min (my, pc[j].Y);
							if (my1 < pc[j].Y)
							{
								my1 = pc[j].Y;
								startpos = j;
							} 
						}
						System.Drawing.PointF[] pd = new
							System.Drawing.PointF [pc.Length];

						// The polygon is rotated to start at its largest Y point before filling.
						for (int j = 0; j < pc.Length; j++)
							pd[j] = pc[(j + startpos) % pc.Length];		

						// 
						// Transforming coordinates
						// 
						System.Drawing.RectangleF xc1 = new
							System.Drawing.RectangleF (
							xc[0], my,
							xc[this.dhz - 1]-xc[0], my1-my);

						// convert and stamp transformer						
						Backdrop wd  = r.Fill.Backdrop;
 
						if (wd != null )
						{
							wd.ede = true;
							// The fill is fitted to the area's own bounding box, from the first to
							// last category and from my to my1.
							wd.FitToRectangle (xc1);
							renderer.FillPolygon (wd, pd);
						}
					}
				
					if (r.Line != null)
					{
						// outline this area
						renderer.DrawPolyline (r.Line, pc, true);					
					}
				}

				
				// put this mycollectio into drawing
				if (series.fis != null)
					renderer.OnRegisterMouseHandler(
						series.fis,
						new DrawParams (-1, categoryAxis));
				
				// k indexes rows of data and point slots, so it must advance once per series in
				// step with the enumeration.
				prevs = series; k++; // *next line*
			}
		}
		#endregion

		#region === Legend definition ======================================

		public override LegendMarker[] GetLegendMarkers(LegendItem3 series)
		{
			return this.dqh (series, StdLegendMarkers.Area);
		}
		#endregion
	}
}
