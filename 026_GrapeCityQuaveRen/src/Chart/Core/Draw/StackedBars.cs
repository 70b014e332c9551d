/*
 * Draws stacked bars, stacking positive and negative values separately from zero. It also draws
 * connector lines between the outer edges of each series in adjacent categories. DrawStacked walks
 * the categories and, within each one, the filtered series in order. It builds a shape for each
 * nonzero value through the overridable getBarShape and records marker positions and edge points.
 * It then sorts all shapes against the observer and draws each one inside a mouse-handling scope.
 * StackedBar3D changes only getBarShape, so the stacking logic is shared.
 */
using System;
using System.Collections;
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Chart.Markers;


namespace GrapeCity.QuaveRen.Chart.Core.Draw
{
    internal partial class StackedBar : StackedBase, IBarKind
    {
        /// <summary>
        /// The gap between bars as a percentage of bar width; 100 makes the gap as wide as a bar.
        /// </summary>
        private float barGapPct = 100;

        public StackedBar( ChartLayer layer )
            : base( layer, false )
        {
        }

        protected StackedBar( ChartLayer layer, bool isStacked100Pct )
            : base( layer, isStacked100Pct )
        {
        }

        protected sealed override void DrawStacked( Device device, double[,] data, ref MarkerLayer markerLayer )
        {
            CategoricalAxis axisX = Layer.AxisX as CategoricalAxis;
            NumericalAxis axisY = Layer.AxisY as NumericalAxis;

            int start, count;
            axisX.GetPointsRange( out start, out count );

            // Each category gets one bar plus its gap. Example: WorldWidth 600, count 5 and
            // BarGapRatio 100 give 600 / (5 * 2) = 60, so each bar is 60 wide with a 60 gap.
            float barWidth = axisX.WorldWidth / ( count * ( BarGapRatio / 100f + 1 ) );
            float barGap = BarGapRatio / 100f * barWidth;

            RectangleF rectBar = new RectangleF( 0, 0, barWidth, 0 );
            rectBar.X = axisX.ToWorldFromValue( axisX.Min + 0.5 ) - barWidth / 2;

            System.Collections.IEnumerable filteredSeriesColl = GetFilteredSeriesColl();

            System.Collections.Generic.List<System.Collections.Generic.List<PointF>> points = new System.Collections.Generic.List<System.Collections.Generic.List<PointF>>();
            ArrayList shapeColl = new ArrayList( _itemCount * Layer.SeriesViews.Count );

            for( int i = 0; i < _itemCount; i++ )
            {
                double positiveSum = 0;
                double negativeSum = 0;

                // Each category restarts both running sums at the world Y of zero.
                rectBar.Y = axisY.ToWorldFromValue( 0 );
                int k = 0;
                foreach( SeriesView view in filteredSeriesColl )
                {
                    // points[k] collects two edge points per category for series k, in category
                    // order. Index 2 * i is the left point of category i and 2 * i - 1 is the
                    // right point of the previous category.
                    if( points.Count < k + 1 )
                    {
                        points.Add( new System.Collections.Generic.List<PointF>() );
                    }
                    double itemValue = data[ k, i ];

                    // Positive values stack up from the running positive total and negative values
                    // stack down from the running negative total. Example: 3, -2 and 4 give
                    // segments 0..3, 0..-2 and 3..7. A zero value takes the positive branch and
                    // gives a zero-height rectangle at the positive top.
                    if( itemValue >= 0 )
                    {
                        rectBar.Y = axisY.ToWorldFromValue( positiveSum );
                        positiveSum += itemValue;
                        rectBar.Height = axisY.ToWorldFromValue( positiveSum ) - rectBar.Y;
                    }
                    else if( itemValue < 0 )
                    {
                        rectBar.Y = axisY.ToWorldFromValue( negativeSum );
                        negativeSum += itemValue;
                        rectBar.Height = axisY.ToWorldFromValue( negativeSum ) - rectBar.Y;
                    }


                    int itemIndex = _firstDataItem + i;
                    float minBar, maxBar;

                    axisX.GetPointBounds( itemIndex, out minBar, out maxBar );
                    // X is recentered on each item from the axis bounds of that item.
                    rectBar.X = ( minBar + maxBar ) / 2 - barWidth / 2;

                    PointF middle = new PointF();

                    // Zero values produce neither a marker nor a shape.
                    if( itemValue != 0 )
                    {
                        // rectBar.Bottom is Y + Height before the flip below, which is the world Y
                        // of the running total after this value.
                        markerLayer.PutMarkerPosition( k, i, new PointF( ( minBar + maxBar ) / 2, rectBar.Bottom ) );
                        // A negative height is turned into a rectangle of positive height covering
                        // the same area.
                        if( rectBar.Height < 0 )
                        {
                            rectBar.Y = rectBar.Bottom;
                            rectBar.Height = -rectBar.Height;
                        }
                        SeriesStyle _seriesStyle = view.Point[ itemIndex ].SeriesStyle as SeriesStyle;
                        middle = new PointF( ( rectBar.Left + rectBar.Right ) / 2, ( rectBar.Top + rectBar.Bottom ) / 2 );
                        Shape shape = getBarShape( device, rectBar, _seriesStyle );
                        if( shape != null )
                        {
                            shapeColl.Add( new ShapeData( shape, view, itemIndex, middle ) );
                        }
                    }
                    // The edge point sits at the outer end of the segment: Y + Height for a
                    // positive value, and Y for a zero value or a flipped negative one.
                    float ch = ( itemValue > 0 ) ? rectBar.Height : 0;
                    points[ k ].Add( new PointF( rectBar.Location.X, rectBar.Location.Y + ch ) );
                    points[ k ].Add( new PointF( rectBar.Location.X + rectBar.Width, rectBar.Location.Y + ch ) );
                    if( i > 0 )
                    {
                        // Connects this category's left edge point to the previous category's
                        // right edge point for the same series, using the layer's series line.
                        Curve curve = new Curve( Layer.SeriesLine, new PointF[] { points[ k ][ ( 2 * i ) ], points[ k ][ 2 * i - 1 ] } );
                        shapeColl.Add( new ShapeData( curve, view, i, middle ) );
                    }
                    k++;
                }
                rectBar.Offset( barGap + barWidth, 0 );
            }

            // inv tells the comparer whether the X axis runs in a direction other than X.
            bool inv = ( axisX.AxisDirection != AxisDirection.X );
            shapeColl.Sort( new ShapeData.Comparer( device.GetObserverPoint(), inv ) );
            foreach( ShapeData item in shapeColl )
            {
                // Each shape is drawn inside a helper built from the series' mouse handler, the
                // device and the item index.
                using( new CoreUtil.RegisteredDrawHelper( item.SeriesView.ControlMouseHandler, device, item.ItemIndex ) )
                {
                    device.Draw( item.Shape );
                }
            }
        }

