/*
 * Draws stacked bars: for each category, every filtered series' value becomes one bar piece, with
 * positive values taken from one running total and negative values from another so the two signs
 * never overlap. Each non-zero piece becomes a ShapeItem built by CreateBarShape, which subclasses
 * override to draw other shapes. For the Stacked and PercentStacked subtypes, a line joining
 * neighboring bars of the same series is also added. All items are collected first, then sorted by
 * ShapeTypeComparer so rectangles come before other shapes, and are finally drawn in that order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;
using GrapeCity.QuaveRen.Rendering.Components.Chart;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal class BarSeriesRenderer : StackedChartRenderer, BarDataRenderer
	{
		/// <summary>
		/// Default bars take 55% of the category cell width and are not stacked to 100%.
		/// </summary>
		public BarSeriesRenderer() : this( 0.55f, false )
		{
		}

		public BarSeriesRenderer( float pointWidth, bool isStacked100Pct )
		{
			this.PointWidth = pointWidth;
			this.IsStacked100Pct = isStacked100Pct;
		}

		protected sealed override void RenderStackedValues( ProjectedDeviceBase device, double[ , ] data )
		{
			CategoryAxis2 axisX = Layer.AxisX as CategoryAxis2;
			ValueAxisScale axisY = Layer.AxisY as ValueAxisScale;

			int pointCount = this.pointCount;
			int pointIndex = this.startPoint;
			// Bar width is fixed for the whole call, while Y and Height are set per value and X
			// per category. With CellWidth 40 and PointWidth 0.55, every bar is 22 wide.
			RectangleF rectBar = new RectangleF( 0, 0, axisX.CellWidth * PointWidth, 0 );

			IEnumerable series = GetFilteredSeriesColl();
			var overlaySides = new System.Collections.Generic.List<System.Collections.Generic.List<PointF>>();

			// Connector lines between neighboring bars are added only for the Stacked and
			// PercentStacked chart subtypes.
			var stack100 = Layer.PlotArea.Chart.Chart.Subtype == ChartSubtype.Stacked || Layer.PlotArea.Chart.Chart.Subtype == ChartSubtype.PercentStacked;
			var style = Layer.PlotArea.Chart.Chart.PlotArea.SeriesLineStyle;
			// Capacity is sized for one shape per point and series view; connector lines can grow
			// the list beyond that.
			var infos = new System.Collections.Generic.List<ShapeItem>( this.pointCount * Layer.SeriesViews.Count );
			for ( int i = 0; i < pointCount; i++ )
			{
				// Separate running totals for positive and negative values. For values 3, -2 and 4
				// in one category, the pieces span 0..3, 0..-2 and 3..7.
				double plus = 0, minus = 0;
                rectBar.Y = axisY.ToWorldFromValue( plus );
				int sv = 0;
				foreach ( SeriesView2 seriesView in series )
				{
					// One corner list per series is created while the first category is handled.
					// Each category adds two points, so a series' corners for category i sit at
					// indices 2i and 2i+1.
					if ( overlaySides.Count < sv + 1 )
						overlaySides.Add(new System.Collections.Generic.List<PointF>());

					// data is indexed [series, category], with categories counted from startPoint.
					double curData = data[ sv, i ];
					if ( curData >= 0 )
					{
						rectBar.Y = axisY.ToWorldFromValue( plus );
						plus += curData;
						rectBar.Height = axisY.ToWorldFromValue( plus ) - rectBar.Y;
					}
					else if ( curData < 0 )
					{
						rectBar.Y = axisY.ToWorldFromValue( minus );
						minus += curData;
						rectBar.Height = axisY.ToWorldFromValue( minus ) - rectBar.Y;
					}

					PointF center=new PointF();
					float lb, rb;
					axisX.GetPointBounds( pointIndex + i, out lb, out rb );
					// Centers the bar between the category's bounds.
					rectBar.X = ( lb + rb ) / 2 - rectBar.Width / 2;
					if( curData != 0 )
					{
						// The marker goes at the piece's end before normalization, which is the
						// world position of the new running total.
						PlaceMarker( sv, i, new PointF( (lb+rb)/2, rectBar.Bottom ) );

						// Height is negative when the new total's world position lies below the
						// old one. Flipping keeps the same span but makes the height positive.
						if ( rectBar.Height < 0 )
						{
							rectBar.Y = rectBar.Bottom;
							rectBar.Height = -rectBar.Height;
						}
						var ss = seriesView.Point[ pointIndex + i ].SeriesStyle as ShapeSeriesStyle;
						center = new PointF( ( rectBar.Left + rectBar.Right ) / 2, ( rectBar.Top + rectBar.Bottom ) / 2 );
						var shape = CreateBarShape( device, rectBar, ss );
						// A null shape, from a missing style or from neither fill nor border,
						// leaves nothing to draw here, but the corner points below are still
						// recorded.
						if( shape != null)
							infos.Add( new ShapeItem(shape, seriesView, i + pointIndex, center) );
					}

					// The > comparison binds before ^. So the edge at Y + Height is used when the
					// value is positive or the Y axis is reversed, but not both; otherwise the
					// edge at Y is used.
					double add = curData > 0 ^ axisY.Reversed ? rectBar.Height : 0;
					overlaySides[ sv ].Add(new PointF(rectBar.Location.X, rectBar.Location.Y + (float)add));
					overlaySides[ sv ].Add(new PointF(rectBar.Location.X + rectBar.Width, rectBar.Location.Y + (float)add));

					// For category i, the connector joins the previous bar's right corner (2i-1)
					// to this bar's left corner (2i). With a reversed X axis, it joins the
					// previous left corner (2i-2) to the current right corner (2i+1). For i = 1
					// the non-reversed pair is indices 1 and 2.
					int addIndexes = axisX.Reversed ? -2 : -1;
					int addIndexes2 = axisX.Reversed ? 1 : 0;
					if( stack100 && i > 0 )
					{
						var line = new SplineShape3D( ChartStyleMapper.CreateGraphicsLine( style ), new PointF[] { overlaySides[ sv ][ 2 * i + addIndexes ], overlaySides[ sv ][ 2 * i + addIndexes2 ] } );
						infos.Add( new ShapeItem(line, seriesView, i, center) );
					}
					sv++;
				}
			}
			var isVeritical = axisX.AxisDirection != AxisDirection.X;
			// Later items paint over earlier ones: bars go first, then connector lines, and each
			// group is ordered by ShapeItem.Comparer from the observer point.
			infos.Sort( new ShapeTypeComparer( new ShapeItem.Comparer( device.GetObserverPoint(), isVeritical ) ) );

			foreach ( var item in infos )
			{
				// Each draw runs inside a DrawingScope tied to the series view's mouse handler and
				// the item's point index.
				using( new DrawingScope( item.SeriesView.ControlMouseHandler, device, item.ItemIndex ) )
				{
					device.Draw( item.Shape );
				}
			}
		}

		protected virtual ChartShape CreateBarShape( ProjectedDeviceBase device, RectangleF rectBar, ShapeSeriesStyle seriesStyle )
		{
			if( seriesStyle == null )
				return null;
			Backdrop2 backdrop = null;
			// The border pen is used only for bars at least 80 world units wide.
			var pen = rectBar.Width >= 80 ? seriesStyle.BorderLine : null;

			// Zero-height bars get no fill. Otherwise the style's backdrop is cloned, locked and
			// fitted to this bar's rectangle.
			if ( seriesStyle.Backdrop != null && rectBar.Height > 0 )
			{
				backdrop = seriesStyle.Backdrop.GraphicsBackdrop.Clone() as Backdrop2;
				backdrop.IsLocked = true;
				backdrop.FitToRectangle( rectBar );
            }
			// With no fill and no border there is nothing to draw, so null is returned and the
			// caller skips the bar.
			if ( backdrop == null && pen == null )
				return null;
			var bar = new RectangleShape2( pen, backdrop, rectBar.X, rectBar.Y, rectBar.Width, rectBar.Height );
			return bar;
		}

		public override LegendItem4[] CreateLegendItems( SeriesView2 seriesView )
		{
			return CreateSeriesLegendItems( seriesView, StdLegendMarkers.Bar );
		}

		public float PointWidth
		{
			get {return pointWidth;}
			// Clamps the value to 0..1, so 1.5 becomes 1 and -0.2 becomes 0.
			set {pointWidth = Math.Min( Math.Max( 0, value ), 1 );}
		}
		
		private float pointWidth;

		/// <summary>
		/// Orders ShapeItems with null shapes first, then RectangleShape2 items, then any others.
		/// Ties fall through to the wrapped comparer.
		/// </summary>
		public class ShapeTypeComparer : IComparer<ShapeItem>
		{
			public ShapeTypeComparer( IComparer<ShapeItem> comparer )
			{
				this.comparer = comparer;
			}

			public int Compare( ShapeItem shape1, ShapeItem shape2 )
			{
				// The same shape reference, including both being null, compares equal.
				if( ReferenceEquals( shape1.Shape, shape2.Shape ) )
					return 0;
				if( shape1.Shape == null )
					return -1;
				if( shape2.Shape == null )
					return 1;

				bool isRect1 = shape1.Shape is RectangleShape2;
				bool isRect2 = shape2.Shape is RectangleShape2;
				if( isRect1 != isRect2 )
					return isRect1 ? -1 : 1;

				return InternalCompare( shape1, shape2 );
			}

			private int InternalCompare( ShapeItem shape1, ShapeItem shape2 )
			{
				// Without an inner comparer, shapes of the same kind compare equal. Because
				// List.Sort is not stable, their relative order is then not guaranteed.
				return comparer != null ? comparer.Compare( shape1, shape2 ) : 0;
			}

			private readonly IComparer<ShapeItem> comparer;
		}
	}
}
