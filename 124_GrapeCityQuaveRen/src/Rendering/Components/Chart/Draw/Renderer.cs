using System.Collections;
using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Draw
{
    internal abstract class Renderer
    {
        private GrapeCity.QuaveRen.Rendering.Components.Chart.Items.ChartLayer _layer;

        /// <summary>
        /// Render data series.
        /// </summary>
        /// <param name="device"></param>
        public abstract void Draw(DrawingDevice device);

        /// <summary>
        /// Returns series number for passed index
        /// </summary>
        public abstract int SeriesIndex(SeriesIndexes idx);

        /// <summary>
        /// Method is called after layer is initialized and before any drawing occures.
        /// </summary>
        /// <param name="device">Measuring device.</param>
        public virtual void Prepare(MeasuringDevice device)
        {
        }

        /// <summary>
        /// Returns filtered series collection
        /// </summary>
        /// <returns></returns>
        public virtual IEnumerable GetFilteredSeriesColl()
        {
            ArrayList list = new ArrayList();
            // Only visible series views are returned, in layer order; SetLayer must have run first
            // or this throws.
            foreach (SeriesView sv in _layer.SeriesViews)
                if (sv.Visible)
                    list.Add(sv);
            return list;
        }

        /// <summary>
        /// Whether current renderer is using to defined min and max axis value.
        /// </summary>
        public virtual bool IsAxisRanged { get { return true; } }

        /// <summary>
        /// Create legend items
        /// </summary>
        /// <param name="seriesView"></param>
        /// <returns></returns>
        public virtual AbstractLegendItem[] CreateLegendItems(SeriesView seriesView)
        {
            return null;
        }

        /// <summary>
        /// Array with involved series indexes
        /// </summary> 
        public virtual int[] SeriesIndexA(SeriesIndexes idx)
        {
            // A negative series number means the renderer does not use that index, and null is
            // returned.
            int ser = this.SeriesIndex(idx);
            if (0 <= ser)
            {
                return new int[] { ser };
            }
            else
            {
                return null;
            }
        }

        internal void SetLayer(ChartLayer layer)
        {
            _layer = layer;
        }

        #region other helper methods
        /// <summary>
        /// start storing marker points
        /// </summary>
        protected void initMarkerPositions(int i, int i2)
        {
        }

        /// <summary>
        /// Stores marker position in layer data
        /// </summary>
        /// <param name="seriesNo"></param>
        /// <param name="pointNo"></param>
        /// <param name="pos"></param>
        protected void putMarkerPosition(int seriesNo, int pointNo, PointF pos)
        {
            Layer.MarkerData.PutPosition(seriesNo, pointNo, pos);
        }

        /// <summary>
        /// Method for drawing markers after the layer is rendered
        /// </summary>
        /// <param name="device"></param>
        protected void drawLayerMarkers(DrawingDevice device, ChartLayer chartLayer)
        {
            Layer.MarkerData.DrawMarkers(device);
        }

        /// <summary>
        /// Create legend item
        /// </summary>
        /// <param name="seriesView"></param>
        /// <param name="legendMarkerShape"></param>
        /// <returns></returns>
        protected AbstractLegendItem[] stdCreateLegendItems(SeriesView seriesView, StdLegendMarkers legendMarkerShape)
        {
            ArrayList legendItems = new ArrayList();

            // Keys are point indexes with their own style; they are sorted so legend entries
            // follow data order.
            System.Collections.Hashtable pointStyles = StdLegendItem.getPointStyles(seriesView);

            if (pointStyles.Count > 0)
            {
                int[] keys = new int[pointStyles.Count];
                pointStyles.Keys.CopyTo(keys, 0);
                System.Array.Sort(keys);
                foreach (int pointIndex in keys)
                {
                    DataPointStyle dataPointStyle = pointStyles[pointIndex] as DataPointStyle;
                    string legendText = StdLegendItem.getPointLegendText(seriesView, dataPointStyle.SeriesStyle as SeriesStyle, pointIndex);
                    // Points whose legend text is empty get no legend entry.
                    if (legendText.Length != 0)
                    {
                        StdLegendItem legendItem = new StdLegendItem(legendMarkerShape, dataPointStyle.SeriesStyle as SeriesStyle, legendText, dataPointStyle.Marker);
                        legendItems.Add(legendItem);
                    }
                }
            }
            else
            {
                // Without per-point styles the whole series produces a single legend entry.
                StdLegendItem legendItem = new StdLegendItem(legendMarkerShape, seriesView, seriesView.LegendText);
                legendItems.Add(legendItem);
            }
            return legendItems.ToArray(typeof(AbstractLegendItem)) as AbstractLegendItem[];
        }

        #endregion other helper methods

        /// <summary>
        /// Is clipping required.
        /// </summary>
        public virtual bool ClippingRequired { get { return false; } }

        /// <summary>
        /// Provides current layer.
        /// </summary>
        public ChartLayer Layer
        {
            get { return _layer; }
        }

        /// <summary>
        /// Calculates minimal and maximal value.
        /// </summary>
        /// <param name="dataProvider"></param>
        /// <param name="minValue"></param>
        /// <param name="maxValue"></param>
        public virtual void CalcMinMaxValue(SeriesDataProxy dataProvider, out double minValue, out double maxValue)
        {
            dataProvider.CalcMinMaxValue(out minValue, out maxValue);
        }
    }
}
