using System;
using GrapeCity.QuaveRen.Chart.Graphics;
using System.Drawing;
using System.Collections;


namespace GrapeCity.QuaveRen.Chart.Core.Objects
{
    /// <summary>
    /// Describes the way series should be represented on the chart.
    /// </summary>
    internal class SeriesView : CoreObject
    {
        private IMouseHandler controlMouseHandler;
        // for bubbles
        private ISeriesDataProvider[] labelsDataProviders = null;

        private DataProxyCollection dataProxyCollection = new DataProxyCollection();
        /// <summary> Style of point markers</summary>
        private DataPointStyleCollection pointStyle = new DataPointStyleCollection();
        /// <summary> Provides text which identifies the point/</summary>
        private IDataPointNameProvider pointNameProvider = new EmptyPointNameProvider();
        
        /// <summary> Use the legend and display in legend values </summary>
        private bool legendPerPoint = false;
        
        private bool visible = true;
        private string name = null;

        private ChartLayer layer;

        /// <summary> Default onstructor - for deserialization</summary>
        public SeriesView() { }

        public SeriesView(ISeriesDataProvider seriesData)
        {
            dataProxyCollection.Add(new SeriesDataProxy(seriesData));
        }
        /// <summary>
        /// Gets or sets mouse event handler
        /// </summary>
        public IMouseHandler ControlMouseHandler
        {
            get { return controlMouseHandler; }
            set { controlMouseHandler = value; }
        }

        /// <summary>
        /// Indicates whether a series should be visible at the plot
        /// </summary>
        public bool Visible
        {
            get { return visible; }
            set { visible = value; }
        }

        /// <summary> Series set</summary>
        public DataProxyCollection SeriesSet
        {
            get { return dataProxyCollection; }
        }

        /// <summary> Label data provider </summary>
        public ISeriesDataProvider[] LabelsDataProviders
        {
            get { return labelsDataProviders; }
            set { labelsDataProviders = value; }
        }

        /// <summary> First series of the set</summary>
        public SeriesDataProxy Series
        {
            // Throws when the set is empty, because index 0 does not exist.
            get { return dataProxyCollection[0]; }
        }

        /// <summary>
        /// The number of points usable across every series in the set: the smallest count, or 0
        /// when there are none. For example, counts 5, 3 and 7 give 3.
        /// </summary>
        public int PointCount
        {
            get
            {
                if (dataProxyCollection.Count == 0)
                    return 0;
                int count = int.MaxValue;
                foreach (SeriesDataProxy serie in dataProxyCollection)
                    count = Math.Min(count, serie.Count);
                return count;
            }
        }

        /// <summary> Style of points markers</summary>
        public Marker Marker
        {
            get { return pointStyle.DefaultMarker; }
            set { pointStyle.DefaultMarker = value; }
        }

        public DataPointStyleCollection Point
        {
            get { return pointStyle; }
        }

        /// <summary> Provides text which identifies the point</summary>
        public IDataPointNameProvider PointNameProvider
        {
            get { return pointNameProvider; }
            set { pointNameProvider = value; }
        }

        /// <summary> Default style of the series</summary>
        public SeriesStyleBase Style
        {
            get { return pointStyle.DefaultSeriesStyle; }
            set { pointStyle.DefaultSeriesStyle = value; }
        }

        public bool DisplayInLegend
        {
            // Delegates to Style, so a null Style throws here and in LegendText.
            get { return this.Style.DisplayInLegend; }
            set { this.Style.DisplayInLegend = value; }
        }

        /// <summary> Provides property-flag to use the legend and display in legend values </summary>
        public bool LegendPerPoints
        {
            get { return legendPerPoint; }
            set { legendPerPoint = value; }
        }
        
        /// <summary>
        /// Name of series
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string LegendText
        {
            get { return this.Style.LegendText; }
            set { this.Style.LegendText = value; }
        }

        internal ChartLayer Layer
        {
            get { return layer; }
            set
            {
                layer = value;
            }
        }

