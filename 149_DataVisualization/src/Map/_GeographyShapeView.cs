/*
 * Draws one geographic feature as a set of filled polygon rings and serves as the hit-test and
 * selection target for that feature. The coordinate-system layout builds it from rings already
 * projected to pixels, and the constructor takes the largest ring's centre as the anchor for
 * labels and symbols. A map plot later attaches a data point and a colour through the combined
 * getter/setter methods. Selection and hover styling are read through that data point, and
 * _createPoints supplies four extreme vertices as selection adorner points.
 */
using DataVisualization.Map.models;
using DataVisualization.options;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

namespace DataVisualization.Map
{
    class _GeographyShapeView : _PointView
    {
        private List<List<double>> ___xss;
        private List<List<double>> ___yss;
        private string ___color;
        private _DataPointStyleOption ___style;
        private _Feature ___feature;
        private PointF ___center;
        private _BaseMapPoint ___dataPoint;
        /// <summary>
        /// The adorner stays on the view; refresh and each successful hit update its points.
        /// </summary>
        public _SelectionAdorners _selection;
        public _GeographyShapeView(List<List<double>> xss, List<List<double>> yss, _Feature feature) : base(null, null)
        {
            ___xss = xss;
            ___yss = yss;
            ___feature = feature;
            // Only a ring with area above zero can replace the default, so if none qualifies, ring
            // 0 supplies the centre. For example, areas 3, 12 and 5 select ring 1.
            double maxArea = 0;
            int index = 0;
            for (int i = 0; i < Math.Min(___xss.Count, ___yss.Count); i++)
            {
                var xs = ___xss[i];
                var ys = ___yss[i];
                var Area = _Util.Area(xs, ys);
                if (Area > maxArea)
                {
                    maxArea = Area;
                    index = i;
                }
            }
            ___center = _Util.CenterOfPolygon(___xss[index], ___yss[index]);
            _selection = new _SelectionAdorners(null, null);
        }
        public override IShape Shape
        {
            get
            {
                return new PolygonShape(___xs.ToArray(), ___ys.ToArray());
            }
        }
        public _Feature feature
        {
            get
            {
                return ___feature;
            }
        }
        public override bool _selected(params bool[] value)
        {
            // A call with no arguments is a read; it reports unselected when no data point is
            // attached.
            if (value.Length == 0)
            {
                return _dataPoint(null) != null && _dataPoint(null).selected;
            }
            // A write is forwarded to the attached data point. The first argument is returned even
            // when no data point exists.
            if (_dataPoint(null) != null) { _dataPoint(null)._selected(value); }
            return value.FirstOrDefault();
        }
        public _BaseMapPoint _dataPoint(_BaseMapPoint datapoint)
        {
            // A null argument means read, so once a point is attached it cannot be cleared.
            // Setting a point also links that point back to this view.
            if (datapoint != null)
            {
                ___dataPoint = datapoint;
                ___dataPoint._pointView = this;
                return ___dataPoint;
            }
            return ___dataPoint;

        }
        public _DataPointStyleOption _style(_DataPointStyleOption style)
        {
            // As with _dataPoint, a null argument reads the style rather than clearing it.
            if (style != null)
            {
                ___style = style;
                return ___style;
            }
            return ___style;
        }
        public string _color(string color)
        {
            if (color != null)
            {
                ___color = color;
                return ___color;
            }
            return ___color;
        }
        protected List<List<double>> _xss()
        {
            return ___xss;
        }
        protected List<List<double>> _yss()
        {
            return ___yss;
        }
        public PointF _center()
        {
            return ___center;
        }

        protected override void _renderContent(_RenderContext context)
        {
            var engine = context._render();
            engine.beginTransform();
            // Hover styling reads the plot option through the attached data point, so a hovered
            // shape needs one. Otherwise the shape gets a thin black outline and its assigned
            // colour, or white when no colour was assigned.
            if (_hover())
            {
                _applyStyle(engine, ___dataPoint._plot()._option().config.hoverStyle);
            }
            else
            {
                engine.stroke = "black";
                engine.strokeWidth = 0.5;
                if (___color != null)
                {
                    engine.fill = ___color;
                }
                else
                {
                    engine.fill = "white";
                }
            }
            // Each ring is drawn as its own polygon; an x list without a matching y list is
            // skipped.
            for (int i = 0; i < Math.Min(___xss.Count, ___yss.Count); i++)
            {
                var xs = ___xss[i];
                var ys = ___yss[i];
                engine.drawPolygon(xs, ys, "");
            }
            engine.restoreTransform();
        }
        private void _applyStyle(IRender engine, IDataPointStyleOption style)
        {
            DataVisualization.Utils._applyStyle(engine, style);
        }
        public override void refresh()
        {
            _selection.rect = this._rectangle();
            _selection.points = this._createPoints();
        }
        internal override HitTestEventArgs onHitted(MotionEvent mEvent)
        {
            // The first ring that contains the pointer wins. The hit result carries this view and
            // its selection adorner with freshly computed points. A miss returns null.
            for (int i = 0; i < this.___xss.Count; i++)
            {
                var xs = ___xss[i];
                var ys = ___yss[i];
                if (_Util.IsPointInPolygon2(new PointF((float)mEvent.x, (float)mEvent.y), xs, ys))
                {
                    _selection.points = this._createPoints();
                    return new HitTestEventArgs(new PointF((float)mEvent.x, (float)mEvent.y), null, null, this, new List<ElementType>() { ElementType.Shape }.ToList(), _selection);
                }
            }
            return null;
        }
        /// <summary>
        /// Returns the leftmost, rightmost, topmost (smallest y) and bottommost vertices across all
        /// rings, each paired with its own other coordinate. Because the comparisons are strict,
        /// ties keep the first vertex found. For example, vertices (0,5), (10,2), (4,0) and (6,9)
        /// yield exactly those four, in that order.
        /// </summary>
        internal override List<PointF> _createPoints()
        {
            List<PointF> points = new List<PointF>();
            List<List<double>> xss = _xss();
            List<List<double>> yss = _yss();
            var count = Math.Min(xss.Count, yss.Count);
            double _minx = double.NaN;
            double _maxx = double.NaN;
            double _miny = double.NaN;
            double _maxy = double.NaN;
            double ___minx = double.NaN;
            double ___maxx = double.NaN;
            double ___miny = double.NaN;
            double ___maxy = double.NaN;
            for (int i = 0; i < count; i++)
            {
                var xs = xss[i];
                var ys = yss[i];
                for (int j = 0; j < xs.Count; j++)
                {
                    // NaN marks a value as not yet set, so the first vertex initialises all four
                    // extremes. With no vertices at all, every returned coordinate stays NaN.
                    if (double.IsNaN(_minx) || _minx > xs[j])
                    {
                        _minx = xs[j];
                        ___miny = ys[j];
                    }
                    if (double.IsNaN(_maxx) || _maxx < xs[j])
                    {
                        _maxx = xs[j];
                        ___maxy = ys[j];
                    }
                    if (double.IsNaN(_miny) || _miny > ys[j])
                    {
                        _miny = ys[j];
                        ___minx = xs[j];
                    }
                    if (double.IsNaN(_maxy) || _maxy < ys[j])
                    {
                        _maxy = ys[j];
                        ___maxx = xs[j];
                    }
                }
            }
            points.Add(new PointF((float)_minx, (float)___miny));
            points.Add(new PointF((float)_maxx, (float)___maxy));
            points.Add(new PointF((float)___minx, (float)_miny));
            points.Add(new PointF((float)___maxx, (float)_maxy));

            return points;
        }
    }
}
