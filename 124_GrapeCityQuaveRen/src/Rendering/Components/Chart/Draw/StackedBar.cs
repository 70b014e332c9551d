/*
 * Draws stacked bars per category, stacking positive values up from zero and negative values down
 * from zero in separate running totals. Each non-zero value becomes a rectangle built by
 * getBarShape from that point's series style. Its edge points are kept per series, so that for the
 * Stacked and PercentStacked subtypes a connector curve can join neighbouring bars of the same
 * series. All shapes are collected first, then sorted with rectangles ahead of connectors and then
 * by an observer-based comparer, and only then drawn, each inside a mouse-handler registration for
 * its series and item.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;
using Backdrop = GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Backdrop;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Draw
{
	/// <summary>
	/// Class for drawing stacked bar charts.
	/// </summary>
	internal class StackedBar : StackedBase, IBarKind
	{
		#region Filds

		/// <summary>
		/// Fraction of the category cell width that a bar takes; kept in 0..1 by the PointWidth
		/// setter.
		/// </summary>
		private float _pointWidth;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the StackedBar class.
		/// </summary>
		public StackedBar() : this( 0.55f, false ) { }

		/// <summary>
		/// Initializes a new instance of the StackedBar class.
		/// </summary>
		/// <param name="pointWidth">Bars width in %.</param>
		/// <param name="isStacked100Pct">Whether the bars are 100 % stacked.</param>
		public StackedBar( float pointWidth, bool isStacked100Pct )
		{
			// The setter clamps the value, so StackedBar100() passing 100 ends up with 1, a bar as
			// wide as its cell.
			PointWidth = pointWidth;
			IsStacked100Pct = isStacked100Pct;
		}

		#endregion

		#region Overridden methods

		/// <summary>
		/// Draws stacked bars.
		/// </summary>
		/// <param name="device">Drawing device.</param>
		/// <param name="data">Source data.</param>
		protected sealed override void drawStacked( DrawingDevice device, double[,] data )
		{
			CategoricalAxis axisX = Layer.AxisX as CategoricalAxis;
			NumericalAxis axisY = Layer.AxisY as NumericalAxis;

			int firstPtIndx = firstDataItem;
			int ptCount = itemCount;

			// Bar width in world units, e.g. a cell 200 wide with the default 0.55 gives 110,
			// centered on the category.
			float borderWidth = axisX.CellWidth * PointWidth;
			RectangleF rectData = new RectangleF( 0, 0, borderWidth, 0 );

			// The order of this filtered collection decides which data row each series reads,
			// through seriesViewIndex.
			IEnumerable seriesViewColl = GetFilteredSeriesColl();
			var positiveBarPointsLists = new List<List<PointF>>();

			bool isNeedConnectors = Layer.PlotArea.CoreChart.Chart.Subtype == ChartSubtype.Stacked ||
				Layer.PlotArea.CoreChart.Chart.Subtype == ChartSubtype.PercentStacked;
			IStyle seriesLineStyle = Layer.PlotArea.CoreChart.Chart.PlotArea.SeriesLineStyle;

			var shapes = new List<ShapeData>( itemCount * Layer.SeriesViews.Count );

			for( int ptIndx = 0; ptIndx < ptCount; ptIndx++ )
			{
				// hValue and lValue are the positive and negative stack ends for this category,
				// both starting at zero; e.g. values 3, -2, 4 give bars 0 to 3, 0 to -2 and 3 to
				// 7.
				double hValue = 0;
				double lValue = 0;
				rectData.Y = axisY.ToWorldFromValue( hValue );
				int seriesViewIndex = 0;

				foreach( SeriesView seriesView in seriesViewColl )
				{
					if( positiveBarPointsLists.Count < seriesViewIndex + 1 )
					{
						positiveBarPointsLists.Add( new List<PointF>() );
					}

					double seriesValue = data[seriesViewIndex, ptIndx];
					if( seriesValue >= 0 )
					{
						rectData.Y = axisY.ToWorldFromValue( hValue );
						hValue += seriesValue;
						rectData.Height = axisY.ToWorldFromValue( hValue ) - rectData.Y;
					}
					else if( seriesValue < 0 )
					{
						rectData.Y = axisY.ToWorldFromValue( lValue );
						lValue += seriesValue;
						rectData.Height = axisY.ToWorldFromValue( lValue ) - rectData.Y;
					}

					PointF labelPos = new PointF();
					float xMin, xMax;
					axisX.GetPointBounds( firstPtIndx + ptIndx, out xMin, out xMax );
					rectData.X = ( xMin + xMax ) / 2 - borderWidth / 2;

					// Zero values get no rectangle and no marker, but they still add edge points
					// below, so the connector indices stay aligned.
					if( seriesValue != 0 )
					{
						putMarkerPosition( seriesViewIndex, ptIndx, new PointF( ( xMin + xMax ) / 2, rectData.Bottom ) );

						// Height is negative when the new stack end maps to a smaller world Y than
						// its start; the rectangle is flipped so Y is its smaller edge.
						if( rectData.Height < 0 )
						{
							rectData.Y = rectData.Bottom;
							rectData.Height = -rectData.Height;
						}

						SeriesStyle style = seriesView.Point[firstDataItem + ptIndx].SeriesStyle as SeriesStyle;

						labelPos = new PointF( ( rectData.Left + rectData.Right ) / 2, ( rectData.Top + rectData.Bottom ) / 2 );
						// getBarShape may return null, and then the bar is not drawn, though its
						// edge points still feed the connectors.
						Shape barShape = getBarShape( device, rectData, style );
						if( barShape != null )
							shapes.Add( new ShapeData( barShape, seriesView, ptIndx + firstDataItem, labelPos ) );
					}

					// Chooses the horizontal edge a connector attaches to: the edge at Y + Height
					// when exactly one of "value is positive" and "Y axis reversed" holds,
					// otherwise the edge at Y.
					float deltaHeight = ( seriesValue > 0 ^ Layer.AxisY.Reversed ) ? rectData.Height : 0;
					positiveBarPointsLists[seriesViewIndex].Add( new PointF( rectData.Location.X, rectData.Location.Y + deltaHeight ) );
					positiveBarPointsLists[seriesViewIndex].Add( new PointF( rectData.Location.X + rectData.Width, rectData.Location.Y + deltaHeight ) );

                    // draw line from one bar to next, if the chart has subtype = stacked or = percent stacked
					if( isNeedConnectors && ptIndx > 0 )
					{
						// Each category adds two points, so this bar's edges sit at 2*ptIndx and
						// 2*ptIndx+1. Normally the previous bar's right point is joined to this
						// bar's left point, e.g. index 3 to 4 for ptIndx 2. On a reversed X axis
						// the previous left point is joined to this bar's right point instead.
						int from = axisX.Reversed ? -2 : -1;
						int to = axisX.Reversed ? 1 : 0;
						var curve = new Graphics.Shapes.Curve( RenderUtil.CreateGraphicsLine( seriesLineStyle ), new[] { positiveBarPointsLists[seriesViewIndex][2 * ptIndx + from], positiveBarPointsLists[seriesViewIndex][2 * ptIndx + to] } );
						shapes.Add( new ShapeData( curve, seriesView, ptIndx, labelPos ) );
					}

					++seriesViewIndex;
				}
			}

			bool isHorizontal = ( axisX.AxisDirection != AxisDirection.X );
			// Rectangles sort ahead of other shapes, so the connectors are drawn over the bars.
			shapes.Sort( new ShapeTypeComparer( new ShapeData.Comparer( device.GetObserverPoint(), isHorizontal ) ) );
			foreach( var shapeData in shapes )
			{
				using( new RegisteredDrawHelper( shapeData.SeriesView.ControlMouseHandler, device, shapeData.ItemIndex ) )
				{
					device.Draw( shapeData.Shape );
				}
			}
		}

		protected virtual Shape getBarShape( DrawingDevice device, RectangleF rectBar, SeriesStyle seriesStyle )
		{
			if( seriesStyle == null ) return null;

			Backdrop backdrop = null;

			// A border line is used only for bars at least 80 world units wide.
			Line line = ( rectBar.Width >= 80 && seriesStyle.BorderLine != null ) ? seriesStyle.BorderLine : null;

			// Zero-height bars get no fill; the backdrop is cloned, so the inverting and fitting
			// apply to this bar's clone rather than to the style's backdrop.
			if( seriesStyle.Backdrop != null && rectBar.Height > 0 )
			{
				backdrop = seriesStyle.Backdrop.GraphicsBackdrop.Clone() as Backdrop;
				backdrop.IsInvertedY = true;
				backdrop.FitToRectangle( rectBar );
			}

			// With neither a fill nor a border there is nothing to draw, and the caller skips the
			// bar.
			if( backdrop == null && line == null )
				return null;

			return new Graphics.Shapes.Rectangle( line, backdrop, rectBar.X, rectBar.Y, rectBar.Width, rectBar.Height );
		}

		#endregion

		#region IBarKind members

		/// <summary>
		/// Creates a legend item for the passed series view.
		/// </summary>
		/// <param name="seriesView">SeriesView for which a legend item will be created.</param>
		/// <returns>Created legend item.</returns>
		public override AbstractLegendItem[] CreateLegendItems( SeriesView seriesView )
		{
			return stdCreateLegendItems( seriesView, StdLegendMarkers.Bar );
		}

		#endregion

		#region Fields

		/// <summary>
		/// Gets or sets the bars width in %.
		/// </summary>
		public float PointWidth
		{
			get
			{
				return _pointWidth;
			}

			set
			{
				_pointWidth = Math.Min( Math.Max( 0, value ), 1 );
			}
		}

		#endregion

		#region Private classes

		/// <summary>
		/// Orders null shapes first, then rectangles, then every other shape, and uses the wrapped
		/// comparer only inside a group.
		/// </summary>
		public class ShapeTypeComparer : IComparer<ShapeData>
		{
			private readonly IComparer<ShapeData> _comparer;

			public ShapeTypeComparer( IComparer<ShapeData> comparer )
			{
				_comparer = comparer;
			}

			public int Compare( ShapeData shape1, ShapeData shape2 )
			{
				// The same shape reference, including two nulls, compares as equal.
				if( shape1.Shape == shape2.Shape )
					return 0;
				if( shape1.Shape == null )
					return -1;
				if( shape2.Shape == null )
					return 1;
				if( shape1.Shape is Graphics.Shapes.Rectangle )
				{
					if( !( shape2.Shape is Graphics.Shapes.Rectangle ) )
						return -1;
				}
				else if( shape2.Shape is Graphics.Shapes.Rectangle )
					return 1;
				return InternalCompare( shape1, shape2 );
			}

			private int InternalCompare( ShapeData shape1, ShapeData shape2 )
			{
				if( _comparer != null )
					return _comparer.Compare( shape1, shape2 );
				return 0;
			}
		}

		#endregion
	} // class StackedBar

	/// <summary>
	/// Class for drawing 100% stacked bar charts.
	/// </summary>
	internal class StackedBar100 : StackedBar
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the StackedBar100 class.
		/// </summary>
		/// <param name="barGapPct">Gap between bars in %.</param>
		public StackedBar100( float barGapPct ) : base( barGapPct, true ) { }

		/// <summary>
		/// Initializes a new instance of the StackedBar100 class.
		/// </summary>
		public StackedBar100() : this( 100 ) { }  

		#endregion
	}
} // namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Draw
