/*
 * Draws swing bars. DrawSeries walks the visible categories and compares each next value with a
 * running swing start and end, then turns each step into a rectangle whose backdrop depends on
 * whether the step went up or down. CreateSwingShape builds each shape and can be overridden, and
 * each bar's center goes to the point sink. After drawing, the renderer's origin is pushed along
 * its normal by half the bar depth. The same width ratio sizes both the bars and that depth.
 */
using System;
using System.Collections;
using System.Drawing;


namespace GrapeCity.QuaveRen.Chart.Rendering
{
    class SwingBarRenderer : BarRendererBase, IScalable
    {
        /// <summary>
        /// The fraction of a category slot that each bar covers. BarWidthPercent keeps it within
        /// 0..1, and the default 0.9 means 90%.
        /// </summary>
        private float barWidthRatio = 0.9f;

        protected SwingBarRenderer( SeriesLayer layer, bool variant )
            : base( layer, variant )
        {
        }

        public SwingBarRenderer( SeriesLayer layer )
            : base( layer, false )
        {
        }

        protected override void DrawSeries( ChartRendererBase renderer, LegendItem3 series, int seriesIndex, ref PointSink sink )
        {
            ISeriesRange values = series.fiw;
            ArrayList items = new ArrayList();
            int first, count;		// first visible point and visible points count
            AxisHelpers.CategoryScale.__ne26e8be10bed0b13f0e906aa( out first, out count );
            // A negative first index is cut off, so first -2 with count 10 becomes first 0 with
            // count 8.
            if( first < 0 )
            {
                count += first;
                first = 0;
            }
            // Each step reads values[index + 1], so count is capped to keep the highest read at
            // LastIndex - 1. With first 3 and LastIndex 10, count is at most 6.
            count = Math.Min( count, values.LastIndex - 1 - first );
            // With fewer than one step, nothing is drawn and the sink is never called.
            if( count < 1 )
                return;

            float firstValue = (float)values[first];

            Direction direction;
            float slotLeft, slotRight, barLeft, barWidth, barTop, barHeight;
            RectangleF barRect;

            // Sink slot 0 gets an empty point, and the bar centers follow at k + 1.
            sink.dsz( seriesIndex, 0, PointF.Empty );
            float swingStart = firstValue, swingEnd = firstValue;
            for( int k = 0; k < count; k++ )
            {
                int index = first + k;
                float value = (float)values[index + 1];

                // get current and previous points' values
                if( value > swingEnd )
                {
                    // On an upswing, the old end becomes the start: from 10, a value of 12 gives a
                    // bar from 10 to 12. Otherwise, the new value becomes the start and the old
                    // start becomes the end.
                    direction = Direction.Upswing;
                    swingStart = swingEnd;
                    swingEnd = value;
                }
                else
                {
                    direction = Direction.Downswing;
                    swingEnd = swingStart;
                    swingStart = value;
                }
                // get points' coordinates
                AxisHelpers.CategoryScale.__nf4fd3fc082dd12ae212f61d5( index, out slotLeft, out slotRight );
                // The bar is centered in its slot: a slot from 0 to 20 at ratio 0.9 gives left 1
                // and width 18.
                barLeft = slotLeft + ( slotRight - slotLeft ) * ( 1 - barWidthRatio ) / 2;
                barWidth = ( slotRight - slotLeft ) * barWidthRatio;
                barTop = AxisHelpers.ValueScale.__ncf35563bb82f59cca8962952( swingStart );
                barHeight = AxisHelpers.ValueScale.__ncf35563bb82f59cca8962952( swingEnd ) - barTop;

                barRect = new RectangleF( barLeft, barTop, barWidth, barHeight );
                RenderItem item = CreateSwingShape( barRect, direction, series.fjb );
                if( item != null )
                {
                    item.efa = series.fis;
                    item.eez = index + 1;
                    items.Add( item );
                }

                PointF tipTarget = new PointF( barLeft + barWidth / 2, barTop + barHeight / 2 );
                sink.dsz( seriesIndex, k + 1, tipTarget );
            }

            dph( items, renderer );
            renderer.DrawItems( items );

            float depthLeft, depthRight;
            // The depth is the slot width at dhy scaled by the same ratio. The origin moves half
            // of that depth along the normal before the coordinates are reset.
            AxisHelpers.CategoryScale.__nf4fd3fc082dd12ae212f61d5( dhy, out depthLeft, out depthRight );
            float depth = ( depthRight - depthLeft ) * barWidthRatio;
            Orientation2 origin = renderer.Origin + renderer.Normal * depth / 2;
            renderer.SetCoordinates( origin, renderer.XAxis, renderer.YAxis );
        }

        protected virtual RenderItem CreateSwingShape( RectangleF bounds, BarRendererBase.Direction direction, ChartObjectBase options )
        {
            // Downswing bars take fir as their backdrop and all others take fiq, with fip in the
            // line position.
            SwingSeriesOptions swingOptions = options as SwingSeriesOptions;
            GrapeCity.QuaveRen.Chart.Graphics.Backdrop backdrop =
                direction == Direction.Downswing ? swingOptions.fir : swingOptions.fiq;
            return new RectangleShape( swingOptions.fip, backdrop, bounds );
        }

        public override LegendMarker[] GetLegendMarkers( LegendItem3 item )
        {
            // Two Bar markers share fip: the first shows the upswing backdrop fiq and the second
            // the downswing backdrop fir.
            SwingSeriesOptions swingOptions = item.fjb as SwingSeriesOptions;
            return dpi(
                Core.Objects.StdLegendMarkers.Bar, swingOptions.fip, new BackdropElement( swingOptions.fiq ),
                Core.Objects.StdLegendMarkers.Bar, swingOptions.fip, new BackdropElement( swingOptions.fir ),
                PlotBase.dqj( item )
            );
        }


        public float BarWidthPercent
        {
            get
            {
                return barWidthRatio * 100;
            }
            set
            {
                // Divides by 100 and clamps to 0..1, so 45 becomes 0.45, 150 becomes 1 and -5
                // becomes 0.
                barWidthRatio = Math.Min( Math.Max( 0, value / 100 ), 1 );
            }
        }
    }
}
