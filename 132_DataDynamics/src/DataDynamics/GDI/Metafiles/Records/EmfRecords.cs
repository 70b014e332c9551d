/*
 * Parses single EMF records from a BinaryReader that already sits past each record's 8-byte
 * type-and-size header, and replays them onto an IRenderDevice. Every concrete class derives from
 * MetaRecordBase and reads its fixed fields in the constructor. Most constructors first check that
 * the passed record type is one they handle. The decoded values are kept until Render turns them
 * into device calls: setting transforms, pens, extents, origins or clip state, or drawing shapes
 * and bitmaps. State-setting records such as SaveDC, SelectObject or SetWorldTransform only affect
 * later drawing if records are rendered in file order.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Globalization;

namespace DataDynamics.GDI.Metafiles.Records
{
    /// <summary>
    /// Handles record types that have no dedicated parser. It consumes the payload so the stream
    /// lands on the next record, keeps the raw bytes and draws nothing.
    /// </summary>
    internal sealed class GenericMetaRecord : MetaRecordBase
    {
        /// <summary>
        /// Raw payload, left null when the record has no bytes past its 8-byte header.
        /// </summary>
        private readonly byte[] _data;

        /// <summary>
        /// RecordSize includes the 8-byte header that was already read, so RecordSize - 8 bytes
        /// remain. A 20-byte record reads 12 bytes, and a record of 8 bytes or less reads nothing.
        /// </summary>
        public GenericMetaRecord(System.IO.BinaryReader reader, EmfRecordType recordType, int recordSize) : base(recordType, recordSize, reader.BaseStream.Position)
        {
            //Just burn up the rest of the record data.
            if (RecordSize - 8 > 0)
            {
                _data = reader.ReadBytes(RecordSize - 8);
            }
        }

        public byte[] Data
        {
            get
            {
                return _data;
            }
        }

        public override string ToString()
        {
            // Shows the payload length between asterisks, which sets these undecoded records apart
            // from the ones built by MetaRecordBase.CreateDebugString.
            return string.Format(CultureInfo.InvariantCulture, "***{0} ({1})***", RecordType, RecordSize - 8);
        }

        #region MetafileEntry Implementation
        /// <summary>
        /// Draws nothing, so an undecoded record has no visual effect.
        /// </summary>
        public override void Render(IRenderDevice renderDevice) { }
        #endregion
    }

    /// <summary>
    /// Shared by MoveToEx and LineTo, which carry the same payload of one 32-bit point. The stored
    /// RecordType decides at render time whether the point moves the current position or draws to
    /// it.
    /// </summary>
    internal class LineTo : MetaRecordBase
    {
        public Point ptl;

        public LineTo(System.IO.BinaryReader reader, EmfRecordType recordType, int recordSize) : base(recordType, recordSize, reader.BaseStream.Position)
        {
            switch (recordType)
            {
                case EmfRecordType.MoveToEx:
                case EmfRecordType.LineTo:

                    // Reads x and then y as signed 32-bit logical coordinates.
                    ptl = new Point(reader.ReadInt32(), reader.ReadInt32());
                    break;

                default:
                    throw new ArgumentException("Expected MoveToEx or LineTo", "recordType");
            }
        }

        public override void Render(IRenderDevice renderDevice)
        {
            // MoveToEx only updates the device's current position, and every other stored type
            // draws to ptl. A LineTo therefore depends on the MoveTo or drawing rendered before
            // it.
            if (RecordType == EmfRecordType.MoveToEx)
                renderDevice.MoveTo(ptl);
            else
                renderDevice.DrawLineTo(ptl);
        }
    }

    /// <summary>
    /// Base for every decoded record. It stores the type, the declared size and the stream offset,
    /// provides the shared debug text, and leaves Render to each subclass.
    /// </summary>
    internal abstract class MetaRecordBase
    {
        private readonly EmfRecordType _recordType;
        private readonly int _recordSize;
        /// <summary>
        /// Stream offset of the payload, that is, the reader position after the header when the
        /// subclass constructor ran.
        /// </summary>
        private readonly int _position;

        public abstract void Render(IRenderDevice renderDevice);

        protected MetaRecordBase(EmfRecordType recordType, int recordSize, long position)
        {
            _recordType = recordType;
            _recordSize = recordSize;
            // The long stream position is narrowed to int here. The debug strings print it as hex.
            _position = (int)position;
        }

        protected long Position
        {
            get
            {
                return _position;
            }
        }

        public virtual EmfRecordType RecordType
        {
            get
            {
                return _recordType;
            }
        }

        public virtual int RecordSize
        {
            get
            {
                return _recordSize;
            }
        }

        public override string ToString()
        {
            return CreateDebugString();
        }

        /// <summary>
        /// Most of the record debug strings are similar, so this overload is so more fancy ones don't need code duplication
        /// </summary>
        protected string CreateDebugString()
        {
            // By default the extra text is the payload length, so a 16-byte record shows 8.
            return CreateDebugString(Convert.ToString(RecordSize - 8));
        }

        protected string CreateDebugString(string extraData)
        {
            // The argument order differs from the placeholder order: the position is printed first
            // as four-digit lowercase hex. A 16-byte LineTo at position 28 gives "0x001c: LineTo
            // (8)".
            return string.Format(CultureInfo.InvariantCulture, "0x{1:x4}: {0} ({2})", RecordType, Position, extraData);
        }
    }

    /// <summary>
    /// Combines a 2x3 affine matrix with the device's world transform, using a mode value that is
    /// stored after the matrix.
    /// </summary>
    internal sealed class ModifyWorldTransform : MetaRecordBase
    {
        #region Some nested types to help out with strong typing enumeration values
        /// <summary>
        /// The numeric values match the stored mode field, so the constructor casts the int
        /// straight to this enum. Any other value casts without error but matches no case in
        /// Render.
        /// </summary>
        private enum ModifyWorldTransformMode
        {
            Identity = 0x0001,
            LeftMultiply = 0x0002,
            RightMultiply = 0x0003,
            Set = 0x0004
        };
        #endregion

        private readonly Matrix xform;
        private readonly ModifyWorldTransformMode mode;

        public ModifyWorldTransform(System.IO.BinaryReader reader, EmfRecordType recordType, int recordSize) : base(recordType, recordSize, reader.BaseStream.Position)
        {
            if (recordType != EmfRecordType.ModifyWorldTransform)
                throw new System.ArgumentException("recordType");
            // The six floats come in the order eM11, eM12, eM21, eM22, eDx, eDy, which is also the
            // argument order of the Matrix constructor.
            float A = reader.ReadSingle();
            float B = reader.ReadSingle();
            float C = reader.ReadSingle();
            float D = reader.ReadSingle();
            float E = reader.ReadSingle();
            float F = reader.ReadSingle();
            xform = new Matrix(A, B, C, D, E, F);
            // The mode follows the six floats in the payload, so it has to be read last.
            mode = (ModifyWorldTransformMode)reader.ReadInt32();
        }

        #region Public Methods
        public override void Render(IRenderDevice renderDevice)
        {
            switch (mode)
            {
                case ModifyWorldTransformMode.Identity:
                    // Identity ignores the stored matrix and resets the device to a new identity
                    // Matrix.
                    renderDevice.SetTransform(new Matrix());
                    break;

                case ModifyWorldTransformMode.RightMultiply:
                    // Append applies the record's matrix after the transform already on the
                    // device.
                    renderDevice.MultiplyTransform(xform, MatrixOrder.Append);
                    break;

                case ModifyWorldTransformMode.LeftMultiply:
                    // LeftMultiply prepends, so the record's matrix is applied before the existing
                    // transform. A mode value outside the four cases changes nothing.
                    renderDevice.MultiplyTransform(xform, MatrixOrder.Prepend);
                    break;

                case ModifyWorldTransformMode.Set:
                    // Set replaces the device transform with the stored matrix, whatever was there
                    // before.
                    renderDevice.SetTransform(xform);
                    break;
            }
        }

        public override string ToString()
        {
            // Elements returns the six values in constructor order, printed here under scale,
            // rotation and offset labels.
            return string.Format(CultureInfo.InvariantCulture, "{0} (Sx:{1}, Sy:{2}, Rx:{3}, Ry:{4}, Dx:{5}, Dy:{6})", RecordType, xform.Elements[0], xform.Elements[1], xform.Elements[2], xform.Elements[3], xform.Elements[4], xform.Elements[5]);
        }
        #endregion
    }

    /// <summary>
    /// Pie wedge built from a bounding box and two radial end points. DrawPie receives all three
    /// unchanged.
    /// </summary>
    internal class Pie : MetaRecordBase
    {
        private readonly RectL box;
        private readonly PointF ptStart;
        private readonly PointF ptEnd;

        public Pie(System.IO.BinaryReader reader, EmfRecordType recordType, int recordSize) : base(recordType, recordSize, reader.BaseStream.Position)
        {
            if (recordType != EmfRecordType.Pie)
                throw new System.ArgumentException("recordType");
            // Field order is the box (four 32-bit edges), then the start x,y, then the end x,y.
            box = RectL.Read(reader);
            // Point converts implicitly to PointF, so the coordinates stay whole numbers.
            ptStart = new Point(reader.ReadInt32(), reader.ReadInt32());
            ptEnd = new Point(reader.ReadInt32(), reader.ReadInt32());
        }

        public override string ToString()
        {
            // base.ToString supplies the position and payload length before the shape fields.
            return string.Format(CultureInfo.InvariantCulture, "{0} box: {1} Start {2} End {3}", base.ToString(), box.ToString(), ptStart.ToString(), ptEnd.ToString());
        }

        public override void Render(IRenderDevice renderDevice)
        {
            renderDevice.DrawPie(box, ptStart, ptEnd);
        }
    }


    /// <summary>
    /// Holds several polygons in one record. Their 16-bit coordinates sit in one flat array that is
    /// split up by a table of per-polygon point counts.
    /// </summary>
    internal class PolyPolyGon16 : MetaRecordBase
    {
        public RectL Box;
        public int nPolys;
        public int totalNumOfPoints;
        public int[] pointCountsForEachPoly;

        // Array of points in logical units that apply to all
        // polygons. Each polygon is specified as a consecutive
        // sequence of points, the number of which is given by
        // the corresponding entry in the PointCount array.
        public PointF[] points;

        public PolyPolyGon16(System.IO.BinaryReader reader, EmfRecordType recordType, int recordSize) : base(recordType, recordSize, reader.BaseStream.Position)
        {
            if (recordType != EmfRecordType.PolyPolyGon16)
                throw new System.ArgumentException("recordType");
            Box = RectL.Read(reader);
            nPolys = reader.ReadInt32();
            // get the total number of points of all polys
            totalNumOfPoints = reader.ReadInt32();
            // The fixed part is 32 bytes: an 8-byte header, 16 bytes of bounds and two 4-byte
            // counts. Each count entry and each 16-bit x,y pair takes 4 more bytes. For 2 polygons
            // with 10 points, 48 bytes are needed, so recordSize must be at least 80. The long
            // arithmetic keeps large counts from wrapping before the comparison.
            if (nPolys < 0 || totalNumOfPoints < 0 || ((long)nPolys + totalNumOfPoints) * 4L > recordSize - 32L)
                throw new System.ArgumentException("Polygon counts exceed the record size.", "recordSize");
            // Allocated only after the size check has limited nPolys to what the record can hold.
            pointCountsForEachPoly = new int[nPolys];
            // get array of polygon point count, with the count of the points in each polygon
            long countedPoints = 0;
            for (int i = 0; i < nPolys; i++)
            {
                pointCountsForEachPoly[i] = reader.ReadInt32();
                // Negative counts are rejected, so the running sum and the slicing in Render only
                // move forward.
                if (pointCountsForEachPoly[i] < 0)
                    throw new System.ArgumentException("Polygon point count is negative.", "recordSize");
                countedPoints += pointCountsForEachPoly[i];
            }
            // The sum may be smaller than the total, in which case Render never reaches the
            // trailing points. A larger sum would make Render index past the end of points.
            if (countedPoints > totalNumOfPoints)
                throw new System.ArgumentException("Polygon point counts exceed the total number of points.", "recordSize");
            // get the actual x, y point pairs...
            points = new PointF[totalNumOfPoints];
            for (int i = 0; i < totalNumOfPoints; i++)
            {
                // Each coordinate is a signed 16-bit value widened to float.
                points[i].X = reader.ReadInt16();
                points[i].Y = reader.ReadInt16();
            }
        }

        /// <summary>
        /// Builds one GdiPolygon per count entry by taking consecutive slices of points. Counts [3,
        /// 4] take points 0-2 for the first polygon and then points 3-6.
        /// </summary>
        public override void Render(IRenderDevice renderDevice)
        {
            int pointArrayIndex = 0;
            PointF[] PolyPoints;
            GdiPolygon[] Polys = new GdiPolygon[nPolys];

            // this is pretty ugly, we're re-creating the
            // external Polygon array version of this function
            // to do this... the polys and points are mixed
            // together....
            for (int i = 0; i < nPolys; i++)
            {
                // Get the pair of points...
                int lenThisPoly = pointCountsForEachPoly[i];
                PolyPoints = new PointF[lenThisPoly];
                for (int j = 0; j < lenThisPoly; j++)
                {
                    PolyPoints[j] = points[pointArrayIndex];
                    // The index carries on across polygons, so each slice starts where the
                    // previous one ended.
                    pointArrayIndex++;
                }
                Polys[i] = new GdiPolygon(PolyPoints);
            }
            // Every polygon is handed to the device in one call rather than one call per polygon.
            renderDevice.Polygons(Polys);
        }
    }

    /// <summary>
    /// Handles ten record types: PolyBezier, Polygon, PolyLine, PolyBezierTo and PolyLineTo, plus
    /// their 16-bit versions. The record type picks the coordinate width when reading and the
    /// device call when rendering.
    /// </summary>
    internal class PolyShape16 : MetaRecordBase
    {
        private readonly RectL bounds;
        private readonly int pointCount;
        private readonly PointF[] linePoints;

        public PolyShape16(System.IO.BinaryReader reader, EmfRecordType recordType, int recordSize) : base(recordType, recordSize, reader.BaseStream.Position)
        {
            switch (recordType)
            {
                case EmfRecordType.PolyBezier:
                case EmfRecordType.Polygon:
                case EmfRecordType.PolyLine:
                case EmfRecordType.PolyBezierTo:
                case EmfRecordType.PolyLineTo:
                case EmfRecordType.PolyBezierTo16:
                case EmfRecordType.Polygon16:
                case EmfRecordType.PolyLine16:
                case EmfRecordType.PolyBezier16:
                case EmfRecordType.PolyLineTo16:
                    break;

                default:
                    throw new ArgumentException("recordType must be PolyLine16, PolyBezier16, Polygon16, PolyBezierTo16, or PolyLineTo16.", "recordType");
            }

            bounds = RectL.Read(reader);
            pointCount = reader.ReadInt32();

            // The 16-bit versions store each point as two Int16 values (4 bytes). The 32-bit
            // versions use two Int32 values (8 bytes).
            long pointSize = (recordType == EmfRecordType.PolyBezierTo16
                || recordType == EmfRecordType.Polygon16
                || recordType == EmfRecordType.PolyLine16
                || recordType == EmfRecordType.PolyBezier16
                || recordType == EmfRecordType.PolyLineTo16) ? 4L : 8L;
            // The fixed part is 28 bytes: an 8-byte header, 16 bytes of bounds and a 4-byte count.
            // A PolyLine16 with 3 points needs 12 more bytes, so recordSize must be at least 40.
            // The same 3 points as PolyLine need 24 bytes and a size of at least 52. Multiplying
            // by the long pointSize keeps a large count from wrapping.
            if (pointCount < 0 || pointCount * pointSize > recordSize - 28L)
                throw new ArgumentException("Point count exceeds the record size.", "recordSize");

            // A count of zero gives an empty array, which Render still passes to the device.
            linePoints = new PointF[pointCount];

            switch (recordType)
            {
                case EmfRecordType.PolyBezier:
                case EmfRecordType.Polygon:
                case EmfRecordType.PolyLine:
                case EmfRecordType.PolyBezierTo:
                case EmfRecordType.PolyLineTo:
                    // 32-bit coordinates, read as x and then y.
                    for (int i = 0; i < pointCount; i++)
                    {
                        linePoints[i] = new PointF(reader.ReadInt32(), reader.ReadInt32());
                    }
                    break;

                case EmfRecordType.PolyBezierTo16:
                case EmfRecordType.Polygon16:
                case EmfRecordType.PolyLine16:
                case EmfRecordType.PolyBezier16:
                case EmfRecordType.PolyLineTo16:
                    // 16-bit coordinates, sign-extended into the float fields.
                    for (int i = 0; i < pointCount; i++)
                    {
                        linePoints[i] = new PointF(reader.ReadInt16(), reader.ReadInt16());
                    }
                    break;
            }
        }

        public override string ToString()
        {
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            // Lists every point after the header fields, so the text grows with pointCount.
            builder.AppendFormat("{0} Record Type {1} bounds: {2} Point Count: {3} Points", base.ToString(), RecordType.ToString(), bounds, pointCount);
            int iterations = pointCount;
            for (int i = 0; i < iterations; i++)
                builder.AppendFormat(CultureInfo.InvariantCulture, " {0}", linePoints[i]);
            return builder.ToString();
        }

        #region Public Methods
        /// <summary>
        /// Each 16-bit type shares a branch with its 32-bit version, because both were already read
        /// into the same PointF array.
        /// </summary>
        public override void Render(IRenderDevice renderDevice)
        {
            switch (RecordType)
            {
                case EmfRecordType.PolyLine16:
                case EmfRecordType.PolyLine:
                    renderDevice.DrawLines(linePoints);
                    break;

                case EmfRecordType.PolyBezier16:
                case EmfRecordType.PolyBezier:
                    renderDevice.DrawBeziers(linePoints);
                    break;

                case EmfRecordType.Polygon16:
                case EmfRecordType.Polygon:
                    renderDevice.Polygon(linePoints);
                    break;

                case EmfRecordType.PolyBezierTo16:
                case EmfRecordType.PolyBezierTo:
                    renderDevice.DrawBeziersTo(linePoints);
                    break;

                case EmfRecordType.PolyLineTo16:
                case EmfRecordType.PolyLineTo:
                    renderDevice.DrawLinesTo(linePoints);
                    break;
            }
        }
        #endregion
    }

    /// <summary>
    /// Rectangle and Ellipse share one payload: a bounding box given as left, top, right and
    /// bottom.
    /// </summary>
    internal class RectangleRecord : MetaRecordBase
    {
        private RectL rect;

        public RectangleRecord(System.IO.BinaryReader reader, EmfRecordType recordType, int recordSize) : base(recordType, recordSize, reader.BaseStream.Position)
        {
            if (recordType != EmfRecordType.Rectangle && recordType != EmfRecordType.Ellipse)
                throw new System.ArgumentException("recordType");
            rect = RectL.Read(reader);
        }

        #region Public Methods
        public override void Render(IRenderDevice renderDevice)
        {
            switch (RecordType)
            {
                case EmfRecordType.Ellipse:
                    // FromLTRB turns the edges into a position plus a size. Left 10 and right 50
                    // give a width of 40.
                    Rectangle ellipse = Rectangle.FromLTRB(rect.Left, rect.Top, rect.Right, rect.Bottom);
                    renderDevice.Ellipse(ellipse);
                    break;

                case EmfRecordType.Rectangle:
                    // The device call takes x, y, width and height, so the width and height are
                    // derived from the edges in the same way.
                    renderDevice.Rectangle(rect.Left, rect.Top, rect.Right - rect.Left, rect.Bottom - rect.Top);
                    break;
            }
        }
        #endregion
    }

    /// <summary>
    /// Returns to a saved device state. relative is the signed value from the record and is passed
    /// unchanged to RestoreContext.
    /// </summary>
    internal class RestoreDC : MetaRecordBase
    {
        private readonly int relative;

        public RestoreDC(System.IO.BinaryReader reader, EmfRecordType recordType, int recordSize) : base(recordType, recordSize, reader.BaseStream.Position)
        {
            if (recordType != EmfRecordType.RestoreDC)
                throw new System.ArgumentException("invalid recordType");
            relative = reader.ReadInt32();
        }

        #region Public Methods
        public override void Render(IRenderDevice renderDevice)
        {
            renderDevice.RestoreContext(relative);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "RestoreDc: Relative: {0}", relative);
        }
        #endregion
    }

    /// <summary>
    /// Rounded rectangle: box edges followed by the width and height that set the corner rounding.
    /// </summary>
    internal class RoundRect : MetaRecordBase
    {
        public RectL Box;
        public Size Corner;

        public RoundRect(System.IO.BinaryReader reader, EmfRecordType recordType, int recordSize) : base(recordType, recordSize, reader.BaseStream.Position)
        {
            if (recordType != EmfRecordType.RoundRect)
                throw new System.ArgumentException("recordType");
            Box = RectL.Read(reader);
            int width = reader.ReadInt32();
            int height = reader.ReadInt32();
            Corner = new Size(width, height);
        }

        #region Public Methods
        public override void Render(IRenderDevice renderDevice)
        {
            // Converts the edges to x, y, width and height as RectangleRecord does. A box of
            // 0,0,100,60 becomes a 100 by 60 shape.
            renderDevice.RoundRectangle(Box.Left, Box.Top, Box.Right - Box.Left, Box.Bottom - Box.Top, Corner.Width, Corner.Height);
        }
        #endregion
    }

    /// <summary>
    /// SaveDC has no payload, so the constructor only checks the type and reads nothing.
    /// </summary>
    internal class SaveDC : MetaRecordBase
    {
        public SaveDC(System.IO.BinaryReader reader, EmfRecordType recordType, int recordSize) : base(recordType, recordSize, reader.BaseStream.Position)
        {
            if (recordType != EmfRecordType.SaveDC)
                throw new System.ArgumentException("Expected EmfRecordType.SaveDC", "recordType");
        }

        #region Public Methods
        public override void Render(IRenderDevice renderDevice)
        {
            // Stores the device state on the device, where a later RestoreDC record reaches it
            // through RestoreContext.
            renderDevice.SaveContext();
        }
        #endregion
    }

    /// <summary>
    /// Turns the device's current path into clipping. The combine mode is read during parsing but
    /// checked only at render time.
    /// </summary>
    internal class SelectClipPath : MetaRecordBase
    {
        private readonly ClippingMode clipingMode;

        public SelectClipPath(System.IO.BinaryReader reader, EmfRecordType recordType, int recordSize) : base(recordType, recordSize, reader.BaseStream.Position)
        {
            if (recordType != EmfRecordType.SelectClipPath)
                throw new System.ArgumentException("Must be SelectClipPath", "recordType");
            clipingMode = (ClippingMode)reader.ReadInt32();
        }

        #region Public Methods
        public override void Render(IRenderDevice renderDevice)
        {
            switch (clipingMode)
            {
                // And narrows the existing clip to the path.
                case ClippingMode.And:
                    renderDevice.IntersectClipWithCurrentPath();
                    break;

                // Copy clears the clip first, so the result is the path alone.
                case ClippingMode.Copy:
                    renderDevice.ResetClip();
                    renderDevice.IntersectClipWithCurrentPath();
                    break;

                // Any other mode throws NotSupportedException during rendering, not when the
                // record is parsed.
                default:
                    throw new System.NotSupportedException("CombineMode");
            }
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0} ({1}), CombineType:{2}", RecordType, RecordSize - 8, clipingMode);
        }
        #endregion
    }

    /// <summary>
    /// Makes a pen, brush or font current, taken either from the stock objects or from the device's
    /// handle table.
    /// </summary>
    internal class SelectObject : MetaRecordBase
    {
        private readonly int handleIndex;

        public SelectObject(System.IO.BinaryReader reader, EmfRecordType recordType, int recordSize) : base(recordType, recordSize, reader.BaseStream.Position)
        {
            if (recordType != EmfRecordType.SelectObject)
                throw new System.ArgumentOutOfRangeException("recordType");
            handleIndex = reader.ReadInt32();
        }

        /// <summary>
        /// Set to true when Render selects a font. Nothing in this class sets it back to false.
        /// </summary>
        public bool IsFontObject { get; private set; }

        #region Public Methods
        public override void Render(IRenderDevice renderDevice)
        {
            // The high bit marks a stock object. The int is sign-extended to long, so any negative
            // handleIndex passes this test, and the low 31 bits give the stock object number.
            if ((handleIndex & 0x80000000L) != 0L)
            {
                GdiObjectKind objectKind;
                // CreateStockObject also reports the object's kind, which picks the device
                // property to set. Kinds other than brush, font and pen change nothing.
                object gdiObject = GdiObjectFactory.CreateStockObject((GdiStockObject)(handleIndex & 0x7FFFFFFF), out objectKind);
                switch (objectKind)
                {
                    case GdiObjectKind.Brush:
                        renderDevice.Brush = (Brush)gdiObject;
                        break;
                    case GdiObjectKind.Font:
                        renderDevice.Font = (Font)gdiObject;
                        IsFontObject = true;
                        break;
                    case GdiObjectKind.Pen:
                        renderDevice.Pen = (Pen)gdiObject;
                        break;
                }
            }
            else
            {
                object obj;
                try
                {
                    // Otherwise the index points into the device's HandleTable. An
                    // ArgumentOutOfRangeException from the table is rethrown as
                    // InvalidOperationException.
                    obj = renderDevice.HandleTable[handleIndex];
                }
                catch (ArgumentOutOfRangeException)
                {
                    throw new System.InvalidOperationException("Selected object handle index out of range.");
                }
                // A table entry of any other type, including null, is passed over without error.
                if (obj is Pen)
                    renderDevice.Pen = (Pen)obj;
                else if (obj is Brush)
                    renderDevice.Brush = (Brush)obj;
                else if (obj is Font)
                {
                    renderDevice.Font = (Font)obj;
                    IsFontObject = true;
                }
            }
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "SelectObject HandleIndex 0x{0:x};", handleIndex);
        }
        #endregion
    }

    /// <summary>
    /// Stores the background fill mode as read, without a range check, for the device to apply.
    /// </summary>
    internal class SetBkMode : MetaRecordBase
    {
        public GdiBackgroundFillMode mode;

        public SetBkMode(System.IO.BinaryReader reader, EmfRecordType recordType, int recordSize) : base(recordType, recordSize, reader.BaseStream.Position)
        {
            if (recordType != EmfRecordType.SetBKMode)
                throw new System.ArgumentException("invalid record type");
            mode = (GdiBackgroundFillMode)reader.ReadInt32();
        }

        #region Public Methods
        public override void Render(IRenderDevice device)
        {
            device.BackgroundFillMode = mode;
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0} ({1}) Mode:[{2}]", RecordType, RecordSize - 8, mode);
        }
        #endregion
    }

    /// <summary>
    /// Shared by SetWindowExtEx and SetViewPortExtEx, which both carry one size. RecordType chooses
    /// which device extent receives it.
    /// </summary>
    internal class SetExtent : MetaRecordBase
    {
        // WindowExtEx
        // ViewPortExtEx
        private readonly Size _extent;

        public SetExtent(System.IO.BinaryReader reader, EmfRecordType recordType, int recordSize) : base(recordType, recordSize, reader.BaseStream.Position)
        {
            switch (recordType)
            {
                case EmfRecordType.SetWindowExtEx:
                case EmfRecordType.SetViewPortExtEx:
                    break;

                default:
                    throw new System.ArgumentOutOfRangeException("recordType");
            }
            _extent = StreamUtil.ReadSize(reader);
        }

        #region Public Methods
        public override void Render(IRenderDevice renderDevice)
        {
            switch (RecordType)
            {
                case EmfRecordType.SetWindowExtEx:
                    renderDevice.WindowExtent = _extent;
                    break;

                case EmfRecordType.SetViewPortExtEx:
                    renderDevice.ViewportExtent = _extent;
                    break;
            }
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0} ({1}) Extent:{2}", RecordType, RecordSize - 8, _extent);
        }
        #endregion
    }

    /// <summary>
    /// Passes the stored mapping mode straight to the device, with no check on the value read.
    /// </summary>
    internal class SetMapMode : MetaRecordBase
    {
        private readonly MapMode mode;

        public SetMapMode(System.IO.BinaryReader reader, EmfRecordType recordType, int recordSize) : base(recordType, recordSize, reader.BaseStream.Position)
        {
            if (recordType != EmfRecordType.SetMapMode)
                throw new System.ArgumentOutOfRangeException("recordType");
            mode = (MapMode)reader.ReadInt32();
        }

        #region Public Methods
        public override void Render(IRenderDevice renderDevice)
        {
            renderDevice.MapMode = mode;
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0} ({1}) Mode:[{2}]", RecordType, RecordSize - 8, mode);
        }
        #endregion
    }

    /// <summary>
    /// Has no payload. Rendering it clears the device clip.
    /// </summary>
    internal class SetMetaRgn : MetaRecordBase
    {
        public SetMetaRgn(System.IO.BinaryReader reader, EmfRecordType recordType, int recordSize) : base(recordType, recordSize, reader.BaseStream.Position)
        {
            if (recordType != EmfRecordType.SetMetaRgn)
                throw new System.ArgumentException("recordType");
        }

        #region Public Methods
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}", base.ToString());
        }

        public override void Render(IRenderDevice renderDevice)
        {
            renderDevice.ResetClip();
        }
        #endregion
    }

    /// <summary>
    /// Shared by SetWindowOrgEx and SetViewPortOrgEx, which both carry one 32-bit x,y point.
    /// RecordType picks which device origin is set.
    /// </summary>
    internal class SetOrg : MetaRecordBase
    {
        // SetWindowOrgEx
        // SetViewPortOrgEx
        private readonly Point _origin;

        public SetOrg(System.IO.BinaryReader reader, EmfRecordType recordType, int recordSize) : base(recordType, recordSize, reader.BaseStream.Position)
        {
            switch (recordType)
            {
                case EmfRecordType.SetWindowOrgEx:
                case EmfRecordType.SetViewPortOrgEx:
                    break;

                default:
                    throw new System.ArgumentException("recordType");
            }
            int x = reader.ReadInt32();
            int y = reader.ReadInt32();
            _origin = new Point(x, y);
        }

        #region Public Methods
        public override void Render(IRenderDevice renderDevice)
        {
            switch (RecordType)
            {
                case EmfRecordType.SetWindowOrgEx:
                    renderDevice.WindowOrigin = _origin;
                    break;

                case EmfRecordType.SetViewPortOrgEx:
                    renderDevice.ViewportOrigin = _origin;
                    break;
            }
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0} ({1}) Org:{2}", RecordType, RecordSize - 8, _origin);
        }
        #endregion
    }

    /// <summary>
    /// Stores the polygon fill mode as read for the device to apply to later polygon drawing.
    /// </summary>
    internal class SetPolyFillMode : MetaRecordBase
    {
        private readonly GdiPolyFillMode _mode;

        public SetPolyFillMode(System.IO.BinaryReader reader, EmfRecordType recordType, int recordSize) : base(recordType, recordSize, reader.BaseStream.Position)
        {
            if (recordType != EmfRecordType.SetPolyFillMode)
                throw new ArgumentException("invalid record type");
            _mode = (GdiPolyFillMode)reader.ReadInt32();
        }

        #region Public Methods
        public override void Render(IRenderDevice device)
        {
            device.PolyFillMode = _mode;
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0} ({1}) Mode:[{2}]", RecordType, RecordSize - 8, _mode);
        }
        #endregion
    }

    /// <summary>
    /// Stores a binary raster operation code, cast from the int without a check, and sets it on the
    /// device.
    /// </summary>
    internal sealed class SetROP2 : MetaRecordBase
    {
        private readonly ROP2 _rop2;

        public SetROP2(System.IO.BinaryReader reader, EmfRecordType recordType, int recordSize) : base(recordType, recordSize, reader.BaseStream.Position)
        {
            if (recordType != EmfRecordType.SetROP2)
                throw new System.ArgumentException("invalid recordType");
            _rop2 = (ROP2)reader.ReadInt32();
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0} ROP2 {1}", base.ToString(), _rop2.ToString());
        }

        public override void Render(IRenderDevice device)
        {
            device.Rop2 = _rop2;
        }
    }

    /// <summary>
    /// The scale is defined by the ratio of xNum:xDenom for x-coordinates, and yNum:yDenom for y-coordinates. By default, x and y scaling is
    /// 1:1, that is, the width and height of a rectangle are the same in logical units and device units.
    /// </summary>
    internal class SetScaleExt : MetaRecordBase
    {
        private readonly int xNum;
        private readonly int xDenom;
        private readonly int yNum;
        private readonly int yDenom;

        public SetScaleExt(System.IO.BinaryReader reader, EmfRecordType recordType, int recordSize) : base(recordType, recordSize, reader.BaseStream.Position)
        {
            if (recordType != EmfRecordType.ScaleViewPortExtEx && recordType != EmfRecordType.ScaleWindowExtEx)
                throw new System.ArgumentOutOfRangeException("recordType");
            // The read order is xNum, xDenom, yNum, yDenom, while ToString prints all the
            // numerators first.
            xNum = reader.ReadInt32();
            xDenom = reader.ReadInt32();
            yNum = reader.ReadInt32();
            yDenom = reader.ReadInt32();
        }

        #region Public Methods
        public override void Render(IRenderDevice renderDevice)
        {
            switch (RecordType)
            {
                case EmfRecordType.ScaleViewPortExtEx:
                    // Integer multiply-then-divide, so the fraction is applied to the full
                    // product. Width 1000 at 3:4 gives 3000 / 4 = 750. The result truncates toward
                    // zero, so 10 at 1:3 gives 3.
                    renderDevice.ViewportExtent = new Size(renderDevice.ViewportExtent.Width * xNum / xDenom, renderDevice.ViewportExtent.Height * yNum / yDenom);
                    break;

                case EmfRecordType.ScaleWindowExtEx:
                    // Same calculation, applied to the window extent instead of the viewport
                    // extent.
                    renderDevice.WindowExtent = new Size(renderDevice.WindowExtent.Width * xNum / xDenom, renderDevice.WindowExtent.Height * yNum / yDenom);
                    break;
            }
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0} ({1}) xNum:{2} yNum:{3} xDenom:{4} yDenom:{5}", RecordType, RecordSize - 8, xNum, yNum, xDenom, yDenom);
        }
        #endregion
    }

    internal class SetTextAlign : MetaRecordBase
    {
        public GdiTextAlign align;

        public SetTextAlign(System.IO.BinaryReader reader, EmfRecordType recordType, int recordSize) : base(recordType, recordSize, reader.BaseStream.Position)
        {
            if (recordType != EmfRecordType.SetTextAlign)
                throw new System.ArgumentException("invalid recordType");
            align = (GdiTextAlign)reader.ReadInt32();
        }

        #region Public Methods
        public override void Render(IRenderDevice device)
        {
            device.TextAlign = align;
        }
        #endregion
    }

    internal class SetTextColor : MetaRecordBase
    {
        private Color color;

        public SetTextColor(System.IO.BinaryReader reader, EmfRecordType recordType, int recordSize) : base(recordType, recordSize, reader.BaseStream.Position)
        {
            if (recordType != EmfRecordType.SetTextColor)
                throw new System.ArgumentException("invalid record type");
            int colorRef = reader.ReadInt32();
            // FromWin32 reads the value as a COLORREF laid out as 0x00BBGGRR, so 0x000000FF gives
            // red.
            color = System.Drawing.ColorTranslator.FromWin32(colorRef);
        }

        #region Public Methods
        public override void Render(IRenderDevice renderDevice)
        {
            renderDevice.TextColor = color;
        }
        #endregion
    }

    /// <summary>
    /// Replaces the device transform with the record's matrix. Unlike ModifyWorldTransform, it
    /// never combines it with the existing one.
    /// </summary>
    internal class SetWorldTransform : MetaRecordBase
    {
        private readonly Matrix _xform;

        public SetWorldTransform(System.IO.BinaryReader reader, EmfRecordType recordType, int recordSize) : base(recordType, recordSize, reader.BaseStream.Position)
        {
            if (recordType != EmfRecordType.SetWorldTransform)
                throw new System.ArgumentException("recordType");
            float A = reader.ReadSingle();
            float B = reader.ReadSingle();
            float C = reader.ReadSingle();
            float D = reader.ReadSingle();
            float E = reader.ReadSingle();
            float F = reader.ReadSingle();
            _xform = new Matrix(A, B, C, D, E, F);
        }

        #region Public Methods
        public override void Render(IRenderDevice renderDevice)
        {
            renderDevice.SetTransform(_xform);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0} (Sx:{1}, Sy:{2}, Rx:{3}, Ry:{4}, Dx:{5}, Dy:{6})", RecordType, _xform.Elements[0], _xform.Elements[1], _xform.Elements[2], _xform.Elements[3], _xform.Elements[4], _xform.Elements[5]);
        }
        #endregion
    }

    /// <summary>
    /// Device-independent bitmap stretched into a destination rectangle. The constructor rebuilds
    /// the embedded DIB as an in-memory BMP file for Image.FromStream. The object owns the
    /// resulting image and releases it in Dispose.
    /// </summary>
    internal class StretchDIBits : MetaRecordBase, IDisposable
    {
        private RectL rclBounds;
        private int xDest;
        private int yDest;
        private int xSrc;
        private int ySrc;
        private int cxSrc;
        private int cySrc;
        private int offBmiSrc;
        private int cbBmiSrc;
        private int offBitsSrc;
        private int cbBitsSrc;
        private DibColorTableType iUsageSrc;
        private GdiRasterOperation dwRop;
        private int cxDest;
        private int cyDest;

        private Image image;

        public StretchDIBits(System.IO.BinaryReader reader, EmfRecordType recordType, int recordSize) : base(recordType, recordSize, reader.BaseStream.Position)
        {
            if (recordType != EmfRecordType.StretchDIBits)
                throw new System.ArgumentOutOfRangeException("recordType");
            rclBounds = RectL.Read(reader);
            xDest = reader.ReadInt32();
            yDest = reader.ReadInt32();
            xSrc = reader.ReadInt32();
            ySrc = reader.ReadInt32();
            cxSrc = reader.ReadInt32();
            cySrc = reader.ReadInt32();
            offBmiSrc = reader.ReadInt32();
            cbBmiSrc = reader.ReadInt32();
            offBitsSrc = reader.ReadInt32();
            cbBitsSrc = reader.ReadInt32();
            iUsageSrc = (DibColorTableType)reader.ReadInt32();
            dwRop = (GdiRasterOperation)(uint)reader.ReadInt32();
            cxDest = reader.ReadInt32();
            cyDest = reader.ReadInt32();

            // Unless both the header size and the bits size are positive, image stays null and
            // Render takes the raster-operation branch.
            if (cbBmiSrc > 0 && cbBitsSrc > 0)
            {
                // The fixed part is 80 bytes: an 8-byte header, 16 bytes of bounds and fourteen
                // 32-bit fields. Adding as long keeps the two sizes from wrapping before the
                // comparison.
                if ((long)cbBmiSrc + cbBitsSrc > recordSize - 80L)
                    throw new System.ArgumentException("Bitmap sizes exceed the record size.", "recordSize");
                byte[] bitmapInfoHeaderData = new byte[cbBmiSrc];
                // The bitmap header and the pixel bits are read one after the other, straight
                // after the fixed fields.
                reader.Read(bitmapInfoHeaderData, 0, bitmapInfoHeaderData.Length);
                byte[] bitmapData = new byte[cbBitsSrc];
                reader.Read(bitmapData, 0, bitmapData.Length);

                // Making the bitmap into a bitmap file.
                System.IO.MemoryStream bitmapStream = new System.IO.MemoryStream(BitmapFileHeader.SizeOf + cbBmiSrc + cbBitsSrc);

                BitmapFileHeader fileHeader = new BitmapFileHeader();
                fileHeader.bfSize = BitmapFileHeader.SizeOf + cbBmiSrc + cbBitsSrc;
                fileHeader.bfOffBits = BitmapFileHeader.SizeOf + cbBmiSrc - 2;

                fileHeader.WriteTo(bitmapStream);

                bitmapStream.Write(bitmapInfoHeaderData, 0, bitmapInfoHeaderData.Length);
                bitmapStream.Write(bitmapData, 0, bitmapData.Length);
                // Rewound so that decoding starts at the file header just written.
                bitmapStream.Position = 0;
                // The MemoryStream is left open, because GDI+ requires the source stream to stay
                // open for as long as an image loaded with FromStream is used.
                image = Image.FromStream(bitmapStream);
            }
        }

        public override void Render(IRenderDevice renderDevice)
        {
            // Draws the bitmap only when one was decoded and both sizes are positive.
            if (image != null && cbBitsSrc > 0 && cbBmiSrc > 0)
            {
                Rectangle dest = new Rectangle(xDest, yDest, cxDest, cyDest);
                Rectangle src = new Rectangle(xSrc, ySrc, cxSrc, cySrc);

                Image imageToDraw = image;

                {
                    // The device frame size is the limit that the record's bounds are compared
                    // against.
                    float scaleX = renderDevice.Frame.Width;
                    float scaleY = renderDevice.Frame.Height;

                    float width = rclBounds.ToRectangle().Width;
                    float height = rclBounds.ToRectangle().Height;

                    bool appliedScale = false;
                    float appliedScaleX = 1;
                    float appliedScaleY = 1;

                    // Example: a frame 500 wide and bounds 1000 wide give an x factor of 0.5. An
                    // axis that fits keeps a factor of 1.
                    if (scaleX < width)
                    {
                        appliedScale = true;
                        appliedScaleX = scaleX / width;
                    }

                    if (scaleY < height)
                    {
                        appliedScale = true;
                        appliedScaleY = scaleY / height;
                    }

                    if (appliedScale)
                    {
                        // At a factor of 0.5, cxDest 800 becomes 400 and cxSrc 600 becomes 300.
                        // The int casts truncate.
                        dest.Width = (int)(cxDest * appliedScaleX);
                        dest.Height = (int)(cyDest * appliedScaleY);
                        src.Width = (int)(cxSrc * appliedScaleX);
                        src.Height = (int)(cySrc * appliedScaleY);

                        // The reduced source region is copied into a new bitmap of exactly that
                        // size, which is why the source rectangle then restarts at 0,0.
                        imageToDraw = new Bitmap(src.Width, src.Height);
                        using (Graphics g = Graphics.FromImage(imageToDraw))
                        {
                            g.DrawImage(image, new Rectangle(0, 0, src.Width, src.Height), src, GraphicsUnit.Pixel);
                        }
                        src.X = 0;
                        src.Y = 0;
                    }
                }

                // When no scaling applied, the original image and the unchanged rectangles are
                // drawn.
                renderDevice.DrawImage(imageToDraw, dest, src);
            }
            else
            {
                // Without an image, only BLACKNESS and WHITENESS draw anything: they fill the
                // destination rectangle in black or white. The current brush is saved so the brush
                // later records see does not change.
                Brush lastBrush = renderDevice.Brush;
                if (dwRop == GdiRasterOperation.Blackness)
                {
                    renderDevice.Brush = Brushes.Black;
                    renderDevice.Rectangle(xDest, yDest, cxDest, cyDest);
                }
                else if (dwRop == GdiRasterOperation.Whiteness)
                {
                    renderDevice.Brush = Brushes.White;
                    renderDevice.Rectangle(xDest, yDest, cxDest, cyDest);
                }
                // Restored after every raster operation, including those that drew nothing.
                renderDevice.Brush = lastBrush;
            }
        }

        /// <summary>
        /// Releases the decoded image and suppresses the finalizer, since there is nothing left for
        /// it to do.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (image != null)
                    image.Dispose();
            }
        }
        /// <summary>
        /// The finalizer passes false, so it does not touch the managed Image.
        /// </summary>
        ~StretchDIBits()
        {
            Dispose(false);
        }
    }

    /// <summary>
    /// Strokes the device's current path, fills it, or does both. The record's only payload is a
    /// bounds rectangle.
    /// </summary>
    internal class StrokeFillPath : MetaRecordBase
    {
        ///c struct ENHMETARECORD, *PENHMETARECORD
        ///c {
        ///c 	DWORD iType;           //record type EMR_XXX    (iType S 0 and iType Z 0x00004064) 
        ///c 	DWORD nSize;           //record size in bytes.  (nSize S 0 and (nSize mod 4) = 0)     
        ///c 	DWORD dParm[1];        //parameters
        ///c } ENHMETARECORD,*PENHMETARECORD;
        ///c^

        private RectL rclBounds;

        // StrokeAndFillPath
        // StrokePath
        // FillPath
        public StrokeFillPath(System.IO.BinaryReader reader, EmfRecordType recordType, int recordSize) : base(recordType, recordSize, reader.BaseStream.Position)
        {

            switch (recordType)
            {
                case EmfRecordType.StrokeAndFillPath:
                case EmfRecordType.StrokePath:
                case EmfRecordType.FillPath:
                    break;

                default:
                    throw new System.ArgumentException("invalid record type.", "recordType");
            }

            // The bounds are read to consume the payload. Render works only from the device's
            // current path.
            rclBounds = RectL.Read(reader);
        }

        #region Public Methods
        public override void Render(IRenderDevice renderDevice)
        {
            switch (RecordType)
            {
                case EmfRecordType.StrokeAndFillPath:
                    // Filling before stroking puts the outline on top of the fill.
                    renderDevice.FillCurrentPath();
                    renderDevice.DrawCurrentPath();
                    break;

                case EmfRecordType.StrokePath:
                    renderDevice.DrawCurrentPath();
                    break;

                case EmfRecordType.FillPath:
                    renderDevice.FillCurrentPath();
                    break;
            }
        }
        #endregion
    }
}
