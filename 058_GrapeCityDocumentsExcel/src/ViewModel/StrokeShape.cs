/*
 * Represents a stroked outline with a geometry rectangle, a stroke colour, a Rotation value, cap,
 * join and dash styles, an Angle in degrees and a list of positioned points. Clone gives the copy
 * its own point list. Offset moves the rectangle and the points, and Scale multiplies positions by
 * the axis factors while passing Rotation, width and height through ScaleLength along Angle.
 */
using GrapeCity.Documents.Excel.Drawing;
using System;
using System.Collections.Generic;
using System.Numerics;

namespace GrapeCity.Documents.Excel.ViewModel
{
    internal class StrokeShape : DrawingElement
    {
        public DoubleRect Geometry;
        public Color2 Stroke;
        public double Rotation;
        public LineCapStyle CapStyle;
        public LineJoinStyle JoinStyle;
        public LineDashStyle DashStyle;
        public double Angle;
        public List<Tuple<double, int, Vector2>> Points = new List<Tuple<double, int, Vector2>>();

        /// <summary>
        /// Rotation defaults to 1 when it is not given.
        /// </summary>
        public StrokeShape(DoubleRect geometry, Color2 stroke, double rotation = 1d) : base(false)
        {
            Geometry = geometry;
            Stroke = stroke;
            Rotation = rotation;
        }

        public override DrawingElement Clone()
        {
            var clone = new StrokeShape(Geometry, Stroke, Rotation);
            clone.CapStyle = CapStyle;
            clone.JoinStyle = JoinStyle;
            clone.DashStyle = DashStyle;
            clone.Angle = Angle;
            // Points is copied, so moving or scaling the clone leaves this shape's points as they
            // are.
            clone.Points = new List<Tuple<double, int, Vector2>>(Points);
            return clone;
        }

        #region Location / Size
        protected override void Offset(double x, double y)
        {
            Geometry.Offset(x, y);
            for (int ix = 0; ix < Points.Count; ix++)
            {
                var value = new Vector2(Points[ix].Item3.X + (float)x, Points[ix].Item3.Y + (float)y);
                Points[ix] = Tuple.Create(Points[ix].Item1, Points[ix].Item2, value);
            }
        }

        protected override void Scale(double scaleX, double scaleY)
        {
            double radians = FormulaUtil.DegreesToRadians(Angle);
            // Rotation goes through ScaleLength along the same direction as the width, so it is
            // scaled like a length; Offset leaves it unchanged.
            Rotation = ScaleLength(radians, Rotation, scaleX, scaleY);
            Geometry.X *= scaleX;
            Geometry.Y *= scaleY;
            Geometry.Width = ScaleLength(radians, Geometry.Width, scaleX, scaleY);
            // Height is measured along the direction 90 degrees past Angle. For an Angle of 0,
            // width uses 0 radians and height about 1.571 radians.
            Geometry.Height = ScaleLength(radians + Math.PI / 2, Geometry.Height, scaleX, scaleY);
            for (int ix = 0; ix < Points.Count; ix++)
            {
                var value = new Vector2(Points[ix].Item3.X * (float)scaleX, Points[ix].Item3.Y * (float)scaleY);
                Points[ix] = Tuple.Create(Points[ix].Item1, Points[ix].Item2, value);
            }
        }
        #endregion
    }
}
