/*
 * Models an outer shadow for drawn shapes. It keeps the anchor alignment, skew, scale and
 * rotate-with-shape flag on top of the blur, distance, direction and colour inherited from
 * InnerShadowEffect. It reads and writes them as a DrawingML outerShdw element, leaving out values
 * that sit at the defaults the constructor sets. Geometry runs in two mirrored chains. Transform
 * sends the geometry's corners through ApplyRotationAndFlip: 3D tilt, then OffsetShadowPoints with
 * its skew and scale matrix, then in-plane turn and flip. InverseTransform walks
 * InverseApplyRotationAndFlip through the inverse steps in reverse order, and both chains read the
 * same instance properties.
 */
using System;
using System.ComponentModel;
using System.Xml;
using GrapeCity.Core;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Drawing.Internals;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.CalcEngine;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.Numerics;

namespace GrapeCity.Drawing.Effects;

[EditorBrowsable(EditorBrowsableState.Never)]
public class OuterShadowEffect : InnerShadowEffect
{
    /// <summary>
    /// Anchor on the geometry bounds about which skew and scale are applied; OffsetShadowPoints
    /// shows how each value picks the anchor's x and y.
    /// </summary>
    private RectAlignment _alignment;
    /// <summary>
    /// Skew angles in degrees; CreateShadowMatrix uses their tangents as shear factors, and XML
    /// stores them in 60000ths of a degree.
    /// </summary>
    private double _horizontalSkew;
    private double _verticalSkew;
    /// <summary>
    /// Scale factors where 1.0 means unchanged; XML stores them in thousandths of a percent, so 1.0
    /// is 100000.
    /// </summary>
    private double _horizontalScalingFactor;
    private double _verticalScalingFactor;
    /// <summary>
    /// When true the shadow's net revolution is reduced by the shape rotation and flips apply. When
    /// false, ApplyRotationAndFlip ignores flipH and flipV and turns the shadow about its own box
    /// centre.
    /// </summary>
    private bool _rotateWithShape;

    /// <summary>
    /// Linear scan of the first effects.Length slots of the backing array. It returns the first
    /// OuterShadowEffect found, or null when there is none or the list is empty; later outer
    /// shadows in the same list are never returned.
    /// </summary>
    internal override IColorContainer FindOuterShadowIn(DynamicArray<Effect> effects)
    {
        int count = effects.Length;
        int num = 0;
        while (num < count)
        {
            if (effects._innerArray[num] is OuterShadowEffect)
            {
                return effects._innerArray[num] as OuterShadowEffect;
            }
            num++;
        }

        return null;
    }

    internal OuterShadowEffect()
    {
        // These defaults match the values WriteContent leaves out (scale 1.0, alignment Bottom),
        // so an element read without those attributes keeps them. rotWithShape defaults to true
        // but is always written.
        HorizontalScalingFactor = (VerticalScalingFactor = 1.0);
        Alignment = RectAlignment.Bottom;
        RotateWithShape = true;
    }

    /// <summary>
    /// Supplies a fresh instance carrying the constructor defaults, which Clone then overwrites.
    /// </summary>
    private protected override InnerShadowEffect CreateInstance()
    {
        return new OuterShadowEffect();
    }

    public override Effect Clone()
    {
        // The cast needs base.Clone to yield an OuterShadowEffect. All eleven properties,
        // inherited ones included, are then copied explicitly onto the copy.
        OuterShadowEffect obj = (OuterShadowEffect)base.Clone();
        obj.Alignment = Alignment;
        obj.Color = Color;
        obj.Direction = Direction;
        obj.Distance = Distance;
        obj.HorizontalScalingFactor = HorizontalScalingFactor;
        obj.HorizontalSkew = HorizontalSkew;
        obj.Radius = Radius;
        obj.RotateWithShape = RotateWithShape;
        obj.VerticalScalingFactor = VerticalScalingFactor;
        obj.VerticalSkew = VerticalSkew;
        obj.Visible = Visible;
        return obj;
    }

