/*
 * Feeds a shape's outline calls into a PDF graphics path, and tracks the pen position itself
 * because ArcTo needs it and the path is only appended to. MoveTo opens a figure and ends any open
 * one as open. LineTo, the two Bezier methods and ArcTo add segments and move the tracked point to
 * their end. Close ends the figure as closed. ArcTo derives the ellipse centre from the tracked
 * point, so its result depends on the calls made before it. The Bezier and arc methods ignore
 * input that contains NaN and leave the path and the point unchanged.
 */
using System;
using System.Linq;
using GrapeCity.Drawing;
using GrapeCity.Documents.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using System.Drawing;
using Point = GrapeCity.Drawing.Point;

using PdfMath = System.Math;

namespace GrapeCity.Spreadsheet.IO.Pdf
{
    internal class PdfGeometry : IGeometry
    {
        /// <summary>
        /// Path the segments are appended to. It comes from the caller, and the owning visual shape
        /// reads it through this internal field.
        /// </summary>
        internal IPath _path;
        /// <summary>
        /// End point of the last segment added. Being a struct, it starts at (0,0) until MoveTo or
        /// a segment sets it.
        /// </summary>
        private PointF _currentPoint;
        public PdfGeometry(IPath path)
        {
            _path = path;
            // Outlines are stroked unless a caller turns this off.
            Stroke = true;
        }

        #region IGeometry Implementation

        /// <summary>
        /// Angles are in degrees. The arc starts on the ellipse at startAngle, and the current
        /// point is taken to lie on it there, which fixes the ellipse centre.
        /// </summary>
        public void ArcTo(double radiusX, double radiusY, double startAngle, double swingAngle)
        {
            if (double.IsNaN(radiusX) || double.IsNaN(radiusY) || double.IsNaN(startAngle) || double.IsNaN(swingAngle))
                return;

            Point endPoint;

            // With one radius zero or negative, the arc collapses to a straight line along the
            // other axis, and its length is capped at two radii. Example: radiusX=0, radiusY=10,
            // swing 90, start 180 gives min(2,1)*10=10; start lies in [90,270), so the length
            // becomes -10 and the line ends 10 units above the current Y. With both radii
            // non-positive, nothing is drawn.
            if (radiusY <= 0 || radiusX <= 0)
            {
                if (radiusX <= 0 && radiusY <= 0)
                {
                    return;
                }

                double length = 0;

                if (radiusX <= 0)
                {
                    // For a negative swing, Min yields a negative factor: swing -90 and start 0
                    // give -10, and the clockwise branch flips it to +10.
                    length = PdfMath.Min(2, (swingAngle / 90.0)) * radiusY;

                    if (swingAngle > 0) // should be counter clockwise
                    {
                        if ((startAngle >= 90 && startAngle < 270))
                            length = -length;
                    }
                    else // clockwise
                    {
                        if ((startAngle >= 270 || (startAngle >= 0 && startAngle < 90)))
                            length = -length;
                    }
                    endPoint = new Point(_currentPoint.X, _currentPoint.Y + (length));
                }
                else
                {
                    length = PdfMath.Min(2, (swingAngle / 90.0)) * radiusX;

                    if (swingAngle > 0) // should be counter clockwise
                    {
                        if ((startAngle >= 0 && startAngle < 180))
                            length = -length;
                    }
                    else // clockwise
                    {
                        if (startAngle > 0 && startAngle <= 180)
                            length = -length;
                    }
                    endPoint = new Point(_currentPoint.X + (length), _currentPoint.Y);
                }
                LineTo(endPoint);
                return;
            }

            // The start point is computed on an ellipse centred at the origin.
            double startDegrees = startAngle;
            Point startPoint = GetLocationFromAngle(startDegrees, radiusX, radiusY);
            if (double.IsNaN(startPoint.X) || double.IsNaN(startPoint.X) || double.IsNaN(startAngle) || double.IsNaN(swingAngle))
                return;

            // Subtracting it from the current point gives the centre. Example: current (110,50),
            // radii 10/10, start 0 gives start point (10,0) and centre (100,50).
            double x = _currentPoint.X - startPoint.X;
            double y = _currentPoint.Y - startPoint.Y;

            // A swing that is a whole number of turns, including 0, ends the current figure as
            // closed and adds a full ellipse around the centre, here the rectangle (90,40,20,20).
            // The tracked point is not moved.
            if (swingAngle % 360 == 0)
            {
                _path.EndFigure(FigureEnd.Closed);
                _path.AddEllipse(new RectangleF((float)(x - radiusX), (float)(y - radiusY), (float)radiusX * 2, (float)radiusY * 2), FigureEnd.Closed);
                return;
            }

            // Example: start 0 plus swing 90 gives (0,10) on the origin ellipse, shifted to
            // (100,60), which becomes the new current point.
            double endDegrees = startDegrees + swingAngle;
            endPoint = GetLocationFromAngle(endDegrees, radiusX, radiusY);
            endPoint.Offset(x, y);
            _currentPoint = new PointF((float)endPoint.X, (float)endPoint.Y);
            // A positive swing maps to Clockwise. An absolute swing of 180 or more selects the
            // large arc of the two that join the endpoints.
            var arc = new ArcSegment
            {
                Point = _currentPoint,
                Size = new SizeF((float)radiusX, (float)radiusY),
                RotationAngle = 0,
                SweepDirection = swingAngle > 0 ? SweepDirection.Clockwise : SweepDirection.CounterClockwise,
                ArcSize = (PdfMath.Abs(swingAngle) >= 180) ? ArcSize.Large : ArcSize.Small
            };

            _path.AddArc(arc);
        }

