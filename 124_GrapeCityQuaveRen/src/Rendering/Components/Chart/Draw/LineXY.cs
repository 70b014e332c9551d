/*
 * Renders XY line charts in which every point takes its X and Y from two paired data series, so
 * points are placed by value rather than by category. Draw sizes the marker table from the visible
 * series and then draws each of them with a consecutive index. Layer markers are drawn last, on
 * top. Each series becomes polylines that break at missing values, and subclasses can change how
 * the shape is built and drawn.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Draw
{
	internal class LineXY : Renderer
	{
		/// <summary>
		/// These fields are set only for the duration of Draw and are cleared to null afterwards.
		/// </summary>
		protected Axis axisX;
		protected Axis axisY;

		public override void Draw( DrawingDevice device )
		{
			axisX = Layer.AxisX;
			axisY = Layer.AxisY;

			// Only visible series count here, so seriesNo in drawSeriesView runs 0..n-1 over
			// visible series only.
			int seriesCount = 0;
			int maxItemCount = 0;
			foreach ( SeriesView sv in Layer.SeriesViews )
			{
				if ( sv.Visible )
				{
					maxItemCount = System.Math.Max( maxItemCount, sv.Series.Count );
					seriesCount++;
				}
			}
			initMarkerPositions( seriesCount, maxItemCount );

			int i = 0;
			foreach ( SeriesView sv in Layer.SeriesViews )
			{
				if ( sv.Visible )
				{
					drawSeriesView( device, sv, i++ );
				}
			}
			drawLayerMarkers( device, Layer );

			axisX = null;
			axisY = null;
		}

		/// <summary>
		/// Both SeriesSet[0] (X) and SeriesSet[1] (Y) are read by index up to Series.Count.
		/// </summary>
		protected void drawSeriesView( DrawingDevice device, SeriesView seriesView, int seriesNo )
		{
			int count = seriesView.Series.Count;
			if ( count <= 0 )
				return;
			// This check runs only after an empty series has already returned, so an empty series
			// never throws.
			if ( seriesView.SeriesSet.Count < 2 )
			{
				throw new InvalidOperationException( "You should specify at least two series in the series view for this chart type" );
			}
			SeriesDataProxy valueX = seriesView.SeriesSet[0];
			SeriesDataProxy valueY = seriesView.SeriesSet[1];

			List<PointF> linePoints = new List<PointF>();

			Shape lineShape = GetLineGraphicsShape( seriesView.Style );

			for ( int i = 0; i < count; i++ )
			{
				// A null in either X or Y ends the current run: with a null at index 2 of 0..4,
				// the runs [0,1] and [3,4] are drawn separately, and no marker is placed for index
				// 2.
				if ( valueX.IsNull( i ) || valueY.IsNull( i ) )
				{
					// Missing value: stop polyline and draw it
					if ( linePoints.Count > 0 )
					{
						using ( RegisteredDrawHelper dh = new RegisteredDrawHelper( seriesView.ControlMouseHandler, device ) )
						{
							DrawLineSegment( device, lineShape, linePoints.ToArray() );
						}
					}
					linePoints.Clear();
					continue;
				}

				PointF p = new PointF( axisX.ToWorldFromValue( valueX[i] ),
					axisY.ToWorldFromValue( valueY[i] ) );

				putMarkerPosition( seriesNo, i, p );
				linePoints.Add( p );
			}
			// Flushes the run that is still open when the data ends without a trailing null.
			if ( linePoints.Count > 0 )
			{
				using ( RegisteredDrawHelper dh = new RegisteredDrawHelper( seriesView.ControlMouseHandler, device ) )
				{
					DrawLineSegment( device, lineShape, linePoints.ToArray() );
				}
			}
		}

		/// <summary>
		/// Creates the shape used to draw the line segments of a series.
		/// </summary>
		/// <param name="style">The style of the series to be drawn</param>
		/// <returns>The line shape</returns>
		protected virtual Shape GetLineGraphicsShape( SeriesStyleBase style )
		{
			SeriesStyle lineStyle = style as SeriesStyle;
			Polyline pl = new Polyline();
			if ( lineStyle != null )
				pl.LineStyle = lineStyle.Line;
			return pl;
		}

		/// <summary>
		/// A run with a single point draws no line, although its marker position was still
		/// recorded.
		/// </summary>
		protected virtual void DrawLineSegment( DrawingDevice device, Shape lineShape, PointF[] points )
		{
			Polyline pl = lineShape as Polyline;
			if ( points.Length > 1 && pl.LineStyle != null )
			{
				pl.Points = points;
				device.Draw( pl );
			}
		}

		/// <summary>
		/// Series 0 supplies X and series 1 supplies Y and the value; two series are needed, and
		/// every other index yields -1.
		/// </summary>
		public override int SeriesIndex( SeriesIndexes idx )
		{
			int ret = -1;
			switch ( idx )
			{
				// Data
				case SeriesIndexes.Count:
					ret = 2;
					break;
				case SeriesIndexes.Value:
					ret = 1;
					break;

				// Labels
				case SeriesIndexes.XValue:
					ret = 0;
					break;
				case SeriesIndexes.YValue:
					ret = 1;
					break;
				default:
					break;
			}
			return ret;
		}

		public override AbstractLegendItem[] CreateLegendItems( SeriesView seriesView )
		{
			StdLegendItem li = new StdLegendItem( StdLegendMarkers.Line, seriesView, seriesView.LegendText );
			return new AbstractLegendItem[] { li };
		}

		public override bool IsAxisRanged
		{
			get
			{
				return false;
			}
		}
	}
}