    internal override bool Equals(Effect a, ColorStyle colorStyle = null, SchemeColor b = default)
    {
        // Returns false for null or for any effect that is not an OuterShadowEffect. Otherwise the
        // inherited comparison must pass and the six outer-only properties must match with exact
        // double equality.
        OuterShadowEffect outerShadowEffect = a as OuterShadowEffect;
        return outerShadowEffect != null && base.Equals(outerShadowEffect, colorStyle, b) && Alignment == outerShadowEffect.Alignment && HorizontalScalingFactor == outerShadowEffect.HorizontalScalingFactor && HorizontalSkew == outerShadowEffect.HorizontalSkew && VerticalScalingFactor == outerShadowEffect.VerticalScalingFactor && VerticalSkew == outerShadowEffect.VerticalSkew && RotateWithShape == outerShadowEffect.RotateWithShape;
    }

    public RectAlignment Alignment
    {
        get
        {
            return _alignment;
        }
        set
        {
            _alignment = value;
        }
    }

    public double HorizontalSkew
    {
        get
        {
            return _horizontalSkew;
        }
        set
        {
            _horizontalSkew = value;
        }
    }

    public double VerticalSkew
    {
        get
        {
            return _verticalSkew;
        }
        set
        {
            _verticalSkew = value;
        }
    }

    public double HorizontalScalingFactor
    {
        get
        {
            return _horizontalScalingFactor;
        }
        set
        {
            _horizontalScalingFactor = value;
        }
    }

    public double VerticalScalingFactor
    {
        get
        {
            return _verticalScalingFactor;
        }
        set
        {
            _verticalScalingFactor = value;
        }
    }

    public bool RotateWithShape
    {
        get
        {
            return _rotateWithShape;
        }
        set
        {
            _rotateWithShape = value;
        }
    }

    internal override void ExpandBounds(ref Rectangle bounds)
    {
        // Half the blur radius is rounded away from zero and padded by one. Radius 5 gives 2.5,
        // rounded to 3, plus 1 is 4, by which the bounds are inflated horizontally and vertically.
        // A zero Distance stops after this.
        double num = Math.Round(Radius * 0.5, MidpointRounding.AwayFromZero) + 1.0;
        bounds.Inflate(num, num);
        double num2 = Distance;
        if (num2 == 0.0)
        {
            return;
        }
        // Direction in degrees is turned into radians, and the point (Distance, 0) is rotated
        // about the origin by GeometryHelper.Rotate. The rounded components of the result are the
        // shadow's offset.
        Point point = GeometryHelper.Rotate(default(Point), new Point(num2, 0.0), Direction * 0.017453292519943295);
        int num3 = (int)Math.Round(point.X, MidpointRounding.AwayFromZero);
        int num4 = (int)Math.Round(point.Y, MidpointRounding.AwayFromZero);
        // Width and height grow by the offset's absolute size, and a negative component also moves
        // the rectangle that way. With an offset of (-7, 3) it gains 7 in width and 3 in height
        // and shifts 7 left but not vertically.
        bounds.Width += Math.Abs(num3);
        bounds.Height += Math.Abs(num4);
        if (num3 < 0 || num4 < 0)
        {
            bounds.Offset(Math.Min(0, num3), Math.Min(0, num4));
        }
    }

