/*
 * Shared base for the stacked renderers. DrawLayer gathers the filtered series into a
 * series-by-item grid of values and, for 100 percent stacking, rescales each category. It then
 * passes the grid to the subclass's DrawStacked together with a marker layer, which it fills
 * afterwards and adds to the draw context. CalcPointMinMax sums one point's positive and
 * non-positive values across the filtered series and feeds the percentage scaling.
 */
using System;
using System.Collections;
using GrapeCity.QuaveRen.Chart.Annotations;
using GrapeCity.QuaveRen.Chart.CoreUtil;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Markers;

namespace GrapeCity.QuaveRen.Chart.Core.Draw
{
    internal abstract class StackedBase : CategoryBasedRenderer
    {
        private readonly bool _isStacked100Pct;

        protected StackedBase( ChartLayer layer, bool isStacked100Pct )
            : base( layer )
        {
            _isStacked100Pct = isStacked100Pct;
        }


        public bool IsStacked100Pct
        {
            get
            {
                return _isStacked100Pct;
            }
        }


        protected abstract void DrawStacked( Device device, double[,] data, ref MarkerLayer marketLayer );

        protected override void DrawLayer( Graphics.Device device, ref LayerDrawContext layerDrawContext )
        {
            NumericalAxis axisY = Layer.AxisY as NumericalAxis;

            // Equal or reversed limits leave no range to stack into, so drawing stops with an
            // exception.
            if( axisY.Max <= axisY.Min )
            {
                throw new InvalidOperationException( "Stacked chart requires AxisY.Min to be less than AxisY.Max" );
            }

            MarkerLayer markerLayer = new MarkerLayer( Layer, layerDrawContext.zPos, layerDrawContext.zScale, false );

            // Rows are series in filtered order, and columns are items counted from
            // _firstDataItem.
            double[,] data = new double[ _seriesCount, _itemCount ];

            markerLayer.InitMarkerPositions( _seriesCount, _itemCount );

            IEnumerable filtered = GetFilteredSeriesColl();
            int lastSeriesIndex = 0;
            foreach( SeriesView view in filtered )
            {
                int i = 0;
                int maxItemInSeries = Math.Min( view.Series.Count - _firstDataItem, _itemCount );
                for( ; i < maxItemInSeries; i++ )
                {
                    int itemIndex = _firstDataItem + i;
                    // Empty points count as 0. On a log axis, positive values become their
                    // logarithm and other values become 0; 100 with base 10 becomes 2.
                    double vall = view.Series.IsEmpty( itemIndex ) ? 0 : view.Series[ itemIndex ];
                    if( axisY.IsLogarithmic )
                        vall = ( vall > 0 ) ? Math.Log( vall, axisY.LogBase ) : 0;
                    data[ lastSeriesIndex, i ] = vall;
                }
                // Items past the end of a shorter series are filled with 0.
                for( ; i < _itemCount; )
                {
                    data[ lastSeriesIndex, i++ ] = 0;
                }
                lastSeriesIndex++;
            }


            if( IsStacked100Pct )
            {
                double minTotal = 0;
                double maxTotal = 0;
                for( int i = 0; i < _itemCount; i++ )
                {
                    int itemIndex = _firstDataItem + i;

                    double min, max;
                    CalcPointMinMax( Layer, itemIndex, out min, out max );

                    minTotal = Math.Min( minTotal, min );
                    maxTotal = Math.Max( maxTotal, max );
                }
                // minValue is the larger axis extent the data can reach: -Min when some category
                // has a negative total and Min is below 0, and Max when some total is positive and
                // Max is above 0. Each category is scaled to span at most this much.
                double minValue = 0;
                if( minTotal < 0 && axisY.Min < 0 )
                {
                    minValue = Math.Max( minValue, -axisY.Min );
                }
                if( maxTotal > 0 && axisY.Max > 0 )
                {
                    minValue = Math.Max( minValue, axisY.Max );
                }

                // When minValue is 0 the loop does nothing and the values stay unscaled.
                for( int i = 0; i < _itemCount && minValue > 0; i++ )
                {
                    double negSum = 0;
                    double posSum = 0;
                    int g = _seriesCount;
                    while( --g >= 0 )
                    {
                        if( data[ g, i ] > 0 )
                            posSum += data[ g, i ];
                        else
                            negSum += data[ g, i ];
                    }


                    // Per category, scale is the smallest of Min / negSum, Max / posSum and
                    // minValue / (posSum - negSum). With Min -100, Max 100 and values 30 and -10,
                    // these are 10, 3.33 and 100 / 40 = 2.5, so the values become 75 and -25. With
                    // Min 0, Max 100 and values 30 and 20, the scale is 2, giving 60 and 40.
                    if( negSum != 0 || posSum != 0 )
                    {
                        double scale = double.MaxValue;
                        if( negSum < 0 && axisY.Min < 0 )
                            scale = Math.Min( scale, axisY.Min / negSum );
                        if( posSum > 0 && axisY.Max > 0 )
                            scale = Math.Min( scale, axisY.Max / posSum );

                        // When neither sign present matches a usable axis side, the scale becomes
                        // 0 and the category collapses to zero.
                        if( scale == double.MaxValue )
                        {
                            scale = 0;
                        }
                        scale = Math.Min( scale, minValue / ( posSum - negSum ) );

                        g = _seriesCount;
                        while( --g >= 0 )
                        {
                            data[ g, i ] *= scale;
                        }
                    }
                }
            }

            // The subclass receives the final values and records marker positions in markerLayer,
            // which is passed by reference.
            DrawStacked( device, data, ref markerLayer );

            // Series are attached to the marker layer only after DrawStacked has placed the
            // markers.
            markerLayer.FillSeriesColl( GetFilteredSeriesColl() );
            layerDrawContext.MarkerLayers.Add( markerLayer );
        }

        /// <summary>
        /// Both results start at 0. Positive values add to max and zero or negative values add to
        /// min, with the same log conversion as DrawLayer, over the series returned by
        /// layer.Renderer.
        /// </summary>
        public static void CalcPointMinMax( ChartLayer layer, int pointIndex, out double min, out double max )
        {
            NumericalAxis axisY = layer.AxisY as NumericalAxis;

            min = max = 0;

            foreach( SeriesView view in layer.Renderer.GetFilteredSeriesColl() )
            {
                // Skips series that are empty at this point. The check uses >, so the indexer
                // is only called when the series has a point at pointIndex.
                if( view.Series.Count > pointIndex && !view.Series.IsEmpty( pointIndex ) )
                {
                    double vall = view.Series[ pointIndex ];
                    if( axisY.IsLogarithmic )
                        vall = ( vall > 0 ) ? Math.Log( vall, axisY.LogBase ) : 0;

                    if( vall > 0 )
                    {
                        max += vall;
                    }
                    else
                    {
                        min += vall;
                    }
                }
            }
        }

    }
}
