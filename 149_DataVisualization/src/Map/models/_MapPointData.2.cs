/*
 * Abstract base for projected geometry. Each subclass converts raw coordinates through a
 * projection and appends every result to three parallel lists: the points and their separate X and
 * Y values. _setProjection must be called before parseStream, as the factory methods do.
 */
using System.Collections.Generic;
using System.Drawing;
using DataVisualization.Map.options;
using DataVisualization.models;
using DataVisualization.options;
using System.Dynamic;
using DataVisualization.plugins;

namespace DataVisualization.Map.models
{
    #region _MapPointData
    internal abstract class _MapPointData
    {
        public _MapPointData(_Feature parent)
        {
            this.___xs = new List<double>();
            this.___ys = new List<double>();
            this.___pointlist = new List<PointF>();
            this.___parent = parent;
        }
        protected IProjection ___projection;
        /// <summary>
        /// The properties hand out these lists themselves rather than copies.
        /// </summary>
        protected List<PointF> ___pointlist;
        private List<double> ___xs;
        private List<double> ___ys;
        private _DataPointStyleOption ___style;
        private _Feature ___parent;
        public List<double> xs { get { return this.___xs; } }
        public List<double> ys { get { return this.___ys; } }
        public List<PointF> points { get { return this.___pointlist; } }
        public abstract void parseStream(object coordiantes);
        public void _setProjection(IProjection projection)
        {
            this.___projection = projection;
        }
    }
    #endregion
}
