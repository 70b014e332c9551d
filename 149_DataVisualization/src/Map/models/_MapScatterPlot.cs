/*
 * Map scatter plot and its points. The plot narrows the base view, point and plot accessors to the
 * scatter types, uses the scatter encodings analyser, and creates a point for each item group with
 * a location keyed by an identifier string. That location is resolved on reading longitude or
 * latitude and cached in two fields.
 */
using System.Collections.Generic;
using System.Linq;
using DataVisualization.Map.options;
using DataVisualization.models;
using DataVisualization.options;

namespace DataVisualization.Map.models
{
    #region _MapScatterPlot
    internal class _MapScatterPlot
        : _BaseMapPlot
    {
        public _MapScatterPlot(_MapScatterPlotView plotView, _DataSource dataSource, IPlotOption option)
            : base(plotView, dataSource, option)
        {

        }
        public override _PlotView _plotView()
        {
            return this.PlotView();
        }
        /// <summary>
        /// The as cast yields null when the base view is not a _MapScatterPlotView.
        /// </summary>
        public _MapScatterPlotView PlotView()
        {
            return base._plotView() as _MapScatterPlotView;
        }
        public override List<_BaseMapPoint> _points()
        {
            return base._points();
        }
        /// <summary>
        /// Points of any other type become null entries instead of being dropped, so the list
        /// length matches _points().
        /// </summary>
        public List<_MapScatterPoint> Points()
        {
            return this._points().Select(i => i as _MapScatterPoint).ToList();
        }
        public override _EncodingsAnalyser _createEncodingsAnalyser(_DataSource dataSource)
        {
            return new _MapScatterEncodingsAnalyser(dataSource._fields());
        }
        /// <summary>
        /// A null key gives the point no location; otherwise the key and the view's coordinate
        /// system go into a location object.
        /// </summary>
        public override _BaseMapPoint _createPoint(List<object> items, string key)
        {
            _IdentifyGeographicalLocation identify = null;
            if (key != null)
            {
                identify = new _IdentifyGeographicalLocation(this.PlotView()._coordinateSystemView(), key);
            }
            return new _MapScatterPoint(this, identify, items);
        }
    }
    #endregion
    #region _MapScatterPoint
    internal class _MapScatterPoint
        : _BaseMapPoint
    {
        public _MapScatterPoint(_MapScatterPlot plot, IGeographicalLocation location, List<object> items)
            : base(plot, location, items)
        {

        }
        public override _BaseMapPlot _plot()
        {
            return this.Plot();
        }
        /// <summary>
        /// The as cast yields null when the owning plot is not a _MapScatterPlot.
        /// </summary>
        public _MapScatterPlot Plot()
        {
            return base._plot() as _MapScatterPlot;
        }
    }
    #endregion
    #region _IdentifyGeographicalLocation
    internal class _IdentifyGeographicalLocation
        : IGeographicalLocation
    {
        public _IdentifyGeographicalLocation(_GeographyCoordinateSystemView coordinateSystem,string identify)
        {
            this.___identify = identify;
            this.___coordinateSystem = coordinateSystem;
        }
        string ___identify;
        _GeographyCoordinateSystemView ___coordinateSystem;
        double ___longitude = double.NaN;
        double ___latitude = double.NaN;
        public string identify { get { return this.___identify; } }
        /// <summary>
        /// Longitude and latitude are filled together: whenever the cached value is NaN, as it is
        /// at the start, both fields are recomputed from the identify string, so reading one also
        /// sets the other.
        /// </summary>
        public double longitude 
        { 
            get
            {
                if(double.IsNaN(this.___longitude))
                {
                    var loc = this.___calculateLocation(this.identify);
                    this.___longitude = loc.longitude;
                    this.___latitude = loc.latitude;
                }
                return this.___longitude;
            }
        }
        public double latitude 
        {
            get
            {
                if (double.IsNaN(this.___latitude))
                {
                    var loc = this.___calculateLocation(this.identify);
                    this.___longitude = loc.longitude;
                    this.___latitude = loc.latitude;
                }
                return this.___latitude;
            }
        }
        protected tGeographicCoordinates ___calculateLocation(string identify)
        {
            return new tGeographicCoordinates() { longitude = double.NaN, latitude = double.NaN };
        }
    }
    #endregion
}