    internal override void WriteContent(XmlWriter writer, PackagePart part, ExportContext context, bool option, ref int index)
    {
        // Each attribute below is written only when it differs from its default, except
        // rotWithShape, which always goes out as 1 or 0.
        writer.WriteStartElement("a", "outerShdw", null);
        if (Radius != 0.0)
        {
            // Blur radius and distance are held in pixels and converted to EMUs by the export
            // context's unit converter.
            writer.WriteAttributeString("blurRad", context.UnitConverter.PixelsToEmus(Radius).ToString(SpreadsheetHelper.InvariantCultureInfo));
        }

        if (Distance != 0.0)
        {
            writer.WriteAttributeString("dist", context.UnitConverter.PixelsToEmus(Distance).ToString(SpreadsheetHelper.InvariantCultureInfo));
        }

        if (Direction != 0.0)
        {
            // Angles go out in 60000ths of a degree and are truncated by the int cast, so a
            // Direction of 45.5 becomes 2730000.
            writer.WriteAttributeString("dir", ((int)(Direction * 60000.0)).ToString(SpreadsheetHelper.InvariantCultureInfo));
        }

        if (HorizontalScalingFactor != 1.0)
        {
            // Scale goes out as thousandths of a percent: 0.5 becomes 50000.
            writer.WriteAttributeString("sx", ((int)(HorizontalScalingFactor * 100000.0)).ToString(SpreadsheetHelper.InvariantCultureInfo));
        }

        if (VerticalScalingFactor != 1.0)
        {
            writer.WriteAttributeString("sy", ((int)(VerticalScalingFactor * 100000.0)).ToString(SpreadsheetHelper.InvariantCultureInfo));
        }

        if (HorizontalSkew != 0.0)
        {
            writer.WriteAttributeString("kx", ((int)(HorizontalSkew * 60000.0)).ToString(SpreadsheetHelper.InvariantCultureInfo));
        }

        if (VerticalSkew != 0.0)
        {
            writer.WriteAttributeString("ky", ((int)(VerticalSkew * 60000.0)).ToString(SpreadsheetHelper.InvariantCultureInfo));
        }

        // Bottom is the default alignment and is left out; any other value is written by
        // Effect.WriteAlignment.
        if (Alignment != RectAlignment.Bottom)
        {
            Effect.WriteAlignment(writer, Alignment);
        }

        writer.WriteAttributeString("rotWithShape", RotateWithShape ? "1" : "0");
        _e.m_l(writer, null, "a");
        writer.WriteEndElement();
    }