        /// <summary>
        /// Creates bar shape
        /// </summary>
        /// <param name="device">Device to use</param>
        /// <param name="rectBar">Rectangle coordinates</param>
        /// <param name="seriesStyle">Series style</param>
        /// <returns>Created shape</returns>
        protected virtual Shape getBarShape( Device device, RectangleF rectBar, SeriesStyle seriesStyle )
        {
            // Returns null when there is no style, or when neither a border (bars at least 4 wide)
            // nor a backdrop (positive height only) applies; DrawStacked then skips the bar. The
            // backdrop is a clone that is inverted in Y and fitted to this bar.
            if( seriesStyle == null )
            {
                return null;
            }

            Backdrop backDrop = null;

            GrapeCity.QuaveRen.Chart.Graphics.Line border =
                ( rectBar.Width >= 4 && seriesStyle.BorderLine != null ) ? seriesStyle.BorderLine : null;

            if( seriesStyle.Backdrop != null && rectBar.Height > 0 )
            {
                backDrop =
                    seriesStyle.Backdrop.GraphicsBackdrop.Clone() as GrapeCity.QuaveRen.Chart.Graphics.Backdrop;
                backDrop.IsInvertedY = true;
                backDrop.FitToRectangle( rectBar );
            }
            if( backDrop == null && border == null )
            {
                return null;
            }
            return new GrapeCity.QuaveRen.Chart.Graphics.Shapes.Rectangle( border, backDrop,
                         rectBar.X, rectBar.Y, rectBar.Width, rectBar.Height );
        }

        #region ILegendItemCreator Members

        /// <summary>
        /// Creates a legend item (standard type).
        /// </summary>
        /// <param name="seriesView">The series bound to the element.</param>
        /// <returns>An array of <see cref="AbstractLegendItem"/> objects.</returns>
        public override AbstractLegendItem[] CreateLegendItems( SeriesView seriesView )
        {
            return stdCreateLegendItems( seriesView, StdLegendMarkers.Bar );
        }

        #endregion

        public float BarGapRatio
        {
            set
            {
                // Negative ratios are clamped to 0, which makes each bar fill its whole category
                // slot.
                barGapPct = Math.Max( 0, value );
            }
            get
            {
                return barGapPct;
            }
        }
    }

    /// <summary>
    /// drawer for Single-sided stacked bar charts
    /// </summary>
    internal sealed class StackedBar100 : StackedBar
    {
        /// <summary>
        /// The percentage form differs only in the flag passed to the base.
        /// </summary>
        public StackedBar100( ChartLayer layer )
            : base( layer, true )
        {

        }
    }
}
