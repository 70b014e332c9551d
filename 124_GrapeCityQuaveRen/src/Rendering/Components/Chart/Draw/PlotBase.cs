using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Draw
{
	/// <summary>
	/// Base for category plots in a 3D layer: each visible series is drawn on its own plane stepped
	/// through the layer depth, and each run of non-null values is closed down to the hole value to
	/// form a fill polygon.
	/// </summary>
	internal abstract class PlotBase : CategoryBasedRenderer
	{
		private Vector3d _layerOrigin;
		private Vector3d _seriesOrigin;
		private float _shrinkRatio;
		private float _gapSpace;
		private bool drawBackToFront;

		/// <summary>
		/// Coefficient of the shrink for 3D Lines
		/// </summary>
		protected float ShrinkRatio
		{
			get
			{
				return _shrinkRatio;
			}
		}

	  private double _holeValue = Double.NaN;
	  public double HoleValue
	  {
      get { return _holeValue; }
      set { _holeValue = value; }
	  }

		protected bool DrawBackToFront
		{
			get
			{
				return drawBackToFront;
			}
			set
			{
				drawBackToFront = value;
			}
		}

    public PlotBase()
		{
		}

		public PlotBase( bool drawBackToFront )
		{
			this.drawBackToFront = drawBackToFront;
		}


		protected sealed override void drawLayer( DrawingDevice device, ChartLayer chartLayer )
		{
			PrepareLayer( device, chartLayer );

			Axis axisX = chartLayer.AxisX;
			Axis axisY = chartLayer.AxisY;

			initMarkerPositions( seriesCount, itemCount );

			// The marker row counts down when drawing back to front, so each view keeps the same
			// row in both orders.
			int sv_number = drawBackToFront ? seriesCount - 1 : 0;
			int viewsCount = chartLayer.SeriesViews.Count;
      double holdValue = BarBase.getHoleValue( HoleValue, axisX, axisY );
			for ( int i = 0; i < viewsCount; i++ )
			{
				SeriesView view = chartLayer.SeriesViews[drawBackToFront ? viewsCount - i - 1 : i];
				if ( !view.Visible )
					continue;
				beforeDrawSeries( device, chartLayer, view, sv_number );
				SeriesDataProxy serie = view.Series;
				List<PointF> marker_data = new List<PointF>( serie.Count );
				List<PointF> fillPath = new List<PointF>( serie.Count + 2 );
				PointF lastPoint = PointF.Empty;
				bool firstFill = true;
				bool swapXY = Layer.AxisX.AxisDirection == AxisDirection.Y;

				using ( new RegisteredDrawHelper( view.ControlMouseHandler, device, new DrawParams( -1, axisX ) ) )
				{
					// Each item is placed at the centre of its category slot. Nulls are kept only
					// when there is a single view, where they break the polygon.
					List<Tuple<float, double?>> data = new List<Tuple<float, double?>>( itemCount );
					for ( int c = 0; c < itemCount; c++ )
					{
						int dataIdx = firstDataItem + c;
						float fromX, toX;
						Layer.AxisX.GetPointBounds( dataIdx, out fromX, out toX );
						if ( !serie.IsNull( dataIdx ) || viewsCount == 1 )
						{
							data.Add( new Tuple<float, double?>( ( fromX + toX ) / 2,
								serie.IsNull( dataIdx ) ? default( double? ) : serie[dataIdx] ) );
						}
					}
					if ( viewsCount > 1 )
					{
						// With several views, the points are sorted by X so the polygon runs left
						// to right.
						data = data.OrderBy( p => p.Item1 ).ToList();
					}
					// Starts at 0 rather than null, so the comparison with the hole value works
					// before the first point.
					double? lastVal = 0;
					for ( int c = 0; c <= data.Count; c++ )
					{
						// when we're past the last point of a started polygon or the current point is null
						// we should close drawing any current polygon back to the hole value of the axis
						if ( ( c == data.Count && !firstFill ) || ( c < data.Count && data[c].Item2 == null ) )
						{
							// The polygon is dropped back to the hole-value baseline only when the
							// last value is not already on it.
							if ( holdValue != lastVal )
							{
								if ( !swapXY )
								{
									fillPath.Add( new PointF( lastPoint.X, axisY.ToWorldFromValue( holdValue ) ) );
								}
								else
								{
									fillPath.Add( new PointF( axisY.ToWorldFromValue( holdValue ), lastPoint.Y ) );
								}
							}
							// The fill uses the closed polygon, while the line uses only the data
							// points and not the baseline corners.
							fillArea( device, fillPath, view );
							drawLine( device, marker_data, view );

							firstFill = true;
							fillPath.Clear();
							marker_data.Clear();
						}
						if ( c != data.Count && data[c].Item2 != null )
						{
							float x = data[c].Item1;

							lastVal = data[c].Item2;
							if ( !swapXY )
							{
								lastPoint = new PointF(
							x, Layer.AxisY.ToWorldFromValue( (double)data[c].Item2 ) );
							}
							else
							{
								lastPoint = new PointF(
							Layer.AxisY.ToWorldFromValue( (double)data[c].Item2 ), x );
							}
							if ( firstFill )
							{
								// A run opens with a baseline point under its first value, so the
								// fill starts at the axis.
								if ( lastVal != holdValue )
								{
									fillPath.Add( swapXY ? new PointF( axisY.ToWorldFromValue( holdValue ), lastPoint.Y ) : new PointF( lastPoint.X, axisY.ToWorldFromValue( holdValue ) ) );
								}
								firstFill = false;
							}

							// c indexes the filtered, sorted list and not the original item, so
							// markers follow the drawn order.
							putMarkerPosition( sv_number, c, lastPoint );
							fillPath.Add( lastPoint );
							marker_data.Add( lastPoint );
						}
					}
				}

				afterDrawSeries( device, chartLayer, view, sv_number );
				sv_number += drawBackToFront ? -1 : 1;
			}

			ExitLayer( device, chartLayer );
		}

		protected void PrepareLayer( DrawingDevice device, ChartLayer chartLayer )
		{
			// Store the plane's origin
			_layerOrigin = device.LastPlaneOrigin;

			// Calculate the total width required by all the series, then check the available space
			float requiredWidth = 0;
			foreach ( SeriesView sv in chartLayer.SeriesViews )
			{
				requiredWidth += getWidth( sv );
			}
			float spaceLeft = chartLayer._zScaleFactor * chartLayer._zDepth - requiredWidth;

			// If we don't have enough, shrink the width to fit it properly
			if ( spaceLeft < 0 )
			{
				_shrinkRatio = chartLayer._zScaleFactor * chartLayer._zDepth / requiredWidth;
				_gapSpace = 0;
			}
			// else use it as a gap space in between bars
			else
			{
				_shrinkRatio = 1;
				// There is one gap more than the number of views, so space is left in front of the
				// first series and behind the last one.
				_gapSpace = spaceLeft / ( chartLayer.SeriesViews.Count + 1 );
			}

			// Move the current plane to the back of this layer
			_seriesOrigin = _layerOrigin;
			// Series start from the back face, and beforeDrawSeries steps each one forward.
			_seriesOrigin.Z -= chartLayer._zScaleFactor * chartLayer._zDepth / 2;
			device.SetPlane( _seriesOrigin, Vector3d.OrtX, Vector3d.OrtY );

		}

		protected void ExitLayer( DrawingDevice device, ChartLayer chartLayer )
		{
			// Restores the layer plane so that later drawing is not offset.
			device.SetPlane( _layerOrigin, Vector3d.OrtX, Vector3d.OrtY );
		}

		protected void beforeDrawSeries( DrawingDevice device, ChartLayer chartLayer, SeriesView sv, int seriesNo )
		{
			// Move the current plane toward the front (or back) of this layer
			_seriesOrigin.Z += _gapSpace + _shrinkRatio * getWidth( sv );
			device.SetPlane( _seriesOrigin, Vector3d.OrtX, Vector3d.OrtY );
		}
		protected void afterDrawSeries( DrawingDevice device, ChartLayer chartLayer, SeriesView sv, int seriesNo )
		{
			// Draw markers after the backdrop and therefore in the future, otherwise they will be behind
			Layer.MarkerData.DrawMarkers( device, sv, seriesNo, null );
		}

		protected virtual float getWidth( SeriesView sv )
		{
			return 0.0f;
		}

		protected virtual void drawLine( DrawingDevice device, List<PointF> linePath, SeriesView sv )
		{
			// Do nothing here: derived renderers can implement this method if applicable
		}
		protected virtual void fillArea( DrawingDevice device, List<PointF> fillPath, SeriesView sv )
		{
			// Do nothing here: derived renderers can implement this method if applicable
		}
	}
}