    internal override void ReadContent(XmlReader reader, PackagePart part, ImportContext context)
    {
        // IsEmptyElement must be read before moving to the attributes. Once the reader sits on an
        // attribute it reports false, and the child loop below would then read past a self-closing
        // element.
        bool isEmptyElement = reader.IsEmptyElement;
        var unitConverter = context.UnitConverter;
        if (reader.MoveToFirstAttribute())
        {
            do
            {
                // Attributes are told apart by their first character, plus a later one where two
                // names share it: dist and dir differ at index 2, sx/sy and kx/ky at index 1.
                // Names starting with any other letter are skipped.
                switch (reader.Name[0])
                {
                    case 'b':
                        // EMUs are parsed as long and converted to fractional pixels; malformed or
                        // out-of-range text throws from long.Parse.
                        Radius = unitConverter.EmusToPixelsFP(long.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo));
                        break;
                    case 'd':
                        if (reader.Name[2] == 's')
                        {
                            Distance = unitConverter.EmusToPixelsFP(long.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo));
                        }
                        else
                        {
                            // dir is in 60000ths of a degree, so 5400000 reads as 90.
                            Direction = long.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo) / 60000.0;
                        }
                        break;
                    case 's':
                        if (reader.Name[1] == 'x')
                        {
                            // Thousandths of a percent: 100000 reads back as 1.0 and 50000 as 0.5.
                            HorizontalScalingFactor = int.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo) / 100000.0;
                        }
                        else
                        {
                            VerticalScalingFactor = int.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo) / 100000.0;
                        }
                        break;
                    case 'k':
                        if (reader.Name[1] == 'x')
                        {
                            // kx and ky use the same 60000ths-of-a-degree scale as WriteContent.
                            HorizontalSkew = int.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo) / 60000.0;
                        }
                        else
                        {
                            VerticalSkew = int.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo) / 60000.0;
                        }
                        break;
                    case 'a':
                        Alignment = Effect.ReadAlignment(reader);
                        break;
                    case 'r':
                        RotateWithShape = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                        break;
                }
            }
            while (reader.MoveToNextAttribute());
        }

        // A self-closing element has no children to read.
        if (isEmptyElement)
        {
            return;
        }

        // Children named after one of the six colour elements go to _e.Import; every other child
        // is skipped. The first EndElement met returns, which is this element's end tag as long as
        // each handler consumes its child's whole subtree.
        while (reader.Read())
        {
            XmlNodeType nodeType = reader.NodeType;
            if (nodeType == XmlNodeType.Element)
            {
                string localName = reader.LocalName;
                if (localName == "scrgbClr" || localName == "srgbClr" || localName == "hslClr" || localName == "sysClr" || localName == "schemeClr" || localName == "prstClr")
                {
                    _e.Import(reader);
                }
                else
                {
                    OpenXmlHelper.IgnoreReadingElement(reader);
                }
            }
            else if (nodeType == XmlNodeType.EndElement)
            {
                return;
            }
        }
    }

    public override Rectangle Transform(Rectangle shapeBounds, Rectangle geometryBounds, Rotation threeDRotation, double rotation, bool flipV, bool flipH, double zoomScale)
    {
        // After rotation or skew the corners no longer form an axis-aligned rectangle. So each
        // corner is mapped and the axis-aligned box around the four results is returned.
        Point[] array = new Point[4]
        {
                new Point(geometryBounds.Left, geometryBounds.Top),
                new Point(geometryBounds.Right, geometryBounds.Top),
                new Point(geometryBounds.Right, geometryBounds.Bottom),
                new Point(geometryBounds.Left, geometryBounds.Bottom)
        };
        array = ApplyRotationAndFlip(array, threeDRotation, shapeBounds, geometryBounds, zoomScale, rotation, flipV, flipH);
        double minX;
        double maxX;
        double minY;
        double maxY;
        GeometryHelper.MinMax(array, out minX, out maxX, out minY, out maxY);
        return new Rectangle(minX, minY, maxX - minX, maxY - minY);
    }

    public override Rectangle InverseTransform(Rectangle shapeBounds, Rectangle geometryBounds, Rectangle effectRect, Rotation threeDRotation, double rotation, bool flipV, bool flipH, double zoomScale)
    {
        // Runs the corners of a shadow-space rectangle back through the inverse chain and boxes
        // the result. Boxing a turned quad enlarges it, so Transform followed by InverseTransform
        // can return more than the input when rotation or skew is present.
        Point[] points = new Point[4]
        {
                new Point(effectRect.Left, effectRect.Top),
                new Point(effectRect.Right, effectRect.Top),
                new Point(effectRect.Right, effectRect.Bottom),
                new Point(effectRect.Left, effectRect.Bottom)
        };
        points = InverseApplyRotationAndFlip(points, threeDRotation, shapeBounds, geometryBounds, zoomScale, rotation, flipV, flipH);
        double minX;
        double maxX;
        double minY;
        double maxY;
        GeometryHelper.MinMax(points, out minX, out maxX, out minY, out maxY);
        return new Rectangle(minX, minY, maxX - minX, maxY - minY);
    }

    private void GetBounds(PointF[] points, out float minX, out float maxX, out float minY, out float maxY)
    {
        // One pass over the points. For an empty array, min stays at the largest float and max at
        // its negative, giving an inverted range.
        minX = (minY = 3.40282347E+38f);
        maxX = (maxY = -3.40282347E+38f);
        int num = 0;
        while (num < points.Length)
        {
            float x = points[num].X;
            if (minX > x)
            {
                minX = x;
            }

            if (maxX < x)
            {
                maxX = x;
            }

            x = points[num].Y;
            if (minY > x)
            {
                minY = x;
            }

            if (maxY < x)
            {
                maxY = x;
            }

            num++;
        }
    }

    internal Quaternion ToQuaternion(Rotation threeDFormat)
    {
        // Degrees are converted to radians. Longitude is used as 360 minus its value, and
        // revolution as the negated 360-minus value, so revolution 30 gives -330 degrees, the same
        // turn as 30.
        double num = (360.0 - threeDFormat.Longitude) * 0.017453292519943295;
        double num2 = threeDFormat.Latitude * 0.017453292519943295;
        double num3 = -(360.0 - threeDFormat.Revolution) * 0.017453292519943295;
        Quaternion quaternion = Quaternion.CreateFromYawPitchRoll((float)num, 0f, 0f);
        Quaternion quaternion2 = Quaternion.CreateFromYawPitchRoll(0f, (float)num2, 0f);
        Quaternion quaternion3 = Quaternion.CreateFromYawPitchRoll(0f, 0f, (float)num3);
        // Concatenate applies its first argument first, so yaw is applied, then pitch, then roll.
        return Quaternion.Concatenate(Quaternion.Concatenate(quaternion, quaternion2), quaternion3);
    }

    internal Point[] RotatePoints(Point[] points, Rotation threeDFormat, float centerX, float centerY)
    {
        Quaternion quaternion = ToQuaternion(threeDFormat);
        int num = points.Length;
        int num2 = 0;
        while (num2 < num)
        {
            // Each point is rotated about (centerX, centerY) in the z = 0 plane. Only x and y of
            // the result are kept, a flat projection with no perspective, and the same array is
            // changed and returned.
            Vector3 vector = new Vector3((float)points[num2].X - centerX, (float)points[num2].Y - centerY, 0f);
            Vector3 vector2 = Vector3.Transform(vector, quaternion);
            points[num2] = new Point(vector2.X + centerX, vector2.Y + centerY);
            num2++;
        }

        return points;
    }

    internal Point[] ApplyRotationAndFlip(Point[] points, Rotation threeDRotation, Rectangle shapeBounds, Rectangle geometryBounds, double zoomScale, double rotation, bool flipV, bool flipH)
    {
        // The revolution is taken out of the quaternion below and applied later as a 2D turn. With
        // RotateWithShape, revolution 0 and rotation 30 give -30, and the points are then turned
        // by 30 degrees about the geometry centre.
        double num = RotateWithShape ? (threeDRotation.Revolution - rotation) : threeDRotation.Revolution;
        threeDRotation = new Rotation(threeDRotation.Latitude, threeDRotation.Longitude, 0.0);
        // The tilt pivots on half the shape's width and height, not on the geometry centre used
        // for the later turn.
        float num2 = (float)(shapeBounds.Width / 2.0);
        float num3 = (float)(shapeBounds.Height / 2.0);
        Point[] array = RotatePoints(points, threeDRotation, num2, num3);
        // Offset, skew and scale come after the tilt, so they act on the tilted points; the offset
        // vector gets the same tilt inside OffsetShadowPoints.
        OffsetShadowPoints(geometryBounds, array, zoomScale, threeDRotation);
        // GDI+ Matrix works on PointF, so the points are copied to single precision here and
        // copied back at the end.
        PointF[] array2 = new PointF[array.Length];
        for (int i = 0; i < array.Length; i++)
        {
            array2[i] = new PointF((float)array[i].X, (float)array[i].Y);
        }

        if (num != 0.0)
        {
            num2 = (float)(geometryBounds.X + geometryBounds.Width / 2.0);
            num3 = (float)(geometryBounds.Y + geometryBounds.Height / 2.0);
            Matrix matrix = new Matrix(1f, 0f, 0f, 1f, 0f - num2, 0f - num3);
            matrix.Rotate((float)(0.0 - num), MatrixOrder.Append);
            matrix.Translate(num2, num3, MatrixOrder.Append);
            matrix.TransformPoints(array2);
            matrix.Dispose();
        }

        // When the shadow does not follow the shape, it is still turned by the shape rotation, but
        // about the centre of its own current bounding box. A rotation that is a multiple of 360,
        // including 0 and -720, skips this.
        if (!RotateWithShape && rotation % 360.0 != 0.0)
        {
            float minX;
            float maxX;
            float minY;
            float maxY;
            GetBounds(array2, out minX, out maxX, out minY, out maxY);
            num2 = (minX + maxX) / 2f;
            num3 = (minY + maxY) / 2f;
            Matrix matrix2 = new Matrix(1f, 0f, 0f, 1f, 0f - num2, 0f - num3);
            matrix2.Rotate((float)rotation, MatrixOrder.Append);
            matrix2.Translate(num2, num3, MatrixOrder.Append);
            matrix2.TransformPoints(array2);
            matrix2.Dispose();
        }
        else if (RotateWithShape)
        {
            Matrix matrix3 = new Matrix();
            // The pivot here is half the shape size, reset because the revolution step above may
            // have moved it to the geometry centre.
            num2 = (float)(shapeBounds.Width / 2.0);
            num3 = (float)(shapeBounds.Height / 2.0);
            matrix3.Translate(0f - num2, 0f - num3, MatrixOrder.Append);
            matrix3.Scale(flipH ? (-1) : 1, flipV ? (-1) : 1, MatrixOrder.Append);
            matrix3.Translate(num2, num3, MatrixOrder.Append);
            matrix3.TransformPoints(array2);
            matrix3.Dispose();
        }

        for (int j = 0; j < array.Length; j++)
        {
            // array is the object RotatePoints returned, which is the caller's points array, so
            // the caller's points are overwritten with the results.
            array[j] = new Point(array2[j].X, array2[j].Y);
        }

        return array;
    }

    internal void OffsetShadowPoints(Rectangle bounds, Point[] points, double zoomScale, Rotation threeDRotation)
    {
        float num;
        // Anchor x is the left edge for the three Left alignments, the right edge for the three
        // Right ones, and the centre otherwise. Anchor y is picked the same way from top, bottom
        // or middle. Bounds at (10, 20) sized 100 by 50 with the default Bottom give (60, 70).
        if (Alignment == RectAlignment.TopLeft || Alignment == RectAlignment.BottomLeft || Alignment == RectAlignment.Left)
        {
            num = (float)bounds.Left;
        }
        else if (Alignment == RectAlignment.TopRight || Alignment == RectAlignment.BottomRight || Alignment == RectAlignment.Right)
        {
            num = (float)bounds.Right;
        }
        else
        {
            num = (float)(bounds.X + bounds.Width / 2.0);
        }

        float f;
        if (Alignment == RectAlignment.TopLeft || Alignment == RectAlignment.Top || Alignment == RectAlignment.TopRight)
        {
            f = (float)bounds.Top;
        }
        else if (Alignment == RectAlignment.BottomLeft || Alignment == RectAlignment.Bottom || Alignment == RectAlignment.BottomRight)
        {
            f = (float)bounds.Bottom;
        }
        else
        {
            f = (float)(bounds.Y + bounds.Height / 2.0);
        }

        float horizontalSkew = (float)HorizontalSkew;
        float verticalSkew = (float)VerticalSkew;
        float horizontalScalingFactor = (float)HorizontalScalingFactor;
        float verticalScalingFactor = (float)VerticalScalingFactor;
        // The offset is Distance times zoom along Direction in degrees. Distance 4, zoom 2 and
        // Direction 90 give about (0, 8).
        double distance = Distance * zoomScale;
        double angle = Direction * 3.141592653589793 / 180.0;
        double num2 = distance * Math.Cos(angle);
        double num3 = distance * Math.Sin(angle);
        Point[] offset = new Point[1] { new Point(num2, num3) };
        // The offset vector gets the same 3D tilt as the points, about the origin because it is a
        // displacement rather than a position.
        RotatePoints(offset, threeDRotation, 0f, 0f);
        num2 = offset[0].X;
        num3 = offset[0].Y;
        Matrix matrix = CreateShadowMatrix(num, f, horizontalSkew, verticalSkew, horizontalScalingFactor, verticalScalingFactor, (float)num2, (float)num3);
        PointF[] array = new PointF[points.Length];
        for (int i = 0; i < points.Length; i++)
        {
            array[i] = new PointF((float)points[i].X, (float)points[i].Y);
        }

        matrix.TransformPoints(array);
        // Matrix wraps a native GDI+ object, so each one is disposed as soon as its points are
        // mapped.
        matrix.Dispose();
        for (int j = 0; j < points.Length; j++)
        {
            points[j] = new Point(array[j].X, array[j].Y);
        }
    }

    private Matrix CreateShadowMatrix(float originX, float originY, float horizontalSkew, float verticalSkew, float horizontalScale, float verticalScale, float offsetX, float offsetY)
    {
        // Composed in order: move the anchor to the origin, shear, scale, move back, then add the
        // offset; Append places each step after those already present.
        Matrix matrix = new Matrix(1f, 0f, 0f, 1f, 0f - originX, 0f - originY);
        // GDI+ maps x' = x*m11 + y*m21 + dx and y' = x*m12 + y*m22 + dy, so m21 shifts x by y and
        // m12 shifts y by x. With a horizontal skew of 45, a point 10 below the anchor moves 10
        // right before scaling.
        Matrix matrix2 = new Matrix(1f, (float)Math.Tan(verticalSkew * 3.141592653589793 / 180.0), (float)Math.Tan(horizontalSkew * 3.141592653589793 / 180.0), 1f, 0f, 0f);
        matrix.Multiply(matrix2, MatrixOrder.Append);
        matrix2.Dispose();
        matrix.Scale(horizontalScale, verticalScale, MatrixOrder.Append);
        matrix.Translate(originX, originY, MatrixOrder.Append);
        matrix.Translate(offsetX, offsetY, MatrixOrder.Append);
        return matrix;
    }

    internal Point[] InverseApplyRotationAndFlip(Point[] points, Rotation threeDRotation, Rectangle shapeBounds, Rectangle geometryBounds, double zoomScale, double rotation, bool flipV, bool flipH)
    {
        // Works in single precision throughout and writes the results back into the caller's
        // points array, which is also returned.
        PointF[] array = new PointF[points.Length];
        for (int i = 0; i < points.Length; i++)
        {
            array[i] = new PointF((float)points[i].X, (float)points[i].Y);
        }

        float num = (float)(shapeBounds.Width / 2.0);
        float num2 = (float)(shapeBounds.Height / 2.0);
        // With RotateWithShape, one matrix flips the points about half the shape size (a flip is
        // its own inverse) and turns them back by the shape rotation.
        if (RotateWithShape)
        {
            Matrix matrix = new Matrix();
            matrix.Translate(0f - num, 0f - num2, MatrixOrder.Append);
            matrix.Scale(flipH ? (-1) : 1, flipV ? (-1) : 1, MatrixOrder.Append);
            matrix.Rotate((float)(0.0 - rotation), MatrixOrder.Append);
            matrix.Translate(num, num2, MatrixOrder.Append);
            matrix.TransformPoints(array);
            matrix.Dispose();
        }
        else if (!RotateWithShape && rotation % 360.0 != 0.0)
        {
            float minX;
            float maxX;
            float minY;
            float maxY;
            GetBounds(array, out minX, out maxX, out minY, out maxY);
            num = (minX + maxX) / 2f;
            num2 = (minY + maxY) / 2f;
            Matrix matrix2 = new Matrix(1f, 0f, 0f, 1f, 0f - num, 0f - num2);
            matrix2.Rotate((float)(0.0 - rotation), MatrixOrder.Append);
            matrix2.Translate(num, num2, MatrixOrder.Append);
            matrix2.TransformPoints(array);
            matrix2.Dispose();
        }

        // Same net angle as the forward chain, applied with the opposite sign about the geometry
        // centre.
        double num3 = (RotateWithShape ? (threeDRotation.Revolution - rotation) : threeDRotation.Revolution);
        if (num3 != 0.0)
        {
            num = (float)(geometryBounds.X + geometryBounds.Width / 2.0);
            num2 = (float)(geometryBounds.Y + geometryBounds.Height / 2.0);
            Matrix matrix3 = new Matrix(1f, 0f, 0f, 1f, 0f - num, 0f - num2);
            matrix3.Rotate((float)num3, MatrixOrder.Append);
            matrix3.Translate(num, num2, MatrixOrder.Append);
            matrix3.TransformPoints(array);
            matrix3.Dispose();
        }

        // The anchor and offset are recomputed from the current properties, so those properties
        // must be the same as in the forward call for the inverse to match.
        InverseOffsetShadowPoints(geometryBounds, array, zoomScale, threeDRotation);
        // An empty 3D rotation skips the quaternion step. Otherwise the revolution is zeroed here
        // as in the forward chain, because it was handled as a 2D turn above.
        if (!threeDRotation.IsEmpty())
        {
            threeDRotation = new Rotation(threeDRotation.Latitude, threeDRotation.Longitude, 0.0);
            array = InverseRotatePoints(array, threeDRotation, num, num2);
        }

        for (int i = 0; i < points.Length; i++)
        {
            points[i] = new Point(array[i].X, array[i].Y);
        }

        return points;
    }

    internal void InverseOffsetShadowPoints(Rectangle bounds, PointF[] points, double zoomScale, Rotation threeDRotation)
    {
        float num;
        // Anchor choice repeats OffsetShadowPoints case for case, and the two must stay in step or
        // the inverse pivots on a different point. This method changes the passed PointF array in
        // place.
        if (Alignment == RectAlignment.TopLeft || Alignment == RectAlignment.BottomLeft || Alignment == RectAlignment.Left)
        {
            num = (float)bounds.Left;
        }
        else if (Alignment == RectAlignment.TopRight || Alignment == RectAlignment.BottomRight || Alignment == RectAlignment.Right)
        {
            num = (float)bounds.Right;
        }
        else
        {
            num = (float)(bounds.X + bounds.Width / 2.0);
        }

        float f;
        if (Alignment == RectAlignment.TopLeft || Alignment == RectAlignment.Top || Alignment == RectAlignment.TopRight)
        {
            f = (float)bounds.Top;
        }
        else if (Alignment == RectAlignment.BottomLeft || Alignment == RectAlignment.Bottom || Alignment == RectAlignment.BottomRight)
        {
            f = (float)bounds.Bottom;
        }
        else
        {
            f = (float)(bounds.Y + bounds.Height / 2.0);
        }

        double distance = Distance * zoomScale;
        double angle = Direction * 3.141592653589793 / 180.0;
        float num2 = (float)(distance * Math.Cos(angle));
        float num3 = (float)(distance * Math.Sin(angle));
        Point[] offset = new Point[1] { new Point(num2, num3) };
        RotatePoints(offset, threeDRotation, 0f, 0f);
        num2 = (float)offset[0].X;
        num3 = (float)offset[0].Y;
        Matrix matrix = CreateInverseShadowMatrix(num, f, (float)HorizontalSkew, (float)VerticalSkew, (float)HorizontalScalingFactor, (float)VerticalScalingFactor, num2, num3);
        matrix.TransformPoints(points);
        matrix.Dispose();
    }

    private Matrix CreateInverseShadowMatrix(float originX, float originY, float horizontalSkew, float verticalSkew, float horizontalScale, float verticalScale, float offsetX, float offsetY)
    {
        // Steps run in reverse of CreateShadowMatrix: remove the offset, move the anchor to the
        // origin, divide out the scale, shear with negated tangents, move back. A horizontal scale
        // of 2 becomes 0.5 here.
        Matrix matrix = new Matrix();
        matrix.Translate(0f - offsetX, 0f - offsetY, MatrixOrder.Append);
        matrix.Translate(0f - originX, 0f - originY, MatrixOrder.Append);
        matrix.Scale(1f / horizontalScale, 1f / verticalScale, MatrixOrder.Append);
        Matrix matrix2 = new Matrix(1f, (float)(0.0 - Math.Tan(verticalSkew * 3.141592653589793 / 180.0)), (float)(0.0 - Math.Tan(horizontalSkew * 3.141592653589793 / 180.0)), 1f, 0f, 0f);
        matrix.Multiply(matrix2, MatrixOrder.Append);
        matrix2.Dispose();
        matrix.Translate(originX, originY, MatrixOrder.Append);
        return matrix;
    }

    internal PointF[] InverseRotatePoints(PointF[] points, Rotation threeDRotation, float centerX, float centerY)
    {
        // The conjugate of a unit quaternion is its inverse, and CreateFromYawPitchRoll yields
        // unit quaternions. Each point is turned back about the centre, z is again dropped, and
        // the passed array is changed and returned.
        Quaternion quaternion = ToQuaternion(threeDRotation);
        Quaternion inverse = Quaternion.Conjugate(quaternion);
        int num = points.Length;
        int num2 = 0;
        while (num2 < num)
        {
            Vector3 source = new Vector3(points[num2].X - centerX, points[num2].Y - centerY, 0f);
            Vector3 vector = Vector3.Transform(source, inverse);
            points[num2] = new PointF(vector.X + centerX, vector.Y + centerY);
            num2++;
        }

        return points;
    }
}
