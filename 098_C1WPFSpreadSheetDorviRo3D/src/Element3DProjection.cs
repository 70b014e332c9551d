/*
 * Defines the 2D projections that 3D elements produce for a view. Each one carries a depth Z used
 * for ordering, and can either build a WPF shape through RenderElement or draw itself into a
 * DrawingContext through Render. The base class draws nothing and returns no element. The line,
 * polygon and path subclasses hold coordinates or geometry that are already projected, plus stroke
 * and fill brushes, and use a 1-unit pen with bevel joins on both paths so the two outputs match.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace C1.WPF.SpreadSheet.DorviRo3D
{
    internal class Element3DProjection : IComparable<Element3DProjection>
    {
        double _z;
        public Element3DProjection(double z)
        {
            _z = z;
        }
        public double Z
        {
            get
            {
                return _z;
            }
            set
            {
                _z = value;
            }
        }
        public virtual UIElement RenderElement()
        {
            return null;
        }
        /// <summary>
        /// Orders by ascending Z, so a sorted list puts lower depths first. other must not be null,
        /// since its Z is read directly. A NaN depth compares equal to everything because both
        /// tests fail.
        /// </summary>
        public int CompareTo(Element3DProjection other)
        {
            if (Z < other.Z)
                return -1;
            else if (Z > other.Z)
                return 1;
            else
                return 0;
        }
        public virtual void Render(DrawingContext context)
        {
        }
    }
    /// <summary>
    /// Stores screen-space endpoints that the caller has already transformed; no further projection
    /// happens here.
    /// </summary>
    internal class LineProjection : Element3DProjection
    {
        double _x1, _y1, _x2, _y2;
        Brush _stroke;
        public LineProjection(double x1, double y1, double x2, double y2, double z, Brush stroke)
            : base(z)
        {
            _x1 = x1;
            _y1 = y1;
            _x2 = x2;
            _y2 = y2;
            _stroke = stroke;
        }
        public override UIElement RenderElement()
        {
            Line l = new Line();
            l.X1 = _x1;
            l.Y1 = _y1;
            l.X2 = _x2;
            l.Y2 = _y2;
            l.Stroke = _stroke;
            return l;
        }
        public override void Render(DrawingContext context)
        {
            context.DrawLine(new Pen(_stroke, 1), new Point(_x1, _y1), new Point(_x2, _y2));
        }
    }
    internal class PolygonProjection : Element3DProjection
    {
        PointCollection _pts;
        Brush _stroke, _fill;
        public PolygonProjection(PointCollection pts, Brush stroke, Brush fill, double z)
            : base(z)
        {
            _pts = pts;
            _stroke = stroke;
            _fill = fill;
        }
        public override UIElement RenderElement()
        {
            Polygon p = new Polygon();
            p.Points = _pts;
            p.Stroke = _stroke;
            p.Fill = _fill;
            // Bevel joins match the pen used by Render, so the shape and the drawn geometry look
            // the same at corners.
            p.StrokeLineJoin = PenLineJoin.Bevel;
            return p;
        }
        /// <summary>
        /// Rebuilds the polygon as a closed, filled figure that starts at the first point. _pts
        /// must therefore be non-empty.
        /// </summary>
        public override void Render(DrawingContext context)
        {
            PathFigure pf = new PathFigure();
            pf.IsClosed = true;
            pf.IsFilled = true;
            pf.StartPoint = _pts[0];
            pf.Segments.Add(new PolyLineSegment { Points = _pts });
            pf.Freeze();
            PathGeometry pe = new PathGeometry { Figures = { pf } };
            context.DrawGeometry(_fill, new Pen(_stroke, 1) { LineJoin = PenLineJoin.Bevel }, pe);
        }
    }
    internal class PathProjection : Element3DProjection
    {
        PathGeometry _data;
        Brush _stroke, _fill;
        public PathProjection(PathGeometry data, Brush stroke, Brush fill, double z)
            : base(z)
        {
            _data = data;
            _stroke = stroke;
            _fill = fill;
        }
        public override UIElement RenderElement()
        {
            Path p = new Path();
            p.Data = _data;
            p.Stroke = _stroke;
            p.Fill = _fill;
            p.StrokeLineJoin = PenLineJoin.Bevel;
            return p;
        }
        public override void Render(DrawingContext context)
        {
            context.DrawGeometry(_fill, new Pen(_stroke, 1) { LineJoin = PenLineJoin.Bevel }, _data);
        }
    }
}
