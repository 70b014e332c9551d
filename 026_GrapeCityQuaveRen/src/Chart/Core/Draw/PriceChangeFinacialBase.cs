/*
 * Shared drawing base for price-change financial renderers, such as the point-and-figure chart,
 * that plot only one series view. DrawLayer picks the first visible view and, when it has at least
 * two series, creates a marker layer. It then lets the derived drawSeriesView draw shapes and fill
 * marker positions, and finally registers the view and the marker layer with the draw context.
 * Derived classes choose in their constructor whether SortShapes orders shapes back to front by
 * horizontal distance from the observer. The class also holds default trend colors and a helper
 * that builds up/down legend entries.
 */
using System;
using System.Collections;
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Markers;

namespace GrapeCity.QuaveRen.Chart.Core.Draw
{
    /// <summary>
    /// Base class for price change financial charts
    /// </summary>
    internal abstract class PriceChangeFinacialBase : CategoryBasedRenderer
    {
        /// <summary>
        /// Set once by the derived constructor. When false, SortShapes leaves shapes in creation
        /// order.
        /// </summary>
        private readonly bool _performShapeSort;

        protected PriceChangeFinacialBase(ChartLayer layer, bool performShapeSort)
            : base(layer)
        {
            this._performShapeSort = performShapeSort;
        }

        /// <summary>
        /// Upswing is 1 and Downswing 2, so neither equals the enum's default value 0.
        /// </summary>
        protected enum Direction { Upswing = 1, Downswing }

        /// <summary>
        /// Shapes sorted by Comparer must implement this interface, because Compare casts both
        /// items to it.
        /// </summary>
        internal interface ICenter
        {
            PointF Center { get; }
        }

        /// <summary>
        /// Comparator
        /// </summary>
        private sealed class Comparer : IComparer
        {
            /// <summary>
            /// The observer position is read once per sort, when the comparer is created.
            /// </summary>
            private Vector3d observer;
            public Comparer(Graphics.Device device)
            {
                this.observer = device.GetObserverPoint();
            }

            /// <summary>
            /// Orders shapes by horizontal distance from the observer, farthest first. With
            /// observer X 0, centers at X 5 and X 2 compare as sign(2 - 5) = -1, so the X 5 shape
            /// comes first and nearer shapes draw over it. Identical references return 0 before any
            /// cast.
            /// </summary>
            public int Compare(object x, object y)
            {
                if (x == y)
                {
                    return 0;
                }
                ICenter ax = (ICenter)x, ay = (ICenter)y;
                double dx = Math.Abs(observer.X - ax.Center.X);
                return Math.Sign(Math.Abs(observer.X - ay.Center.X) - dx);
            }
        }

        /// <summary>
        /// Sealed so every derived chart shares this flow. Only the first visible series view is
        /// drawn; a view with fewer than two series draws nothing and adds no marker layer.
        /// </summary>
        protected sealed override void DrawLayer(Graphics.Device device, ref LayerDrawContext layerDrawContext)
        {
            SeriesView sv = null;

            // find first visible series view
            foreach (SeriesView currSV in this.GetFilteredSeriesColl())
            {
                sv = currSV;
                break;
            }

            if (sv == null) return;

            if (sv.Series.Count >= 2)
            {
                MarkerLayer markerLayer = new MarkerLayer(this.Layer, layerDrawContext.zPos, 
                    layerDrawContext.zScale, false);

                // The marker slots must exist before drawSeriesView stores positions into them.
                markerLayer.InitMarkerPositions(_seriesCount, _itemCount + 1);
                this.drawSeriesView(device, sv, 0, ref markerLayer);
                // The view is attached and the marker layer is handed to the context only after
                // drawing has filled the positions.
                markerLayer.AddSeriesView(sv);

                layerDrawContext.MarkerLayers.Add(markerLayer);
            }
        }

        protected abstract void drawSeriesView(Graphics.Device device, SeriesView seriesView , int seriesNo,
                ref GrapeCity.QuaveRen.Chart.Markers.MarkerLayer markerLayer);
        

        /// <summary>
        /// Default layout: one series per point, with values at index 0. Unlisted index kinds
        /// return -1.
        /// </summary>
        public override int SeriesIndex(SeriesIndexes idx)
        {
            int ret = -1;
            switch (idx)
            {
                case SeriesIndexes.Count:
                    ret = 1;
                    break;
                case SeriesIndexes.Value:
                case SeriesIndexes.YValue:
                    ret = 0;
                    break;
                case SeriesIndexes.DataPointIndex:
                    ret = 1;
                    break;
            }
            return ret;
        }

        /// <summary>
        /// Get filtered array of series views.
        /// </summary>
        /// <returns>Filtered array of series views</returns>
        public override System.Collections.IEnumerable GetFilteredSeriesColl()
        {
            // Stops at the first visible view, so the result holds at most one item and is empty
            // when no view is visible.
            ArrayList ret = new ArrayList();
            foreach (SeriesView sv in Layer.SeriesViews)
            {
                if (sv.Visible)
                {
                    ret.Add(sv);
                    break;
                }
            }

            return ret;
        }

        /// <summary>
        /// Sorts in place. Every item must implement ICenter for the comparer's casts.
        /// </summary>
        protected void SortShapes(ArrayList shapes, Graphics.Device device)
        {
            if (_performShapeSort)
                shapes.Sort(new Comparer(device));
        }

        /// <summary>
        /// Coral for downswing and blue otherwise, the same pair PointAndFigure uses for its
        /// default lines.
        /// </summary>
        protected virtual Color GetDefaultColor(Direction direction)
        {
            return (direction == Direction.Downswing) ? Color.Coral : Color.Blue;
        }

        /// <summary>
        /// Creates legend items for the upswing and downswing trends.
        /// </summary>
        public AbstractLegendItem[] CreateLegendItemsUpDown(
            StdLegendMarkers upMarkerType, Line upLine, Objects.Backdrop upBackdrop,
            StdLegendMarkers downMarkerType, Line downLine, Objects.Backdrop downBackdrop,
            string legendText)
        {
            // Builds an upswing entry, then a downswing entry, each with a SeriesStyle holding the
            // given line and backdrop and no custom marker. A non-empty legendText is joined to
            // the trend text with ": ".
            ArrayList legendItems = new ArrayList();

            string upswingText = Globalization.SR.GetString("Description_Upswing_Line");
            string downswingText = Globalization.SR.GetString("Description_Downswing_Line");

            SeriesStyle upStyle = new SeriesStyle();
            upStyle.Line = upLine;
            upStyle.Backdrop = upBackdrop;

            AbstractLegendItem upswingItem = new StdLegendItem(
                upMarkerType, upStyle,
                legendText == string.Empty ? upswingText : legendText + ": " + upswingText,
                null);
            legendItems.Add(upswingItem);

            SeriesStyle downStyle = new SeriesStyle();
            downStyle.Line = downLine;
            downStyle.Backdrop = downBackdrop;

            AbstractLegendItem downswingItem = new StdLegendItem(
                downMarkerType, downStyle,
                legendText == string.Empty ? downswingText : legendText + ": " + downswingText,
                null);

            legendItems.Add(downswingItem);

            return legendItems.ToArray(typeof(AbstractLegendItem)) as AbstractLegendItem[];
        }
    }
}