        public GrapeCity.QuaveRen.Chart.Graphics.Line GetPointBorderStyle(int pointIndex)
        {
            // A style set for this point wins over the series default; a style that is not a
            // SeriesStyle (for example a candle style) gives null.
            SeriesStyle style = (this.Point != null && this.Point.IsStyleSpecified(pointIndex) ? this.Point[pointIndex].SeriesStyle : this.Style) as SeriesStyle;
            return (style != null && style.BorderLine != null) ? style.BorderLine : null;
        }

        /// <summary>
        /// Returns the point's fill already fitted to the rectangle and Y-inverted as asked, or
        /// null when no SeriesStyle or no backdrop is present.
        /// </summary>
        public GrapeCity.QuaveRen.Chart.Graphics.Backdrop GetPointFillStyle(int pointIndex, RectangleF rectangleToFeet, bool invertY)
        {
            SeriesStyle style = (this.Point != null && this.Point.IsStyleSpecified(pointIndex) ? this.Point[pointIndex].SeriesStyle : this.Style) as SeriesStyle;
            if (style != null && style.Backdrop != null)
            {
                GrapeCity.QuaveRen.Chart.Graphics.Backdrop backdrop = style.Backdrop.GraphicsBackdrop;
                if (backdrop != null)
                {
                    backdrop.IsInvertedY = invertY;
                    backdrop.FitToRectangle(rectangleToFeet);
                }
                return backdrop;
            }
            return null;
        }
    }

    /// <summary>
    /// Represents a set of SeriesView objects.
    /// </summary>
    internal class SeriesViewCollection : CollectionBase
    {
        private ChartLayer parentLayer;

        /// <summary>
        /// Constructs an instance of SeriesViewCollection class.
        /// </summary>
        /// <param name="parentLayer">Parent chart layer for this collection</param>
        public SeriesViewCollection(ChartLayer parentLayer)
        {
            this.parentLayer = parentLayer;
        }

        /// <summary>
        /// Constructs an instance of SeriesViewCollection class.
        /// </summary>
        public SeriesViewCollection()
            : this(null)
        {
        }

        /// <summary>
        /// Appends a SeriesView object to the collection.
        /// </summary>
        /// <param name="anObject">Object to be added.</param>
        /// <returns>Index of appended object.</returns>
        public int Add(SeriesView anObject)
        {
            return this.List.Add(anObject);
        }

        /// <summary>
        /// Removes the specified series view from the collection
        /// </summary>
        /// <param name="anObject"></param>
        public void Remove(SeriesView anObject)
        {
            this.List.Remove(anObject);
        }

        /// <summary>
        /// Gets the SeriesView object from the collection by its index.
        /// </summary>
        public SeriesView this[int index]
        {
            get { return (SeriesView)this.List[index]; }
        }

        /// <summary>
        /// Determines the index of a specific SeriesView object in this collection.
        /// </summary>
        /// <param name="value">The SeriesView object to locate in this collection.</param>
        /// <returns>The index of value if found in this collection; otherwise, -1.</returns>
        public int IndexOf(SeriesView value)
        {
            return this.List.IndexOf(value);
        }

        protected override void OnInsertComplete(int index, object value)
        {
            base.OnInsertComplete(index, value);
            SeriesView sv = value as SeriesView;
            if (parentLayer != null && sv != null)
            {
                // A series view belongs to one layer at most; adding it here takes it out of its
                // previous layer's collection first.
                if (sv.Layer != null && sv.Layer != parentLayer)
                {
                    sv.Layer.SeriesViews.Remove(sv);
                }
                sv.Layer = parentLayer;
            }
        }

        /// <summary>
        /// The layer link is cleared only when this collection has a parent layer.
        /// </summary>
        protected override void OnRemoveComplete(int index, object value)
        {
            base.OnRemoveComplete(index, value);
            SeriesView sv = value as SeriesView;
            if (parentLayer != null && sv != null)
            {
                sv.Layer = null;
            }
        }

        /// <summary>
        /// Layer links are cleared before the list is emptied, while the items can still be
        /// enumerated; only when this collection has a parent layer.
        /// </summary>
        protected override void OnClear()
        {
            if (parentLayer != null)
            {
                foreach (object o in this)
                {
                    ((SeriesView)o).Layer = null;
                }
            }
            base.OnClear();
        }
    }
}
