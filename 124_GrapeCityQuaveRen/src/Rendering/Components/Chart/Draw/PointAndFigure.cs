/*
 * Draws a point-and-figure chart from a high series and a low series, one column per data item.
 * Each column is split into a number of boxes given by the value range divided by the box size.
 * Successive columns alternate between crosses (uptrend) and circles (downtrend). Columns are
 * collected as shapes, passed through the base class's optional sort, and then drawn.
 */
using System;
using System.Collections;
using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Draw
{
	internal class PointAndFigure : PriceChangeFinacialBase
	{
		private const float GAP = 0.1f;

		/// <summary>
		/// Passing false turns off shape sorting, so SortShapes leaves the columns in data order.
		/// </summary>
		public PointAndFigure()
			: base( false )
		{
		}

		/// <summary>
		/// Series 0 and 1 hold the values, so two are required; the optional series at index 2 maps
		/// each column to its source item index.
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
				// Data
				case SeriesIndexes.Value:
				case SeriesIndexes.YValue:
					ret = 0;
					break;
				case SeriesIndexes.DataPointIndex:
					ret = 2;
					break;
				default:
					break;
			}
			return ret;
		}

		/// <summary>
		/// Value and YValue span both series 0 and 1, while every other index is resolved by the
		/// base class.
		/// </summary>
		public override int[] SeriesIndexA( SeriesIndexes idx )
		{
			if ( idx == SeriesIndexes.Value || idx == SeriesIndexes.YValue )
			{
				return new int[] { 0, 1 };
			}
			return base.SeriesIndexA( idx );
		}

		protected override void drawSeriesView( DrawingDevice device, SeriesView seriesView, int seriesNo )
		{
			// d1 is read as the high of each column and d2 as the low.
			ISeriesDataProvider d1 = seriesView.SeriesSet[0];
			ISeriesDataProvider d2 = seriesView.SeriesSet[1];
			// The index series is used only when SeriesSet has more than two entries; otherwise
			// the loop index serves as the item index.
			ISeriesDataProvider idxProv = seriesView.SeriesSet.Count > SeriesIndex( SeriesIndexes.DataPointIndex ) ?
				seriesView.SeriesSet[SeriesIndex( SeriesIndexes.DataPointIndex )] : null;
			float boxSize = ( seriesView.Style as SeriesStylePointAndFigure ).BoxSize;
			ArrayList shapes = new ArrayList();

			bool uptrend = true;
			for ( int i = 0; i < d1.Count; i++ )
			{
				float left, right;
				int realIndex = firstDataItem + i;
				Layer.AxisX.GetPointBounds( realIndex, out left, out right );

				// 1st place a line between the min and max values, to make sure 
				// consecutive boxes can be in a line
				double min = d2[i];
				double max = d1[i];
				// Only the first column is corrected: if its low exceeds its high the two are
				// swapped and the chart starts in a downtrend, and later columns are taken as
				// given.
				if ( i == 0 && min > max )
				{
					// For the first box, the min must be below the max
					// otherwise put it in a low trend
					double tmp = max;
					max = min;
					min = tmp;
					uptrend = false;
				}
				// bounds starts at the world Y of the low value and its height is the world
				// distance from low to high, so the height can be negative depending on the axis
				// direction.
				float yMax = Layer.AxisY.ToWorldFromValue( min );
				float yMin = Layer.AxisY.ToWorldFromValue( max ) - yMax;
				RectangleF bounds = new RectangleF( left, yMax, right - left, yMin );

				// Build a Shape
				int figureNum = Convert.ToInt32( System.Math.Round( ( max - min ) / boxSize ) );
				Shape shape = CreateShapeBox( bounds, uptrend ? Direction.Uptrend : Direction.Downtrend, figureNum, seriesView );
				if ( shape != null )
				{
					int valueIndex = idxProv != null ? (int)idxProv[i] : i;
					shape.MouseHandler = seriesView.ControlMouseHandler;
					shape.ItemIndex = valueIndex;
					shapes.Add( shape );
				}
				// The direction alternates for every column, whatever the data does.
				uptrend = !uptrend;
				// The marker sits at the centre of the column's rectangle.
				PointF p = new PointF( ( left + right ) / 2, yMax + yMin / 2 );
				putMarkerPosition( seriesNo, i, p );
			}
			SortShapes( shapes, device );
			foreach ( Shape shape in shapes )
			{
				shape.Draw( device );
			}
		}

		/// <summary>
		/// When the style has no line for the direction, coral is used for a downtrend and blue for
		/// an uptrend.
		/// </summary>
		protected Shape CreateShapeBox( RectangleF bounds, Direction direction, int figureNum,
			SeriesView sv )
		{
			SeriesStylePointAndFigure style = sv.Style as SeriesStylePointAndFigure;

			Line LineStyle = direction == Direction.Downtrend ? style.DowntrendLine : style.UptrendLine;
			if ( LineStyle == null )
				LineStyle = direction == Direction.Downtrend ? new Line( Color.Coral ) : new Line( Color.Blue );
			return new PAFShape( LineStyle, bounds, direction, figureNum );
		}
		private class PAFShape : Shape
		{
			const float GAP = 0.05f;
			Line _lineStyle;
			RectangleF _bounds;
			Direction _direction;
			int _figureNum;

			public PAFShape( Line lineStyle, RectangleF bounds, Direction dir, int figureNum )
			{
				_lineStyle = lineStyle;
				_bounds = bounds;
				_direction = dir;
				_figureNum = figureNum;
			}

			/// <summary>
			/// The column height is divided into _figureNum equal cells; each figure takes 90% of
			/// its cell and starts 5% into it. With a height of 100 and 5 figures, the cells are 20
			/// high, figures 18, and figure 1 starts at y+21.
			/// </summary>
			protected override void DrawInternal( DrawingDevice device )
			{
				float x = _bounds.X;
				float y = _bounds.Y;
				float w = _bounds.Width;
				float h = _bounds.Height / _figureNum;

				float curX = x;

				h *= 0.9f; // Only 90% of the spaceLeft is usable

				for ( int i = 0; i < _figureNum; i++ )
				{
					float curY = y + ( i + GAP ) * _bounds.Height / _figureNum;
					// An uptrend figure is an X made of the cell's two diagonals, and a downtrend
					// figure is an ellipse inscribed in the same area.
					if ( _direction == Direction.Uptrend )
					{
						// Lines
						PointF[] line1 = new PointF[]{
                                    new PointF(curX,curY),
                                    new PointF(curX + w,curY + h) };
						PointF[] line2 = new PointF[]{
                                    new PointF(curX + w,curY),
                                    new PointF(curX, curY + h) };
						device.DrawPolyline( _lineStyle, line1, false, false );
						device.DrawPolyline( _lineStyle, line2, false, false );
					}
					else
					{
						// Circle
						device.DrawEllipse( _lineStyle,
							new PointF( curX + w / 2, curY + h / 2 ), w / 2, h / 2 );
					}
				}
			}
		}
	}
}
