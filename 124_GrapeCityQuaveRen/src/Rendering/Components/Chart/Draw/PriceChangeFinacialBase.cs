/*
 * Base for single-series financial renderers that draw price-change figures. The layer draw takes
 * only the first series of the filtered collection, lays out its markers, and lets the subclass
 * draw it as series 0. Layer markers are drawn afterwards. Subclasses can ask for their shapes to
 * be sorted by horizontal distance from the observer before drawing.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Draw
{
	internal abstract class PriceChangeFinacialBase : CategoryBasedRenderer
	{
		internal enum Direction { Uptrend = 1, Downtrend = 2 };

		private readonly bool _performShapeSort;

		protected abstract void drawSeriesView( DrawingDevice device, SeriesView seriesView, int seriesNo );

		protected PriceChangeFinacialBase( bool performShapeSort )
		{
			_performShapeSort = performShapeSort;
		}

		/// <summary>
		/// Nothing is drawn when there is no series, or when the first series holds fewer than two
		/// items.
		/// </summary>
		protected sealed override void drawLayer( DrawingDevice device,
			ChartLayer chartLayer )
		{
			SeriesView view = null;
			foreach ( object sv in GetFilteredSeriesColl() )
			{
				view = (SeriesView)sv;
				break;
			}
			if ( view == null )
				return;
			if ( view.Series.Count >= 2 )
			{
				initMarkerPositions( seriesCount, itemCount );

				drawSeriesView( device, view, 0 );

				drawLayerMarkers( device, chartLayer );
			}
		}

		/// <summary>
		/// By default one series, index 0, supplies the values, and series 1 supplies data point
		/// indexes.
		/// </summary>
		public override int SeriesIndex( SeriesIndexes idx )
		{
			int ret = -1;
			switch ( idx )
			{
				// Data
				case SeriesIndexes.Count:
					ret = 1;
					break;
				// Data
				case SeriesIndexes.Value:
				case SeriesIndexes.YValue:
					ret = 0;
					break;
				case SeriesIndexes.DataPointIndex:
					ret = 1;
					break;
				default:
					break;
			}
			return ret;
		}

		/// <summary>
		/// Sorting happens only if the constructor enabled it, and every shape must implement
		/// ICenter, since Comparer casts to it.
		/// </summary>
		protected void SortShapes( ArrayList shapes, DrawingDevice device )
		{
			if ( _performShapeSort )
				shapes.Sort( new Comparer( device ) );
		}

		internal interface ICenter
		{
			PointF Center { get; }
		}

		internal sealed class Comparer : IComparer
		{
			private readonly Vector3d observer;

			public Comparer( DrawingDevice device )
			{
				observer = device.GetObserverPoint();
			}


			/// <summary>
			/// Shapes whose centres lie farther from the observer's X sort first: a negative sign
			/// results when x is the more distant shape, so nearer shapes are drawn later and end
			/// up on top. Equal distances compare as 0.
			/// </summary>
			public int Compare( object x, object y )
			{
				if ( x == y ) return 0;

				ICenter shapeX = (ICenter)x;
				ICenter shapeY = (ICenter)y;

				double distX = System.Math.Abs( observer.X - shapeX.Center.X );

				// magnitude isn't important, just make sure we
				// return a value between -1 and 1
				return System.Math.Sign( System.Math.Abs( observer.X - shapeY.Center.X ) - distX );
			}
		}
	}
}
