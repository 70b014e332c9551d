/*
 * Represents one chart series as a layer sees it, and acts as its own mouse handler. It keeps the
 * index of its data series, a collection of data proxies, per-point styles and a label provider.
 * PointCount reports the shortest proxy, so every index below it exists in every proxy.
 * GetPointBorderStyle and GetPointFillStyle both use the point's own style when one is specified
 * and otherwise the series default, then take the border or fill from that style.
 * SeriesViewCollection sets Layer when the view is added to a layer's collection and clears it
 * when the view is removed.
 */
using System;
using System.Drawing;

using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Items
{
	internal class SeriesView : CoreObject, IMouseHandler
    {
        private int _chartDataSeriesIndex;

		public SeriesView( int chartDataSeriesIndex )
        {
            _chartDataSeriesIndex = chartDataSeriesIndex;
		}

		public IMouseHandler ControlMouseHandler
		{
			get { return this; }
		}

		public int DataSeriesIndex
		{
            get { return _chartDataSeriesIndex; }
		}

		public bool Visible
		{
			get { return visible; }
			set { visible = value; }
		}

		public DataProxyCollection		SeriesSet
		{
			get { return dataProxyCollection; }
		}

		public SeriesDataProxy			Series
		{
			// Takes the first proxy directly, with none of the empty check that PointCount makes.
			get { return dataProxyCollection[0]; }
		}

		public int			PointCount
		{
			get {
				if (dataProxyCollection.Count == 0)
					return 0;
				// Starting at int.MaxValue lets the first proxy's count always win; for example,
				// proxies of 10 and 7 points give 7.
				int pointCount = int.MaxValue;
				foreach (SeriesDataProxy proxy in dataProxyCollection)
					pointCount = Math.Min (pointCount, proxy.Count);
				return pointCount; 
			}
		}

		public Marker Marker
		{
			get { return pointStyle.DefaultMarker; }
		}

		public DataPointStyleCollection Point
		{
			get { return pointStyle; }
		}

		public IDataPointNameProvider PointLabelProvider
		{
			get { return _pointLabelProvider; }
			set { _pointLabelProvider = value; }
		}

		public SeriesStyleBase			Style
		{
			get { return pointStyle.DefaultSeriesStyle; }
		}

		public bool						DisplayInLegend
		{
			get { return Style.DisplayInLegend; }
			set	{ Style.DisplayInLegend = value; }
		}

		public string					LegendText
		{
			get { return Style.LegendText; }
			set { Style.LegendText = value; }
		}


		internal ChartLayer Layer
		{
			get { return layer; }
			set { layer = value; }
		}

		public Line GetPointBorderStyle(int pointIndex)
		{
			// Falls back to the series default when no style is specified for this index. The
			// as-cast gives null for any style that is not a SeriesStyle, and the method then
			// returns null.
			SeriesStyle pointStyle = ((Point != null && Point.IsStyleSpecified(pointIndex)?
				Point [pointIndex].SeriesStyle : Style) as SeriesStyle);

			if (pointStyle != null && !GraphicUtils.LineIsNullOrInvisible(pointStyle.BorderLine))
				return pointStyle.BorderLine;
			else
				return null;
		}

		public Graphics.Backdrop GetPointFillStyle(int pointIndex, RectangleF rectangleToFeet, bool invertY)
		{
			SeriesStyle pointStyle = ((Point != null && Point.IsStyleSpecified(pointIndex)?
				Point [pointIndex].SeriesStyle : Style) as SeriesStyle);

			if (pointStyle != null && pointStyle.Backdrop != null)
			{
				// Y inversion and fitting to the given rectangle are applied before the backdrop
				// is returned; a null GraphicsBackdrop is returned as null.
				Graphics.Backdrop result = pointStyle.Backdrop.GraphicsBackdrop;
                if (result != null)
                {
                    result.IsInvertedY = invertY;
                    result.FitToRectangle(rectangleToFeet);
                }
				return result;
			}
			else
				return null;
		}
	
		//Data
		private DataProxyCollection		dataProxyCollection = new DataProxyCollection();
		private DataPointStyleCollection	pointStyle			= new DataPointStyleCollection();
		private IDataPointNameProvider	_pointLabelProvider = new EmptyPointNameProvider();
		private bool visible = true;
		private ChartLayer layer;
	}

}
