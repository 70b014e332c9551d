/*
 * Describes a straight axis line by start point, end point and stroke width, and gives its
 * bounding rectangle and a two-point polyline shape for drawing. Both points start null and are
 * set later through their properties, and the width stays 0 until _setWidth is called.
 */
using System;
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;
using Math = GrapeCity.DataVisualization.TypeScript.Math;

namespace GrapeCity.DataVisualization.Chart
{
    public class _BaseAxisLineView : _BaseView<IAxisView>, IAxisLineView
    {
        private double _width = (double)0;
        private IPoint _start;
        private IPoint _end;

        public _BaseAxisLineView(IAxisView axisView) : base(axisView)
        {
            _startPoint = null;
            _endPoint = null;
        }

        public IRectangle _rectangle()
        {
            if (_startPoint == null || _endPoint == null)
            {
                return null;
            }
            // For a vertical line the rectangle is centred on x, so its left edge sits half the
            // width to the left. Example: points (10,0) and (10,50) with width 2 give a rectangle
            // at (9,0) sized 2 by 50.
            if (_startPoint.x == _endPoint.x)
            {
                var x = _startPoint.x - _getWidth() * (double)0.5;
                var y = Math.min(_startPoint.y, _endPoint.y);
                var w = _getWidth();
                var h = Math.abs(_endPoint.y - _startPoint.y);
                return new _Rectangle(x, y, w, h);
            }
            else if (_startPoint.y == _endPoint.y)
            {
                var x = Math.min(_startPoint.x, _endPoint.x);
                var y = _startPoint.y - _getWidth() * (double)0.5;
                var w = Math.abs(_startPoint.x - _endPoint.x);
                var h = _getWidth();
                return new _Rectangle(x, y, w, h);
            }
            // A diagonal line has no bounding rectangle here.
            return null;
        }

        public IShape _shape()
        {
            return new _PolylineShape(new List<IPoint> { _startPoint, _endPoint }, _getWidth());
        }

        public IPoint _startPoint { get => _start; set => _start = value; }

        public IPoint _endPoint { get => _end; set => _end = value; }

        public double _getWidth()
        {
            return _width;
        }

        public void _setWidth(double value)
        {
            _width = value;
        }

        /// <summary>
        /// Returns the owner view given to the constructor, typed as the axis view.
        /// </summary>
        protected IAxisView _axisView()
        {
            return _ownerView;
        }
    }
}
