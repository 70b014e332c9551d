/*
 * Turns a sequence of canvas drawing items into a compact binary stream and rebuilds the items
 * from such a stream. Writing goes through an instance: WriteItem emits a one-byte item code and
 * its payload. Before an item is written, any pen, brush, font or string format it uses that has
 * not been seen yet is written as its own resource record. Each resource gets the next index for
 * its kind, and items refer to it by that index. The static ReadMeta walks the stream in the same
 * order, appending resource records to per-kind lists so that the stored indices resolve to the
 * same objects.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Numerics;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using MetaCanvas;
using FontStyle = GrapeCity.QuaveRen.Drawing.FontStyle;

namespace GrapeCity.QuaveRen.Viewer.Common.Rdlx
{
    /// <summary>
    /// Holds the per-stream resource tables, so one instance should write one stream from its
    /// start; its indices mean nothing in any other stream.
    /// </summary>
    internal class BinaryCanvasSerializer : IDisposable
    {
        /// <summary>
        /// One-byte record codes shared by writer and reader. Drawing items and resource records
        /// use the same code space, and the resource codes are also passed as literal numbers to
        /// EnsureResource.
        /// </summary>
        private enum CanvasItems
        {
            DrawLine = 0x01,
            DrawLines = 0x02,
            DrawRectangle = 0x03,
            FillRectangle = 0x04,
            DrawEllipse = 0x05,
            FillEllipse = 0x06,
            DrawString = 0x07,
            DrawAndFillPath = 0x08,
            DrawPolygon = 0x09,
            FillPolygon = 0x0A,
            DelayedText = 0x0B,
            DrawImage = 0x0C,
            StringFormat = 0x0D,
            Font = 0x0E,
            Brush = 0x0F,
            Pen = 0x10,
            IntersectClipRect = 0x11,
            IntersectClipPath = 0x12,
            PushState = 0x13,
            PopState = 0x14,
            SetTransform = 0x15,
            SetTextRenderingHint = 0x16,
            SetSmoothingMode = 0x17,
            SetDeviceKind = 0x18,
        }

        /// <summary>
        /// Each table maps a resource already written to the index the reader will give it. Indices
        /// count up from 0 per kind in first-write order, and equal keys, as the key type's
        /// equality decides, share one index.
        /// </summary>
        private readonly IDictionary<StringFormatEx, int> _formats = new Dictionary<StringFormatEx, int>();
        private readonly IDictionary<FontInfo, int> _fonts = new Dictionary<FontInfo, int>();
        private readonly IDictionary<BrushEx, int> _brushes = new Dictionary<BrushEx, int>();
        private readonly IDictionary<MetaPen, int> _pens = new Dictionary<MetaPen, int>();
        /// <summary>
        /// Uses the default BinaryWriter encoding, so strings are written length-prefixed in UTF-8
        /// and ReadMeta's BinaryReader, also on defaults, reads them back.
        /// </summary>
        private readonly BinaryWriter _writer;

        /// <summary>
        /// The writer owns the stream from here on: Dispose closes it through the BinaryWriter.
        /// </summary>
        public BinaryCanvasSerializer(Stream stream)
        {
            _writer = new BinaryWriter(stream);
        }

        /// <summary>
        /// Ensure calls always run before the item code is written, so a new resource record lands
        /// in the stream ahead of the item that points to it. Writing a resource in the middle of
        /// an item's payload would split that payload and break the reader. Item types with no case
        /// here write nothing.
        /// </summary>
        public void WriteItem(CanvasItem item)
        {
            switch (item)
            {
                // Example: the first line drawn with a new pen writes 0x10 and the pen fields,
                // then 0x01, index 0 as two bytes, and four floats for From and To. A later line
                // with an equal pen writes only the 0x01 record.
                case DrawLineCanvasItem dl:
                    var pen = (ushort)EnsurePen(_writer, dl.Pen);
                    _writer.Write((byte)CanvasItems.DrawLine);
                    _writer.Write(pen);
                    WritePointF(_writer, dl.From);
                    WritePointF(_writer, dl.To);
                    break;
                case PopStateCanvasItem ps:
                    _writer.Write((byte)CanvasItems.PopState);
                    break;
                case PushStateCanvasItem ps:
                    _writer.Write((byte)CanvasItems.PushState);
                    break;
                case IntersectClipRectCanvasItem icr:
                    _writer.Write((byte)CanvasItems.IntersectClipRect);
                    WriteRectangleF(_writer, icr.Rect);
                    break;
                case IntersectClipPathCanvasItem icp:
                    _writer.Write((byte)CanvasItems.IntersectClipPath);
                    WritePath(_writer, icp.Path);
                    break;
                case DrawRectangleCanvasItem dr:
                    var rPen = (ushort)EnsurePen(_writer, dr.Pen);
                    _writer.Write((byte)CanvasItems.DrawRectangle);
                    _writer.Write(rPen);
                    WriteRectangleF(_writer, dr.Rect);
                    break;
                // Ellipses are stored by their bounding rectangle, the same payload as a
                // rectangle, and only the code differs.
                case DrawEllipseCanvasItem dr:
                    var ePen = (ushort)EnsurePen(_writer, dr.Pen);
                    _writer.Write((byte)CanvasItems.DrawEllipse);
                    _writer.Write(ePen);
                    WriteRectangleF(_writer, dr.Rect);
                    break;
                // The payload order is text, rectangle, then font, format and brush indices.
                // ReadMeta reads the indices in that order even though the item's constructor
                // takes them differently.
                case DrawStringCanvasItem ds:
                    int format = EnsureStringFormat(_writer, ds.Format);
                    int font = EnsureFont(_writer, ds.Font);
                    int brush = EnsureBrush(_writer, ds.Brush);
                    _writer.Write((byte) CanvasItems.DrawString);
                    _writer.Write(ds.Value);
                    WriteRectangleF(_writer, ds.Rectangle);
                    _writer.Write((ushort) font);
                    _writer.Write((ushort) format);
                    _writer.Write((ushort) brush);
                    break;
                case FillRectangleCanvasItem fr:
                    int rBrush = EnsureBrush(_writer, fr.Brush);
                    _writer.Write((byte) CanvasItems.FillRectangle);
                    _writer.Write((ushort) rBrush);
                    WriteRectangleF(_writer, fr.Rect);
                    break;
                case FillEllipseCanvasItem fr:
                    int eBrush = EnsureBrush(_writer, fr.Brush);
                    _writer.Write((byte) CanvasItems.FillEllipse);
                    _writer.Write((ushort) eBrush);
                    WriteRectangleF(_writer, fr.Rect);
                    break;
                // Null pen or brush is allowed here: EnsureResource gives -1.
                case DrawAndFillPathCanvasItem dfr:
                    int pBrush = EnsureBrush(_writer, dfr.Brush);
                    int pPen = EnsurePen(_writer, dfr.Pen);
                    _writer.Write((byte)CanvasItems.DrawAndFillPath);
                    // The indices are written signed so -1 survives as -1 and the reader can turn
                    // a negative index back into a null pen or brush. The other items write
                    // unsigned two-byte indices.
                    _writer.Write((short)pBrush);
                    _writer.Write((short)pPen);
                    WritePath(_writer, dfr.Path);
                    break;
                case DrawLinesCanvasItem dlr:
                    int lPen = EnsurePen(_writer, dlr.Pen);
                    _writer.Write((byte) CanvasItems.DrawLines);
                    _writer.Write((ushort) lPen);
                    WritePoints(_writer, dlr.PolyLine);
                    break;
                case DrawPolygonCanvasItem dpr:
                    int plPen = EnsurePen(_writer, dpr.Pen);
                    _writer.Write((byte)CanvasItems.DrawPolygon);
                    _writer.Write((ushort)plPen);
                    WritePoints(_writer, dpr.Points);
                    break;
                case FillPolygonCanvasItem dpr:
                    int plBrush = EnsureBrush(_writer, dpr.Brush);
                    _writer.Write((byte)CanvasItems.FillPolygon);
                    _writer.Write((ushort)plBrush);
                    WritePoints(_writer, dpr.Points);
                    break;
                // Writes the six elements of the 3x2 affine matrix in M11, M12, M21, M22, M31, M32
                // order, which is the argument order of the Matrix3x2 constructor used on read.
                case SetTransformCanvasItem st:
                    _writer.Write((byte) CanvasItems.SetTransform);
                    _writer.Write(st.Matrix.M11);
                    _writer.Write(st.Matrix.M12);
                    _writer.Write(st.Matrix.M21);
                    _writer.Write(st.Matrix.M22);
                    _writer.Write(st.Matrix.M31);
                    _writer.Write(st.Matrix.M32);
                    break;
                case SetTextRenderingHintCanvasItem sr:
                    _writer.Write((byte) CanvasItems.SetTextRenderingHint);
                    _writer.Write((byte) sr.Hint);
                    break;
                case SetSmoothingModeCanvasItem sr:
                    _writer.Write((byte) CanvasItems.SetSmoothingMode);
                    _writer.Write((byte) sr.Mode);
                    break;
                // Brush, font and format indices are written in that order, then the layout
                // rectangle and the text box id, which is truncated to two bytes.
                case DelayedTextCanvasItem dt:
                    int bTextbox = EnsureBrush(_writer, dt.Brush);
                    int fTextbox = EnsureFont(_writer, dt.Font);
                    int fmTextbox = EnsureStringFormat(_writer, dt.Format);
                    _writer.Write((byte) CanvasItems.DelayedText);
                    _writer.Write((ushort) bTextbox);
                    _writer.Write((ushort) fTextbox);
                    _writer.Write((ushort) fmTextbox);
                    WriteRectangleF(_writer, dt.LayoutRectangle);
                    _writer.Write((ushort) dt.TextBoxId);
                    break;
                // Image records carry no pen or brush, so no resources are written first. The
                // image is referred to by the two-byte ImageInfoId.
                case DrawImageCanvasItem di:
                     _writer.Write((byte)CanvasItems.DrawImage);
                    WriteRectangleF(_writer, di.RectangleF);
                    _writer.Write(di.Opacity);
                    _writer.Write((ushort)di.ImageInfoId);
                    // A presence flag comes before the optional cache id, because a string cannot
                    // encode null; the reader reads the string only when the flag is true.
                    _writer.Write(di.CacheId != null);
                    if (di.CacheId != null)
                    {
                        _writer.Write(di.CacheId);
                    }
                    break;
                case SetTargetDeviceCanvasItem di:
                    _writer.Write((byte)CanvasItems.SetDeviceKind);
                    _writer.Write((byte)di.DeviceKind);
                    break;
               
            }
        }

        /// <summary>
        /// Field order here must match ReadFont: decoration byte, family string, size, style byte,
        /// then weight as a 16-bit value.
        /// </summary>
        private static void WriteFont(BinaryWriter writer, FontInfo font)
        {
            writer.Write((byte)font.Decoration);
            writer.Write(font.Family);
            writer.Write(font.Size);
            writer.Write((byte)font.Style);
            writer.Write((short)font.Weight);
        }

        /// <summary>
        /// The code passed is the value of CanvasItems.Pen, so ReadMeta routes the record to
        /// ReadPen.
        /// </summary>
        private int EnsurePen(BinaryWriter writer, MetaPen pen)
        {
            return EnsureResource(writer, pen, _pens, 0x10, WritePen);
        }

        private int EnsureStringFormat(BinaryWriter writer, StringFormatEx format)
        {
            return EnsureResource(writer, format, _formats, 0x0D, WriteStringFormat);
        }

        private int EnsureFont(BinaryWriter writer, FontInfo font)
        {
            return EnsureResource(writer, font, _fonts, 0x0E, WriteFont);
        }

        private int EnsureBrush(BinaryWriter writer, BrushEx font)
        {
            return EnsureResource(writer, font, _brushes, 0x0F, WriteBrush);
        }

        /// <summary>
        /// Returns -1 for a null resource without writing anything. Otherwise it returns the cached
        /// index, or writes the record code and body and assigns the next index. The new index is
        /// cache.Count taken before the Add, so indices run 0, 1, 2 in the same order ReadMeta
        /// appends to its list.
        /// </summary>
        private static int EnsureResource<T>(BinaryWriter writer, T resource, IDictionary<T, int> cache, int code, Action<BinaryWriter, T> write)
        {
            // Nothing is added to the table for null, so it never takes up an index.
            if (resource == null) return -1;
            if (!cache.TryGetValue(resource, out var ret))
            {
                writer.Write((byte)code);
                write(writer, resource);
                // Example: with two pens already cached, a third new pen gets index 2, which is
                // its position in the reader's pens list once the record is read.
                ret = cache.Count;
                cache.Add(resource, ret);
            }

            return ret;
        }

        /// <summary>
        /// Must stay in step with ReadStringFormat: two floats, five enum bytes, a flag byte, then
        /// the tab stop count and entries.
        /// </summary>
        private static void WriteStringFormat(BinaryWriter writer, StringFormatEx format)
        {
            writer.Write(format.LineSpacing);
            writer.Write(format.CharacterSpacing);
            writer.Write((byte)format.TextJustify);
            writer.Write((byte)format.WrapMode);
            writer.Write((byte)format.Alignment);
            writer.Write((byte)format.LineAlignment);
            writer.Write((byte)format.Trimming);
            // Packs the six booleans into one byte, one bit each. Example: a vertical format with
            // NoClip set gives 1 | 8 = 9.
            byte flags = (byte)
                ((format.IsVertical ? 1 : 0) |
                (format.IsRightToLeft ? 2 : 0) |
                (format.LineLimit ? 4 : 0) |
                (format.NoClip ? 8 : 0) |
                (format.MeasureTrailingSpaces ? 16 : 0) |
                (format.ShrinkToFit ? 32 : 0));
            writer.Write(flags);
            // A null tab stop list is written as count 0. The reader always builds a list, so null
            // comes back as an empty list.
            writer.Write(format.TabStops?.Count ?? 0);
            if (format.TabStops != null)
            {
                foreach (var stop in format.TabStops)
                {
                    writer.Write(stop.Position);
                    writer.Write(stop.LeadingChar);
                    writer.Write((byte)stop.Type);
                }
            }
        }

        /// <summary>
        /// Writes a 32-bit count followed by X and Y floats per point, matching ReadPoints.
        /// </summary>
        private static void WritePoints(BinaryWriter writer, PointF[] points)
        {
            writer.Write(points.Length);
            foreach (var pointF in points)
            {
                WritePointF(writer, pointF);
            }
        }

        /// <summary>
        /// Every segment writes all three points whatever its type, so each segment is a fixed 26
        /// bytes: a bool, a type byte and six floats.
        /// </summary>
        private static void WritePath(BinaryWriter writer, PathEx path)
        {
            writer.Write((byte)path.FillMode);
            writer.Write(path.Segments.Count);
            foreach (var segment in path.Segments)
            {
                // Copies the segment into a local before reading its fields.
                var s = segment;
                writer.Write(s.Closed);
                writer.Write((byte)s.Type);
                writer.Write(s.Point1.X);
                writer.Write(s.Point1.Y);
                writer.Write(s.Point2.X);
                writer.Write(s.Point2.Y);
                writer.Write(s.Point3.X);
                writer.Write(s.Point3.Y);
            }
        }

        /// <summary>
        /// The leading type byte selects the payload ReadBrush expects: 1 solid, 2 linear gradient,
        /// 3 radial gradient, 4 hatch.
        /// </summary>
        private void WriteBrush(BinaryWriter writer, BrushEx brush)
        {
            switch (brush)
            {
                // Colors are stored as 32-bit ARGB values and rebuilt with Color.FromArgb.
                case MetaSolidBrush solidBrush:
                    writer.Write((byte)1);
                    writer.Write(solidBrush.Color.ToArgb());
                    break;
                case MetaLinearGradientBrush linear:
                    writer.Write((byte)2);
                    WritePointF(writer, linear.Point1);
                    WritePointF(writer, linear.Point2);
                    writer.Write(linear.Color1.ToArgb());
                    writer.Write(linear.Color2.ToArgb());
                    WriteBlend(writer, linear.Blend);
                    break;
                // The center point is written after the colors. ReadBrush reads it last too, by
                // calling ReadPointF as the first constructor argument only after the radii and
                // colors are already in locals.
                case MetaRadialGradientBrush radial:
                    writer.Write((byte)3);
                    writer.Write(radial.RadiusX);
                    writer.Write(radial.RadiusY);
                    writer.Write(radial.CenterColor.ToArgb());
                    writer.Write(radial.SurroundingColor.ToArgb());
                    WritePointF(writer, radial.CenterPoint);
                    break;
                case MetaHatchBrush hatch:
                    writer.Write((byte)4);
                    writer.Write(hatch.ForeColor.ToArgb());
                    writer.Write(hatch.BackColor.ToArgb());
                    writer.Write((byte)hatch.HatchStyle);
                    break;
                // Any other brush type is written as type 0 with no payload, and ReadBrush turns
                // that into a solid black brush.
                default:
                    writer.Write((byte)0);
                    break;
            }
        }

        /// <summary>
        /// Writes the number of stops, then a position and a factor for each one, indexing Factors
        /// with the same i as Positions. A null blend is written as count 0.
        /// </summary>
        private void WriteBlend(BinaryWriter writer, BlendEx blend)
        {
            writer.Write(blend?.Positions.Length ?? 0);
            if (blend != null)
            {
                for (int i = 0; i < blend.Positions.Length; i++)
                {
                    writer.Write(blend.Positions[i]);
                    writer.Write(blend.Factors[i]);
                }
            }
        }

        private static void WriteRectangleF(BinaryWriter writer, RectangleF rect)
        {
            WritePointF(writer, rect.Location);
            WriteSizeF(writer, rect.Size);
        }

        /// <summary>
        /// Field order here must match ReadPen: ARGB color, width, five enum bytes, then the dash
        /// pattern count and its floats.
        /// </summary>
        private static void WritePen(BinaryWriter writer, MetaPen pen)
        {
            writer.Write(pen.Color.ToArgb());
            writer.Write(pen.Width);
            writer.Write((byte)pen.Alignment);
            writer.Write((byte)pen.DashCap);
            writer.Write((byte)pen.DashStyle);
            writer.Write((byte)pen.EndCap);
            writer.Write((byte)pen.StartCap);
            // Null dash pattern is written as length 0. ReadPen leaves DashPattern unset for 0, so
            // a null pattern and an empty one read back the same.
            writer.Write(pen.DashPattern?.Length ?? 0);
            if (pen.DashPattern != null)
            {
                foreach (var dp in pen.DashPattern)
                {
                    writer.Write(dp);
                }
            }
        }

        private static void WritePointF(BinaryWriter writer, PointF pointF)
        {
            writer.Write(pointF.X);
            writer.Write(pointF.Y);
        }

        private static void WriteSizeF(BinaryWriter writer, SizeF size)
        {
            writer.Write(size.Width);
            writer.Write(size.Height);
        }

        /// <summary>
        /// Reads the layout WritePath produces: fill mode byte, 32-bit segment count, then
        /// fixed-size segments. The point arguments are read X then Y because C# evaluates
        /// arguments left to right.
        /// </summary>
        private static PathEx ReadPath(BinaryReader reader)
        {
            var fill = (FillModeEx)reader.ReadByte();
            var segments = new PathEx.Segment[reader.ReadInt32()];
            for (int i = 0; i < segments.Length; i++)
            {
                var seg = new PathEx.Segment();
                seg.Closed = reader.ReadBoolean();
                seg.Type = (PathEx.SegmentType)reader.ReadByte();
                seg.Point1 = new Vector2(reader.ReadSingle(), reader.ReadSingle());
                seg.Point2 = new Vector2(reader.ReadSingle(), reader.ReadSingle());
                seg.Point3 = new Vector2(reader.ReadSingle(), reader.ReadSingle());
                segments[i] = seg;
            }

            return new PathEx(segments, fill);
        }

        /// <summary>
        /// Mirrors WriteStringFormat. The object initializer reads the five enum bytes in
        /// declaration order, then the flag bits are unpacked with the same masks used to pack
        /// them.
        /// </summary>
        private static StringFormatEx ReadStringFormat(BinaryReader reader)
        {
            var fi = new StringFormatEx
            {
                LineSpacing = reader.ReadSingle(),
                CharacterSpacing = reader.ReadSingle(),
                TextJustify = (TextJustify)reader.ReadByte(),
                WrapMode = (WrapMode)reader.ReadByte(),
                Alignment = (StringAlignmentEx)reader.ReadByte(),
                LineAlignment = (StringLineAlignmentEx)reader.ReadByte(),
                Trimming = (StringTrimmingEx)reader.ReadByte()
            };
            byte flags = reader.ReadByte();
            fi.IsVertical = (flags & 1) != 0;
            fi.IsRightToLeft = (flags & 2) != 0;
            fi.LineLimit = (flags & 4) != 0;
            fi.NoClip = (flags & 8) != 0;
            fi.MeasureTrailingSpaces = (flags & 16) != 0;
            fi.ShrinkToFit = (flags & 32) != 0;
            // Each tab stop is read as a 32-bit position, a leading string and a type byte. A
            // count of 0 still produces an empty list.
            var tabsCount = reader.ReadInt32();
            var tabs = new List<TabStop>();
            for (int i = 0; i < tabsCount; i++)
            {
                var position = reader.ReadInt32();
                var leading = reader.ReadString();
                var type = (TabType)reader.ReadByte();
                var tab = new TabStop(position, leading, type);
                tabs.Add(tab);
            }

            // The tab stops are exposed as a read-only wrapper over the list built here.
            fi.TabStops = tabs.AsReadOnly();
            return fi;
        }

        /// <summary>
        /// Reads the type byte written by WriteBrush and then only that type's payload. Linear
        /// gradients read their blend last, matching the write order.
        /// </summary>
        private static BrushEx ReadBrush(BinaryReader reader)
        {
            var brushType = reader.ReadByte();
            switch (brushType)
            {
                case 1:
                    return new MetaSolidBrush(Color.FromArgb(reader.ReadInt32()));
                case 2:
                    var point1 = ReadPointF(reader);
                    var point2 = ReadPointF(reader);
                    var color1 = Color.FromArgb(reader.ReadInt32());
                    var color2 = Color.FromArgb(reader.ReadInt32());
                    return new MetaLinearGradientBrush(point1, point2, in color1, in color2, ReadBlend(reader));
                case 3:
                    var radiusX = reader.ReadSingle();
                    var radiusY = reader.ReadSingle();
                    var centerColor = Color.FromArgb(reader.ReadInt32());
                    var surroundingColor = Color.FromArgb(reader.ReadInt32());
                    // ReadPointF is evaluated when the arguments are built, after the radii and
                    // colors were read, which matches the writer putting the center point last.
                    return new MetaRadialGradientBrush(ReadPointF(reader), radiusX, radiusY, centerColor, surroundingColor);
                case 4:
                    var foreColor = Color.FromArgb(reader.ReadInt32());
                    var backColor = Color.FromArgb(reader.ReadInt32());
                    return new MetaHatchBrush((HatchStyleEx)reader.ReadByte(), foreColor, backColor);
            }

            // Type 0, or any unknown type byte, has no payload, so nothing more is read and a
            // solid black brush is returned.
            return new MetaSolidBrush(Color.Black);
        }

        /// <summary>
        /// A count of 0 yields null, so both a null blend and an empty blend come back as null.
        /// </summary>
        private static BlendEx ReadBlend(BinaryReader reader)
        {
            var length = reader.ReadInt32();
            // Returning here skips the loop, because WriteBlend writes no pairs after a count of
            // 0.
            if (length == 0) return null;
            var blend = new BlendEx(length);
            for (int i = 0; i < blend.Factors.Length; i++)
            {
                blend.Positions[i] = reader.ReadSingle();
                blend.Factors[i] = reader.ReadSingle();
            }

            return blend;
        }

        /// <summary>
        /// Enum fields are read as single bytes in the same order WritePen writes them, and the
        /// width goes to the MetaPen constructor.
        /// </summary>
        private static MetaPen ReadPen(BinaryReader reader)
        {
            var color = Color.FromArgb(reader.ReadInt32());
            var width = reader.ReadSingle();
            var alignment = (PenAlignment)reader.ReadByte();
            var dash = (DashCap)reader.ReadByte();
            var style = (PenStyleEx)reader.ReadByte();
            var endCap = (LineCap)reader.ReadByte();
            var startCap = (LineCap)reader.ReadByte();
            var pen = new MetaPen(color, width)
            {
                Alignment = alignment,
                DashCap = dash,
                DashStyle = style,
                EndCap = endCap,
                StartCap = startCap
            };
            var patternLength = reader.ReadInt32();
            // A zero length leaves the pen's default dash pattern, so an empty pattern and a null
            // one read back the same.
            if (patternLength > 0)
            {
                var pattern = new float[patternLength];
                for (int i = 0; i < pattern.Length; i++)
                {
                    pattern[i] = reader.ReadSingle();
                }

                pen.DashPattern = pattern;
            }

            return pen;
        }

        private static SizeF ReadSizeF(BinaryReader reader)
        {
            var width = reader.ReadSingle();
            var height = reader.ReadSingle();
            return new SizeF(width, height);
        }

        private static PointF ReadPointF(BinaryReader reader)
        {
            var x = reader.ReadSingle();
            var y = reader.ReadSingle();
            return new PointF(x, y);
        }

        /// <summary>
        /// A lazy iterator: nothing is read until enumeration starts, and each item is yielded as
        /// soon as its record is parsed. Resource records yield nothing and only grow the per-kind
        /// lists, so indices read later resolve by list position. The stream must be read from the
        /// start, because a resource written early may be used by an item much later.
        /// </summary>
        public static IEnumerable<CanvasItem> ReadMeta(Stream stream)
        {
            var formats = new List<StringFormatEx>();
            var fonts = new List<FontInfo>();
            var brushes = new List<BrushEx>();
            var pens = new List<MetaPen>();
            var reader = new BinaryReader(stream);
            // Ends cleanly only when the stream is exhausted at a record boundary. Running out of
            // data inside a record makes the BinaryReader throw.
            while (true)
            {
                // Read() decodes one character rather than a byte. With the default UTF-8
                // decoding, every record code below 0x80 is a single byte, and -1 means end of
                // stream.
                var rawCode = reader.Read();
                if (rawCode == -1) break;
                switch ((CanvasItems) rawCode)
                {
                    case CanvasItems.DrawLine:
                        var pen = reader.ReadUInt16();
                        // The two ReadPointF calls run left to right, so From is read before To,
                        // as written.
                        yield return new DrawLineCanvasItem(pens[pen], ReadPointF(reader), ReadPointF(reader));
                        break;
                    case CanvasItems.PopState:
                        yield return new PopStateCanvasItem();
                        break;
                    case CanvasItems.PushState:
                        yield return new PushStateCanvasItem();
                        break;
                    case CanvasItems.IntersectClipPath:
                        yield return new IntersectClipPathCanvasItem(ReadPath(reader));
                        break;
                    case CanvasItems.IntersectClipRect:
                        yield return new IntersectClipRectCanvasItem(ReadRectangleF(reader));
                        break;
                    case CanvasItems.DrawRectangle:
                        pen = reader.ReadUInt16();
                        yield return new DrawRectangleCanvasItem(pens[pen], ReadRectangleF(reader));
                        break;
                    case CanvasItems.FillRectangle:
                        var brush = reader.ReadUInt16();
                        yield return new FillRectangleCanvasItem(brushes[brush], ReadRectangleF(reader));
                        break;
                    case CanvasItems.DrawEllipse:
                        pen = reader.ReadUInt16();
                        yield return new DrawEllipseCanvasItem(pens[pen], ReadRectangleF(reader));
                        break;
                    case CanvasItems.FillEllipse:
                        brush = reader.ReadUInt16();
                        yield return new FillEllipseCanvasItem(brushes[brush], ReadRectangleF(reader));
                        break;
                    case CanvasItems.DrawString:
                    {
                        var value = reader.ReadString();
                        var rect = ReadRectangleF(reader);
                        var fontId = reader.ReadUInt16();
                        var formatId = reader.ReadUInt16();
                        brush = reader.ReadUInt16();
                        yield return new DrawStringCanvasItem(value, fonts[fontId], brushes[brush], rect, formats[formatId]);
                        break;
                    }
                    case CanvasItems.StringFormat:
                        formats.Add(ReadStringFormat(reader));
                        break;
                    case CanvasItems.Font:
                        fonts.Add(ReadFont(reader));
                        break;
                    case CanvasItems.Brush:
                        brushes.Add(ReadBrush(reader));
                        break;
                    case CanvasItems.Pen:
                        pens.Add(ReadPen(reader));
                        break;
                    case CanvasItems.DrawAndFillPath:
                    {
                        var brushId = reader.ReadInt16();
                        var penId = reader.ReadInt16();
                        var path = ReadPath(reader);
                        // A negative index is the writer's signed -1 for a missing pen or brush
                        // and becomes null. The brush index comes first in the stream, even though
                        // the constructor takes the pen first.
                        yield return new DrawAndFillPathCanvasItem(penId < 0 ? null : pens[penId], brushId < 0? null: brushes[brushId], path);
                        break;
                    }
                    case CanvasItems.DrawLines:
                    {
                        var penId = reader.ReadUInt16();
                        var points = ReadPoints(reader);
                        yield return new DrawLinesCanvasItem(pens[penId], points);
                        break;
                    }
                    case CanvasItems.DrawPolygon:
                        {
                            var penId = reader.ReadUInt16();
                            var points = ReadPoints(reader);
                            yield return new DrawPolygonCanvasItem(pens[penId], points);
                            break;
                        }
                    case CanvasItems.FillPolygon:
                        {
                            var brushId = reader.ReadUInt16();
                            var points = ReadPoints(reader);
                            yield return new FillPolygonCanvasItem(brushes[brushId], points);
                            break;
                        }
                    case CanvasItems.SetTransform:
                        var m11 = reader.ReadSingle();
                        var m12 = reader.ReadSingle();
                        var m21 = reader.ReadSingle();
                        var m22 = reader.ReadSingle();
                        var m31 = reader.ReadSingle();
                        var m32 = reader.ReadSingle();
                        // The six floats go back into Matrix3x2 in the same M11 to M32 order they
                        // were written.
                        yield return new SetTransformCanvasItem(new Matrix3x2(m11, m12, m21, m22, m31, m32));
                        break;
                    case CanvasItems.SetDeviceKind:
                        yield return new SetTargetDeviceCanvasItem((TargetDeviceKind)reader.ReadByte());
                        break;
                    case CanvasItems.SetSmoothingMode:
                        yield return new SetSmoothingModeCanvasItem((SmoothingModeEx) reader.ReadByte());
                        break;
                    case CanvasItems.SetTextRenderingHint:
                        yield return new SetTextRenderingHintCanvasItem((TextRenderingHintEx) reader.ReadByte());
                        break;
                    case CanvasItems.DelayedText:
                    {
                        var brushId = reader.ReadUInt16();
                        var fontId = reader.ReadUInt16();
                        var formatId = reader.ReadUInt16();
                        var rect = ReadRectangleF(reader);
                        var textBox = reader.ReadUInt16();
                        yield return new DelayedTextCanvasItem(
                            fonts[fontId],
                            brushes[brushId],
                            rect,
                            formats[formatId],
                            textBox);
                        break;
                    }
                    // The stream order is rectangle, opacity, image id, then the presence flag and
                    // cache id. The constructor is given them in a different order.
                    case CanvasItems.DrawImage:
                        var drawRect = ReadRectangleF(reader);
                        var opacity = reader.ReadSingle();
                        var imageInfo = reader.ReadUInt16();
                        var hasCache = reader.ReadBoolean();
                        var cacheId = hasCache ? reader.ReadString() : null;
                        yield return new DrawImageCanvasItem(imageInfo, drawRect, opacity, cacheId);
                        break;
                    default:
                        // Any code outside the known set throws at once, because the reader cannot
                        // know how long an unknown record is.
                        throw new Exception("wrong meta data format");
                }
            }
        }

        /// <summary>
        /// The 32-bit count sizes the array directly, so a count of 0 gives an empty array.
        /// </summary>
        private static PointF[] ReadPoints(BinaryReader reader)
        {
            var points = new PointF[reader.ReadInt32()];
            for (int i = 0; i < points.Length; i++)
            {
                points[i] = ReadPointF(reader);
            }

            return points;
        }

        /// <summary>
        /// Reads decoration, family, size, style and weight in write order, though the FontInfo
        /// constructor takes decoration last.
        /// </summary>
        private static FontInfo ReadFont(BinaryReader reader)
        {
            var dec = (FontDecoration)reader.ReadByte();
            var family = reader.ReadString();
            var size = reader.ReadSingle();
            var style = (FontStyle)reader.ReadByte();
            var weight = (FontWeight)reader.ReadInt16();
            return new FontInfo(family, size, style, weight, dec);
        }

        /// <summary>
        /// A rectangle is stored as location then size, four floats in all, matching
        /// WriteRectangleF.
        /// </summary>
        private static RectangleF ReadRectangleF(BinaryReader reader)
        {
            var point = ReadPointF(reader);
            var size = ReadSizeF(reader);
            return new RectangleF(point, size);
        }

        /// <summary>
        /// Disposing the BinaryWriter flushes it and also closes the stream passed to the
        /// constructor.
        /// </summary>
        public void Dispose()
        {
            _writer.Dispose();
        }
    }
}