        /// <summary>
        /// Returns the point where a ray at the given angle meets an origin-centred ellipse. x
        /// comes from solving the ray against x²/rx²+y²/ry²=1 and y from the ellipse equation.
        /// Example: rx=20, ry=10, 45° gives tan 1, x=200/√500≈8.94, xPos≈0.447, y=√(1-0.2)*10≈8.94.
        /// Angles above 180 negate y, so Y grows through 0–180 and shrinks after.
        /// </summary>
        private Point GetLocationFromAngle(double angle, double radiusX, double radiusY)
        {
            Point point;

            // Negative rotation is equivalent to complementary positive rotation.
            if (angle < 0)
                angle = angle % 360 + 360;
            // Remainder of a full rotation similarly has an equivalent angle less than 360.
            else if (angle >= 360)
                angle = angle % 360;

            // convert to radian
            double angleRad = angle * 0.017453292519943295;

            // Derivation of x and y assuming a third side of the triangle is measured from (0, 0) to (x, y) as a radial length of the ellipse
            // and using the general equation for an ellipse: x^2/radius x^2 + y^2/radius y^2 = 1.
            double tan = PdfMath.Tan(angleRad);

            // x @ tan.
            double xPosAt_tan = radiusX * radiusY / PdfMath.Sqrt(radiusY * radiusY + radiusX * radiusX * tan * tan);

            // detect quadrants where the value of x is known to be negative
            if (angleRad > 90 * 0.017453292519943295 &&
                        angleRad < 270 * 0.017453292519943295)
                xPosAt_tan = -xPosAt_tan;

            // x-position.
            double xPos = xPosAt_tan / radiusX;

            // y-position.
            double yPos = PdfMath.Sqrt(PdfMath.Abs(1 - xPos * xPos)) * radiusY;

            // detect quadrants where the value of y is known to be negative
            if (angleRad < 0 || angleRad > 180 * 0.017453292519943295)
                yPos = -yPos;

            point = new Point(xPosAt_tan, yPos);

            return point;
        }

        /// <summary>
        /// Has no effect when no figure is open, so repeated calls are harmless.
        /// </summary>
        public void Close()
        {
            if (_path.FigureStarted)
                _path.EndFigure(FigureEnd.Closed);
        }

        /// <summary>
        /// The current point moves to the last point, point3; point1 and point2 are the control
        /// points.
        /// </summary>
        public void CubicBezierTo(Point point1, Point point2, Point point3)
        {
            if (double.IsNaN(point1.X) || double.IsNaN(point1.Y) || double.IsNaN(point2.X) || double.IsNaN(point2.Y) || double.IsNaN(point3.X) || double.IsNaN(point3.Y))
                return;

            _path.AddBezier(new PointF((float)point1.X, (float)point1.Y), new PointF((float)point2.X, (float)point2.Y),
                new PointF((float)point3.X, (float)point3.Y));
            _currentPoint = new PointF((float)point3.X, (float)point3.Y);
        }

        /// <summary>
        /// This method has no NaN check. Coordinates are narrowed to float and become the new
        /// current point.
        /// </summary>
        public void LineTo(Point point)
        {
            _path.AddLine(_currentPoint = new PointF((float)point.X, (float)point.Y));
        }

        /// <summary>
        /// An open figure is ended as open before the new one begins at the point, so earlier
        /// segments are never joined to it.
        /// </summary>
        public void MoveTo(Point point)
        {
            if (_path.FigureStarted)
                _path.EndFigure(FigureEnd.Open);

            _path.BeginFigure(_currentPoint = new PointF((float)point.X, (float)point.Y));
        }

        /// <summary>
        /// point1 is the control point and point2 the end, which becomes the current point.
        /// </summary>
        public void QuadraticBezierTo(Point point1, Point point2)
        {
            if (double.IsNaN(point1.X) || double.IsNaN(point1.Y) || double.IsNaN(point2.X) || double.IsNaN(point2.Y))
                return;


            _path.AddQuadraticBezier(new PointF((float)point1.X, (float)point1.Y), new PointF((float)point2.X, (float)point2.Y));
            _currentPoint = new PointF((float)point2.X, (float)point2.Y);
        }

        /// <summary>
        /// Stored only; nothing in this class reads it.
        /// </summary>
        public GeometryFillMode FillMode
        {
            get;
            set;
        }

        public bool Stroke
        {
            get;
            set;
        }
        #endregion
    }
}
