/*
 * Holds a selection's rectangle and outline points, and renders the points as adorners. Points
 * passed in are kept. When none are given, the rectangle's four corners are used, and
 * _pointsFromRect records this so later rectangle changes rebuild them.
 */
using System;
using System.Collections.Generic;

using System.Drawing;
using DataVisualization.options;
using System.Linq;
using DataVisualization.plugins;
using DataVisualization.models;

namespace DataVisualization
{
    public class _SelectionAdorners
    {
        private List<PointF> _points;
        private RectangleF _rect;
        private bool _pointsFromRect;

        public _SelectionAdorners(RectangleF? rect = null, List<PointF> pts = null)
        {
            _points = pts;

            // With no rectangle, _rect stays all zeros, so the derived corners all sit at the
            // origin.
            if (rect != null)
                _rect = (RectangleF)rect;
            if (_points == null || _points.Count() == 0)
            {
                _createPointsFromRect();
            }
        }

        public RectangleF rect
        {
            get
            {
                return _rect;
            }
            set
            {
                _rect = value;
                // Setting the rectangle rebuilds the points when there are none or they were derived
                // from the rectangle, so points given earlier stay.
                if (_pointsFromRect || _points == null || _points.Count() == 0)
                {
                    _createPointsFromRect();
                }
            }
        }

        public List<PointF> points
        {
            get
            {
                return _points;
            }
            set
            {
                _points = value;
                // Points set here are kept even if rect is set later.
                _pointsFromRect = false;
            }
        }

        public void _createPointsFromRect()
        {
            _points = new List<PointF>();
            _pointsFromRect = true;
            // Corners go top-left, top-right, bottom-right, bottom-left.
            _points.Add(new PointF(_rect.Left, _rect.Top));
            _points.Add(new PointF(_rect.Right, _rect.Top));
            _points.Add(new PointF(_rect.Right, _rect.Bottom));
            _points.Add(new PointF(_rect.Left, _rect.Bottom));

        }

        public void _render(IRender engine, bool adorners)
        {
            if (adorners)
            {
                // Draws only when adorners is true, a 'dot' adorner plugin is registered, and
                // there is at least one point.
                var renderPlugin = _Plugins._adornerRender("dot");
                if (renderPlugin != null && _points != null && _points.Count() > 0)
                {
                    renderPlugin.render(engine, _points);
                }
            }

        }

    }
}
