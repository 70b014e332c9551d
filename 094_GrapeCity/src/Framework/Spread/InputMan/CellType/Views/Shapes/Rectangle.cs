/*
 * Defines drawable shapes on top of Visual. The base Shape holds a transform, a stroke pen and a
 * fill brush. When the shape is painted, Shape wraps the GDI+ graphics from the paint context in a
 * PaintingGraphics and calls the virtual OnRender. Each subclass builds a geometry in coordinates
 * local to its own top-left corner and passes it to Paint together with Stroke and Fill. Box-based
 * shapes size their geometry from Size. Line and Bezier work differently: they store absolute end
 * points and compute Location and Size from them. Most property setters call Refresh only when the
 * new value differs from the old one.
 */
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Media;
using System.Drawing;
using Brush = GrapeCity.Framework.Spread.InputMan.CellType.Media.Brush;
using Graphics = GrapeCity.Framework.Spread.InputMan.CellType.Media.Graphics;
using Pen = GrapeCity.Framework.Spread.InputMan.CellType.Media.Pen;
using SolidBrush = GrapeCity.Framework.Spread.InputMan.CellType.Media.SolidBrush;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Views.Shapes
{
    internal class Rectangle : Shape
    {
        protected override void OnRender(Graphics graphics)
        {
            // The geometry is drawn from the origin with both sides one unit shorter than Size, so
            // a 50x20 shape is drawn as a rectangle from (0,0) spanning 49x19, and its far edges
            // land on the last unit inside the shape.
            SizeD size = (SizeD)Size;
            size.Width--;
            size.Height--;
            // Transform is handed to the geometry, and Paint draws the outline with Stroke and the
            // interior with Fill.
            graphics.Paint(new RectangleGeometry(new RectangleD(PointD.Empty, size), Transform), Stroke, Fill);
        }
    }

    internal class RoundRectangle : Shape
    {
        /// <summary>
        /// Both corner radii start at 15; the pair is passed to RoundRectangleGeometry as separate
        /// horizontal and vertical values.
        /// </summary>
        private double _radiusX = 15;
        private double _radiusY = 15;

        public double RadiusX
        {
            get
            {
                return _radiusX;
            }
            set
            {
                // Setting the same value again skips Refresh, so repeated assignments do not cause
                // extra repaints.
                if (_radiusX != value)
                {
                    _radiusX = value;
                    Refresh();
                }
            }
        }

        public double RadiusY
        {
            get
            {
                return _radiusY;
            }
            set
            {
                if (_radiusY != value)
                {
                    _radiusY = value;
                    Refresh();
                }
            }
        }

        protected override void OnRender(Graphics graphics)
        {
            SizeD size = (SizeD)Size;
            size.Width--;
            size.Height--;
            // This uses the same one-unit-shrunk box as Rectangle, with the two radii added.
            graphics.Paint(new RoundRectangleGeometry(new RectangleD(PointD.Empty, size), RadiusX, RadiusY, Transform), Stroke, Fill);
        }
    }

    internal class Ellipse : Shape
    {
        protected override void OnRender(Graphics graphics)
        {
            SizeD size = (SizeD)Size;
            size.Width--;
            size.Height--;
            graphics.Paint(new EllipseGeometry(new RectangleD(PointD.Empty, size), Transform), Stroke, Fill);
        }
    }

    internal class Pie : Shape
    {
        /// <summary>
        /// A new Pie starts at angle 0 and sweeps 60.
        /// </summary>
        private double _sweepAngle = 60;
        private double _startAngle;

        public double StartAngle
        {
            get
            {
                return _startAngle;
            }
            set
            {
                if (_startAngle != value)
                {
                    _startAngle = value;
                    Refresh();
                }
            }
        }

        public double SweepAngle
        {
            get
            {
                return _sweepAngle;
            }
            set
            {
                if (_sweepAngle != value)
                {
                    _sweepAngle = value;
                }
            }
        }

        protected override void OnRender(Graphics graphics)
        {
            SizeD size = (SizeD)Size;
            size.Width--;
            size.Height--;
            // The pie is fitted to the shrunk local box, starting at StartAngle and covering
            // SweepAngle.
            graphics.Paint(new PieGeometry(new RectangleD(PointD.Empty, size), StartAngle, SweepAngle, Transform), Stroke, Fill);
        }
    }

    internal class Chord : Shape
    {
        /// <summary>
        /// A new Chord starts at angle 0 and sweeps 210.
        /// </summary>
        private double _sweepAngle = 210;
        private double _startAngle;

        public double StartAngle
        {
            get
            {
                return _startAngle;
            }
            set
            {
                if (_startAngle != value)
                {
                    _startAngle = value;
                    Refresh();
                }
            }
        }

        public double SweepAngle
        {
            get
            {
                return _sweepAngle;
            }
            set
            {
                if (_sweepAngle != value)
                {
                    _sweepAngle = value;
                }
            }
        }

        protected override void OnRender(Graphics graphics)
        {
            SizeD size = (SizeD)Size;
            size.Width--;
            size.Height--;
            graphics.Paint(new ChordGeometry(new RectangleD(PointD.Empty, size), StartAngle, SweepAngle, Transform), Stroke, Fill);
        }
    }

    // Summary:
    //     A Polygon is instanced from the vertices list which can be changed.
    internal class Polygon : Shape
    {
        // Summary:
        //     A vertices list to hold the points of the polygon.
        public System.Collections.Generic.IList<PointD> Vertices
        {
            get
            {
                // The getter returns the backing list itself, so adding or removing points changes
                // what the next OnRender draws.
                return _vertices;
            }
        }

        protected override void OnRender(Graphics graphics)
        {
            SizeD size = (SizeD)Size;
            size.Width--;
            size.Height--;
            // The vertices are copied into an array on each render and used exactly as stored,
            // without the Size-based box the other shapes use.
            graphics.Paint(new PolygonGeometry(_vertices.ToArray(), Transform), Stroke, Fill);
        }
        private System.Collections.Generic.List<PointD> _vertices
            = new System.Collections.Generic.List<PointD>();
    }

    /// <summary>
    /// A straight segment whose Location and Size come from its two points rather than from stored
    /// bounds.
    /// </summary>
    internal class Line : Shape
    {
        private PointD _startPoint = PointD.Empty;
        private PointD _endPoint = PointD.Empty;

        public PointD StartPoint
        {
            get
            {
                return _startPoint;
            }
            set
            {
                if (_startPoint != value)
                {
                    _startPoint = value;
                    Refresh();
                }
            }
        }

        public PointD EndPoint
        {
            get
            {
                return _endPoint;
            }
            set
            {
                if (_endPoint != value)
                {
                    _endPoint = value;
                    Refresh();
                }
            }
        }

        protected override void OnRender(Graphics graphics)
        {
            // The stored points are absolute, so Location is subtracted from each one to get
            // coordinates relative to the shape's own drawing origin.
            PointD referenceOffset = (PointD)Location;
            PointD startPoint = StartPoint;
            PointD endPoint = EndPoint;
            startPoint.X -= referenceOffset.X;
            startPoint.Y -= referenceOffset.Y;
            endPoint.X -= referenceOffset.X;
            endPoint.Y -= referenceOffset.Y;
            graphics.Paint(new LineGeometry(startPoint, endPoint, Transform), Stroke, Fill);
        }
        /// <summary>
        /// Location reads StartPoint. Assigning it moves the whole segment: the old Size is
        /// captured first and reapplied afterward, so EndPoint moves by the same offset.
        /// </summary>
        public override Point Location
        {
            get
            {
                return (Point)StartPoint;
            }
            set
            {
                // For example, StartPoint (10,10) and EndPoint (40,30) give Size 30x20; setting
                // Location to (0,0) leaves StartPoint at (0,0) and EndPoint at (30,20).
                Size size = Size;
                StartPoint = (PointD)value;
                Size = size;
            }
        }
        public override Size Size
        {
            get
            {
                // The differences are cast to int, so fractional parts are dropped, and the width
                // or height is negative when EndPoint lies left of or above StartPoint.
                return new Size((int)(EndPoint.X - StartPoint.X), (int)(EndPoint.Y - StartPoint.Y));
            }
            set
            {
                // Only EndPoint moves; StartPoint stays fixed and the new size is measured from
                // it.
                EndPoint = new PointD(StartPoint.X + value.Width, StartPoint.Y + value.Height);
            }
        }
    }

    /// <summary>
    /// A new Arc starts at angle 0 and sweeps 60; it is drawn in the same shrunk local box as Pie.
    /// </summary>
    internal class Arc : Shape
    {
        private double _sweepAngle = 60;
        private double _startAngle;
        public double StartAngle
        {
            get
            {
                return _startAngle;
            }
            set
            {
                _startAngle = value;
            }
        }

        public double SweepAngle
        {
            get
            {
                return _sweepAngle;
            }
            set
            {
                _sweepAngle = value;
            }
        }

        protected override void OnRender(Graphics graphics)
        {
            SizeD size = (SizeD)Size;
            size.Width--;
            size.Height--;
            graphics.Paint(new ArcGeometry(new RectangleD(PointD.Empty, size), StartAngle, SweepAngle, Transform), this.Stroke, this.Fill);
        }
    }

    /// <summary>
    /// A cubic curve with the same point-based model as Line: Location and Size come only from
    /// StartPoint and EndPoint, and the control points do not affect them.
    /// </summary>
    internal class Bezier : Shape
    {
        private PointD _startPoint;
        private PointD _startControlPoint;
        private PointD _endControlPoint;
        private PointD _endPoint;
        public PointD StartPoint
        {
            get
            {
                return _startPoint;
            }
            set
            {
                if (_startPoint != value)
                {
                    _startPoint = value;
                    Refresh();
                }
            }
        }

        public PointD StartControlPoint
        {
            get
            {
                return _startControlPoint;
            }
            set
            {
                if (_startControlPoint != value)
                {
                    _startControlPoint = value;
                    Refresh();
                }
            }
        }

        public PointD EndControlPoint
        {
            get
            {
                return _endControlPoint;
            }
            set
            {
                if (_endControlPoint != value)
                {
                    _endControlPoint = value;
                    Refresh();
                }
            }
        }

        public PointD EndPoint
        {
            get
            {
                return _endPoint;
            }
            set
            {
                if (_endPoint != value)
                {
                    _endPoint = value;
                    Refresh();
                }
            }
        }

        protected override void OnRender(Graphics graphics)
        {
            // All four points, control points included, are shifted by Location into local
            // coordinates before the curve is built.
            PointD referenceOffset = (PointD)Location;
            PointD startPoint = StartPoint;
            PointD startControlPoint = StartControlPoint;
            PointD endControlPoint = EndControlPoint;
            PointD endPoint = EndPoint;
            startPoint.X -= referenceOffset.X;
            startPoint.Y -= referenceOffset.Y;
            startControlPoint.X -= referenceOffset.X;
            startControlPoint.Y -= referenceOffset.Y;
            endControlPoint.X -= referenceOffset.X;
            endControlPoint.Y -= referenceOffset.Y;
            endPoint.X -= referenceOffset.X;
            endPoint.Y -= referenceOffset.Y;
            graphics.Paint(new BezierGeometry(startPoint, startControlPoint, endControlPoint, endPoint, Transform), this.Stroke, this.Fill);
        }
        public override Point Location
        {
            get
            {
                return (Point)StartPoint;
            }
            set
            {
                // Only StartPoint and EndPoint are moved here; the control points keep their
                // absolute values.
                Size size = Size;
                StartPoint = (PointD)value;
                Size = size;
            }
        }
        public override Size Size
        {
            get
            {
                return new Size((int)(EndPoint.X - StartPoint.X), (int)(EndPoint.Y - StartPoint.Y));
            }
            set
            {
                EndPoint = new PointD(StartPoint.X + value.Width, StartPoint.Y + value.Height);
            }
        }
    }

    /// <summary>
    /// Subclasses only override OnRender; painting, the transform, the stroke and the fill are
    /// handled here.
    /// </summary>
    internal class Shape : Visual
    {
        /// <summary>
        /// The rectangle always starts at (0,0) with the current Size, matching the local
        /// coordinate space OnRender draws in.
        /// </summary>
        public virtual System.Drawing.Rectangle ConentBounds
        {
            get
            {
                return new System.Drawing.Rectangle(Point.Empty, Size);
            }
        }
        /// <summary>
        /// The default is a rotation by 0, so a new shape is drawn untransformed.
        /// </summary>
        private Transform _transform = new RotateTransform(0);
        public Transform Transform
        {
            get
            {
                return _transform;
            }
            set
            {
                if (_transform != null)
                {
                    _transform = value;
                    Refresh();
                }
            }
        }

        /// <summary>
        /// The outline defaults to the system window-text color and the fill, below, to the system
        /// window color.
        /// </summary>
        private Pen _stroke = new Pen(SystemColors.WindowText);
        /// <summary>
        /// ExpandableObjectConverter lets a property grid expand the pen to show its own
        /// properties.
        /// </summary>
        [System.ComponentModel.TypeConverterAttribute(typeof(System.ComponentModel.ExpandableObjectConverter))]
        public Pen Stroke
        {
            get
            {
                return _stroke;
            }
            set
            {
                if (_stroke != value)
                {
                    _stroke = value;
                    Refresh();
                }
            }
        }

        private Brush _fill = new SolidBrush(SystemColors.Window);

        [System.ComponentModel.TypeConverterAttribute(typeof(System.ComponentModel.ExpandableObjectConverter))]
        public Brush Fill
        {
            get
            {
                return _fill;
            }
            set
            {
                if (_fill != value)
                {
                    _fill = value;
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Left, Top, Width and Height are routed through Location and Size, so shapes that
        /// override those two, like Line and Bezier, stay consistent when a single coordinate is
        /// set.
        /// </summary>
        public override int Left
        {
            get
            {
                return Location.X;
            }
            set
            {
                Location = new Point(value, Top);
            }
        }

        public override int Top
        {
            get
            {
                return Location.Y;
            }
            set
            {
                Location = new Point(Left, value);
            }
        }

        public override int Width
        {
            get
            {
                return Size.Width;
            }
            set
            {
                Size = new Size(value, Height);
            }
        }

        public override int Height
        {
            get
            {
                return Size.Height;
            }
            set
            {
                Size = new Size(Width, value);
            }
        }

        /// <summary>
        /// The shape is drawn before the base paint handling runs.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            OnPaintShape(e);
            base.OnPaint(e);
        }

        protected virtual void OnPaintShape(PaintEventArgs e)
        {
            // The PaintingGraphics wrapper exists only for one OnRender call and is disposed right
            // after it.
            using (var graphics = new Media.PaintingGraphics(e.Context.GdiplusGraphics))
            {
                OnRender(graphics);
            }
        }

        /// <summary>
        /// The base shape draws nothing; a Shape that is not subclassed is invisible.
        /// </summary>
        protected virtual void OnRender(Graphics graphics)
        {
        }
    }
}
