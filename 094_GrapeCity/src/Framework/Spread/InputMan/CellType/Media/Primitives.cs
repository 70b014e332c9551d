using System;
using System.ComponentModel;
using System.Drawing;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Media
{
    /// <summary>A point with double coordinates.</summary>
    [Serializable]
    [TypeConverter(typeof(PointDConverter))]
    internal struct PointD
    {
        public static readonly PointD Empty = new PointD();

        public PointD(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }

        public double Y { get; set; }

        public override string ToString() => "{X=" + X + ",Y=" + Y + "}";
    }

    /// <summary>A size with double width and height.</summary>
    [Serializable]
    internal struct SizeD
    {
        public static readonly SizeD Empty = new SizeD();

        public SizeD(double width, double height)
        {
            Width = width;
            Height = height;
        }

        public double Width { get; set; }

        public double Height { get; set; }

        public static explicit operator SizeD(Size size) => new SizeD(size.Width, size.Height);
    }

    /// <summary>A rectangle with double coordinates.</summary>
    [Serializable]
    [TypeConverter(typeof(RectangleDConverter))]
    internal struct RectangleD
    {
        public static readonly RectangleD Empty = new RectangleD();

        public RectangleD(double x, double y, double width, double height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public RectangleD(PointD location, SizeD size) : this(location.X, location.Y, size.Width, size.Height)
        {
        }

        public double X { get; set; }

        public double Y { get; set; }

        public double Width { get; set; }

        public double Height { get; set; }

        public double Left => X;

        public double Top => Y;

        public double Right => X + Width;

        public double Bottom => Y + Height;

        public PointD Location => new PointD(X, Y);

        public SizeD Size => new SizeD(Width, Height);

        public bool IsEmpty => Width <= 0 || Height <= 0;

        public static RectangleD FromLTRB(double left, double top, double right, double bottom)
        {
            return new RectangleD(left, top, right - left, bottom - top);
        }
    }

    /// <summary>
    /// An affine 2D matrix for row vectors: x' = x·M11 + y·M21 + OffsetX, y' = x·M12 + y·M22 + OffsetY.
    /// </summary>
    [Serializable]
    internal struct Matrix2D
    {
        private double _m11, _m12, _m21, _m22, _offsetX, _offsetY;
        private bool _notIdentity;

        public Matrix2D(double m11, double m12, double m21, double m22, double offsetX, double offsetY)
        {
            _m11 = m11;
            _m12 = m12;
            _m21 = m21;
            _m22 = m22;
            _offsetX = offsetX;
            _offsetY = offsetY;
            _notIdentity = true;
        }

        // The default value is the identity, so the fields hold the differences from it.
        public double M11 => _notIdentity ? _m11 : 1;
        public double M12 => _notIdentity ? _m12 : 0;
        public double M21 => _notIdentity ? _m21 : 0;
        public double M22 => _notIdentity ? _m22 : 1;
        public double OffsetX => _notIdentity ? _offsetX : 0;
        public double OffsetY => _notIdentity ? _offsetY : 0;

        public static Matrix2D Identity => new Matrix2D();

        public bool IsIdentity => M11 == 1 && M12 == 0 && M21 == 0 && M22 == 1 && OffsetX == 0 && OffsetY == 0;

        public PointD Transform(PointD point)
        {
            return new PointD(point.X * M11 + point.Y * M21 + OffsetX, point.X * M12 + point.Y * M22 + OffsetY);
        }

        /// <summary>This matrix followed by <paramref name="other"/>.</summary>
        public Matrix2D Append(Matrix2D other)
        {
            return new Matrix2D(
                M11 * other.M11 + M12 * other.M21, M11 * other.M12 + M12 * other.M22,
                M21 * other.M11 + M22 * other.M21, M21 * other.M12 + M22 * other.M22,
                OffsetX * other.M11 + OffsetY * other.M21 + other.OffsetX, OffsetX * other.M12 + OffsetY * other.M22 + other.OffsetY);
        }
    }

    /// <summary>A transform of geometries and brushes, given by its matrix.</summary>
    [Serializable]
    internal class Transform : ICloneable
    {
        private Matrix2D _value;

        public Transform()
        {
        }

        public Transform(Matrix2D value)
        {
            _value = value;
        }

        public static Transform Identity => new Transform();

        public Matrix2D Value
        {
            get { return _value; }
            set { _value = value; }
        }

        public double OffsetX => _value.OffsetX;

        public double OffsetY => _value.OffsetY;

        /// <summary>The bounds of a rectangle after the transform: the box around its four transformed corners.</summary>
        public static RectangleD TransformBounds(Transform transform, RectangleD bounds)
        {
            if (transform == null || transform._value.IsIdentity || bounds.IsEmpty)
                return bounds;
            Matrix2D m = transform._value;
            PointD[] corners =
            {
                m.Transform(new PointD(bounds.Left, bounds.Top)), m.Transform(new PointD(bounds.Right, bounds.Top)),
                m.Transform(new PointD(bounds.Left, bounds.Bottom)), m.Transform(new PointD(bounds.Right, bounds.Bottom)),
            };
            double left = double.MaxValue, top = double.MaxValue, right = double.MinValue, bottom = double.MinValue;
            foreach (PointD p in corners)
            {
                left = Math.Min(left, p.X);
                top = Math.Min(top, p.Y);
                right = Math.Max(right, p.X);
                bottom = Math.Max(bottom, p.Y);
            }
            return RectangleD.FromLTRB(left, top, right, bottom);
        }

        object ICloneable.Clone() => Clone();

        public Transform Clone() => (Transform)MemberwiseClone();
    }

    /// <summary>The outline of a geometry: its colour and thickness.</summary>
    [Serializable]
    internal class Pen : ICloneable
    {
        public Pen(Color color) : this(color, 1)
        {
        }

        public Pen(Color color, double thickness)
        {
            Color = color;
            Thickness = thickness;
        }

        public Color Color { get; set; }

        public double Thickness { get; set; }

        object ICloneable.Clone() => Clone();

        public Pen Clone() => (Pen)MemberwiseClone();
    }

    /// <summary>Makes GDI+ brushes and pens from the media brushes and pens.</summary>
    internal static class GdiplusHelper
    {
        public static System.Drawing.Brush CreateBrush(Brush brush)
        {
            SolidBrush solid = brush as SolidBrush;
            return new System.Drawing.SolidBrush(solid != null ? solid.Color : Color.Black);
        }

        public static System.Drawing.Pen CreatePen(Pen pen)
        {
            return new System.Drawing.Pen(pen.Color, (float)pen.Thickness);
        }
    }

    internal enum BlendMode
    {
    }

    internal enum ThreeDEffectStyle
    {
    }

    internal enum BrushMappingMode
    {
    }

    /// <summary>Shows a brush in the property grid as an expandable object.</summary>
    internal class BrushConverter : ExpandableObjectConverter
    {
    }
}
