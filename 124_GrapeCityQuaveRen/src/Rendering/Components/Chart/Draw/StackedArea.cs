/*
 * Draws stacked area series on a categorical X axis by keeping a running total per category across
 * the visible series. Each series becomes a closed polygon. Its lower edge is the previous running
 * total, or the zero line for the first series, and its upper edge is the total after adding the
 * series' own values. The polygon is filled with the series backdrop and outlined with its line,
 * and every top point is recorded as a marker position. The 100% variant only sets the stacked-100
 * flag and reuses this drawing.
 */
using System;
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;
using Math = System.Math;
using Backdrop = GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Backdrop;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Draw
{
	/// <summary>
	/// Class for drawing stacked areas.
	/// </summary>
	internal class StackedArea : StackedBase
	{
		#region Overridden methods

		/// <summary>
		/// Draws stacked areas.
		/// </summary>
		/// <param name="device">Drawing device.</param>
		/// <param name="data">Source data.</param>
		protected override void drawStacked( DrawingDevice device, double[,] data )
		{
			CategoricalAxis axisX = Layer.AxisX as CategoricalAxis;
			NumericalAxis axisY = Layer.AxisY as NumericalAxis;
			float valueZeroY = axisY.ToWorldFromValue( 0 );
			float[] xValues = new float[itemCount];
			double[] currSum = new double[itemCount];
			for( int i = 0; i < itemCount; i++ )
			{
				currSum[i] = 0;
				float xMin, xMax;
				axisX.GetPointBounds( i + firstDataItem, out xMin, out xMax );
				// Each category is plotted at the center of its cell; i is relative to the first
				// drawn data item, so the axis is asked for i + firstDataItem.
				xValues[i] = ( xMin + xMax ) / 2;
			}

			// Data rows are indexed by this counter, which advances only for visible series, so a
			// hidden series consumes no row.
			int legendItemIndex = 0;
			SeriesView prevSeriesView = null;
			foreach( SeriesView seriesView in Layer.SeriesViews )
			{
				if( seriesView.Visible == false ) continue;

				using( new RegisteredDrawHelper( seriesView.ControlMouseHandler, device, new DrawParams( -1, axisX ) ) )
				{
					// The first polygon holds the n top points plus two zero-line corners; later
					// ones hold the previous top right to left and then the new top left to right,
					// e.g. 4 categories give 6 points and then 8.
					PointF[] polyPoints = new PointF[prevSeriesView == null ? itemCount + 2 : itemCount * 2];
					int pointIndex = 0;
					if( prevSeriesView == null )
					{
						polyPoints[pointIndex++] = new PointF( xValues[itemCount - 1], valueZeroY );
						polyPoints[pointIndex++] = new PointF( xValues[0], valueZeroY );
					}
					else
					{
						int i = itemCount;
						while( --i >= 0 )
							polyPoints[pointIndex++] = new PointF( xValues[i], axisY.ToWorldFromValue( currSum[i] ) );
					}

					// The previous top was read above, before this update, so these steps must
					// stay in this order.
					for( int j = 0; j < itemCount; j++ )
						currSum[j] += data[legendItemIndex, j];
					for( int i = 0; i < itemCount; i++ )
					{
						PointF pos = new PointF( xValues[i], axisY.ToWorldFromValue( currSum[i] ) );
						polyPoints[pointIndex++] = pos;
						putMarkerPosition( legendItemIndex, i, pos );
					}

					SeriesStyle seriesStyle = seriesView.Style as SeriesStyle;
					if( seriesStyle?.Backdrop != null )
					{
						float minY = float.MaxValue, maxY = float.MinValue;
						int maxIndex = -1;
						// Scans backwards with a strict comparison, so among equal largest Y
						// values the highest index is kept.
						int i = polyPoints.Length;
						while( --i >= 0 )
						{
							minY = Math.Min( minY, polyPoints[i].Y );
							if( maxY < polyPoints[i].Y )
							{
								maxY = polyPoints[i].Y;
								maxIndex = i;
							}
						}

						var pointsList = new PointF[polyPoints.Length];
						for( i = 0; i < polyPoints.Length; i++ )
						{
							// Rotates the outline to start at that point, e.g. 5 points with
							// maxIndex 3 give p3, p4, p0, p1, p2.
							pointsList[i] = polyPoints[( i + maxIndex ) % polyPoints.Length];
						}

						// The fill frame spans from the first to the last category center and over
						// the polygon's Y range.
						RectangleF backdropFrame = new RectangleF( xValues[0], minY, xValues[itemCount - 1] - xValues[0], maxY - minY );
						Backdrop backdrop = seriesStyle.Backdrop.GraphicsBackdrop;
						if( backdrop != null )
						{
							backdrop.IsInvertedY = true;
							backdrop.FitToRectangle( backdropFrame );
							device.DrawPolygon( backdrop, pointsList );
						}
					}

					var line = seriesStyle?.Line;
					if( line != null )
						device.DrawPolyline( line, polyPoints, true );
				}
				prevSeriesView = seriesView;
				legendItemIndex++;
			}
		}

		#endregion

		#region IBarLikeKind members

		/// <summary>
		/// Creates a legend item for the passed series view.
		/// </summary>
		/// <param name="seriesView">SeriesView for which a legend item will be created.</param>
		/// <returns>Created legend item.</returns>
		public override AbstractLegendItem[] CreateLegendItems( SeriesView seriesView )
		{
			StdLegendItem item = new StdLegendItem( StdLegendMarkers.Area, seriesView, seriesView.LegendText );
			return new AbstractLegendItem[] { item };
		}

		#endregion
	} // class StackedArea

	/// <summary>
	/// Class for drawing 100% stacked areas.
	/// </summary>
	internal sealed class StackedArea100Pct : StackedArea
	{
		#region Constructors

		/// <summary>
		/// Creates instance of a class.
		/// </summary>
		public StackedArea100Pct()
		{
			IsStacked100Pct = true;
		}

		#endregion
	} // class StackedArea100Pct
} // namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Draw
