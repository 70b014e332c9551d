/*
 * Serializes a sequence of MetaCanvas drawing items into a compact binary stream and reads them
 * back as items. Pens, brushes, fonts and string formats are written once as separate definition
 * records the first time an item uses them. Later items refer to them by a small index. WriteItem
 * emits any new definitions before the item's own opcode byte. ReadMeta reads records in stream
 * order and appends each definition to a per-kind list, so the indices written by EnsureResource
 * line up with list positions on the reading side. The numbered CanvasItems values are the opcodes
 * shared by both directions.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Numerics;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using FontStyle = GrapeCity.QuaveRen.Drawing.FontStyle;

namespace GrapeCity.QuaveRen.Viewer.Common.Rdlx
{
    /// <summary>
    /// Writing side holds state: one instance owns the BinaryWriter and the resource-to-index maps,
    /// so every item of one stream must go through the same instance. Reading is static and keeps
    /// its own lists for each ReadMeta call.
    /// </summary>
    internal class BinaryCanvasSerializer : IDisposable
    {
        /// <summary>
        /// Wraps the caller's stream; Dispose disposes it, and with the default constructor used
        /// here that also closes the underlying stream.
        /// </summary>
        private readonly BinaryWriter _writer;

        /// <summary>
        /// Maps each string format already written to its index; indices count from 0 in the order
        /// first seen, separately for each resource kind.
        /// </summary>
        private IDictionary<StringFormatEx, int> _formats = new Dictionary<StringFormatEx, int>();

        /// <summary>
        /// Font definitions written so far, keyed by the FontInfo's own equality, so equal fonts
        /// share one definition.
        /// </summary>
        private IDictionary<FontInfo, int> _fonts = new Dictionary<FontInfo, int>();

        /// <summary>
        /// Brush definitions written so far; the index is what FillRectangle, DrawString and other
        /// items write in place of the brush.
        /// </summary>
        private IDictionary<BrushEx, int> _brushes = new Dictionary<BrushEx, int>();

        /// <summary>
        /// Pen definitions written so far; lookups depend on MetaPen's equality, so pens that
        /// compare equal reuse the first index.
        /// </summary>
        private IDictionary<MetaCanvas.MetaPen, int> _pens = new Dictionary<MetaCanvas.MetaPen, int>();

        public BinaryCanvasSerializer(Stream stream)
        {
            _writer = new BinaryWriter(stream);
        }

        /// <summary>
        /// Writes one item as an opcode byte followed by its fields. Any resource the item needs is
        /// ensured first, because a definition record must precede the item that refers to it. Item
        /// types not matched below write nothing.
        /// </summary>
        public void WriteItem(MetaCanvas.CanvasItem item)
        {
            switch (item)
            {
                case MetaCanvas.DrawLineCanvasItem dl:
                    // Ensure runs before the opcode is written, so a first-time pen produces a Pen
                    // record, then the DrawLine record that refers to it by index.
                    var pen = (ushort)EnsurePen(_writer, dl.Pen);
                    _writer.Write((byte)CanvasItems.DrawLine);
                    _writer.Write(pen);
                    WritePointF(_writer, dl.From);
                    WritePointF(_writer, dl.To);
                    break;

                // Push and pop carry no payload; the single opcode byte is the whole record.
                case MetaCanvas.PopStateCanvasItem _p:
                    _writer.Write((byte)CanvasItems.PopState);
                    break;

                case MetaCanvas.PushStateCanvasItem _p:
                    _writer.Write((byte)CanvasItems.PushState);
                    break;

                case MetaCanvas.IntersectClipRectCanvasItem icr:
                    _writer.Write((byte)CanvasItems.IntersectClipRect);
                    WriteRectangleF(_writer, icr.Rect);
                    break;

                case MetaCanvas.IntersectClipPathCanvasItem icp:
                    _writer.Write((byte)CanvasItems.IntersectClipPath);
                    WritePath(_writer, icp.Path);
                    break;

                case MetaCanvas.DrawRectangleCanvasItem dr:
                    var pen1 = (ushort)EnsurePen(_writer, dr.Pen);
                    _writer.Write((byte)CanvasItems.DrawRectangle);
                    _writer.Write(pen1);
                    WriteRectangleF(_writer, dr.Rect);
                    break;

                case MetaCanvas.DrawEllipseCanvasItem de:
                    var pen2 = (ushort)EnsurePen(_writer, de.Pen);
                    _writer.Write((byte)CanvasItems.DrawEllipse);
                    _writer.Write(pen2);
                    WriteRectangleF(_writer, de.Rect);
                    break;

                // Three definitions may be emitted here, in format, font, brush order. Their order
                // does not matter to the reader because each kind goes into its own list, but all
                // must come before the DrawString opcode.
                case MetaCanvas.DrawStringCanvasItem ds:
                    var fmt = EnsureStringFormat(_writer, ds.Format);
                    var font = EnsureFont(_writer, ds.Font);
                    var brush = EnsureBrush(_writer, ds.Brush);
                    _writer.Write((byte)CanvasItems.DrawString);
                    // BinaryWriter writes the string with a length prefix, and ReadMeta reads it
                    // with ReadString before the rectangle.
                    _writer.Write(ds.Value);
                    WriteRectangleF(_writer, ds.Rectangle);
                    // Field order is text, rectangle, font, format, brush; ReadMeta's DrawString
                    // case reads them in exactly this order.
                    _writer.Write((ushort)font);
                    _writer.Write((ushort)fmt);
                    _writer.Write((ushort)brush);
                    break;

                case MetaCanvas.FillRectangleCanvasItem fr:
                    var brush1 = EnsureBrush(_writer, fr.Brush);
                    _writer.Write((byte)CanvasItems.FillRectangle);
                    _writer.Write((ushort)brush1);
                    WriteRectangleF(_writer, fr.Rect);
                    break;

                case MetaCanvas.FillEllipseCanvasItem fe:
                    var brush2 = EnsureBrush(_writer, fe.Brush);
                    _writer.Write((byte)CanvasItems.FillEllipse);
                    _writer.Write((ushort)brush2);
                    WriteRectangleF(_writer, fe.Rect);
                    break;

                // Brush and pen indices go out as signed shorts, so a null resource, which
                // EnsureResource reports as -1, survives the round trip. ReadMeta turns a negative
                // index back into null.
                case MetaCanvas.DrawAndFillPathCanvasItem pf:
                    var brush3 = EnsureBrush(_writer, pf.Brush);
                    var pen3 = EnsurePen(_writer, pf.Pen);
                    _writer.Write((byte)CanvasItems.DrawAndFillPath);
                    _writer.Write((short)brush3);
                    _writer.Write((short)pen3);
                    WritePath(_writer, pf.Path);
                    break;

                // The points array is written with an Int32 count prefix, e.g. three points take 4
                // + 3 × 8 = 28 bytes after the pen index.
                case MetaCanvas.DrawLinesCanvasItem dl1:
                    var pen4 = EnsurePen(_writer, dl1.Pen);
                    _writer.Write((byte)CanvasItems.DrawLines);
                    _writer.Write((ushort)pen4);
                    WritePoints(_writer, dl1.PolyLine);
                    break;

                case MetaCanvas.DrawPolygonCanvasItem dp:
                    var pen5 = EnsurePen(_writer, dp.Pen);
                    _writer.Write((byte)CanvasItems.DrawPolygon);
                    _writer.Write((ushort)pen5);
                    WritePoints(_writer, dp.Points);
                    break;

                case MetaCanvas.FillPolygonCanvasItem fp:
                    var brush4 = EnsureBrush(_writer, fp.Brush);
                    _writer.Write((byte)CanvasItems.FillPolygon);
                    _writer.Write((ushort)brush4);
                    WritePoints(_writer, fp.Points);
                    break;

                // Six floats cover the full 3x2 affine matrix in M11, M12, M21, M22, M31, M32
                // order, which is the Matrix3x2 constructor order used when reading.
                case MetaCanvas.SetTransformCanvasItem st:
                    _writer.Write((byte)CanvasItems.SetTransform);
                    _writer.Write(st.Matrix.M11);
                    _writer.Write(st.Matrix.M12);
                    _writer.Write(st.Matrix.M21);
                    _writer.Write(st.Matrix.M22);
                    _writer.Write(st.Matrix.M31);
                    _writer.Write(st.Matrix.M32);
                    break;

                case MetaCanvas.SetTextRenderingHintCanvasItem th:
                    _writer.Write((byte)CanvasItems.SetTextRenderingHint);
                    _writer.Write((byte)th.Hint);
                    break;
                case MetaCanvas.SetSmoothingModeCanvasItem sm:
                    _writer.Write((byte)CanvasItems.SetSmoothingMode);
                    _writer.Write((byte)sm.Mode);
                    break;
                // Unlike DrawString, the index order here is brush, font, format, followed by the
                // layout rectangle and the text box id as an unsigned short.
                case MetaCanvas.DelayedTextCanvasItem dt:
                    var brush5 = EnsureBrush(_writer, dt.Brush);
                    var font1 = EnsureFont(_writer, dt.Font);
                    var fmt1 = EnsureStringFormat(_writer, dt.Format);
                    _writer.Write((byte)CanvasItems.DelayedText);
                    _writer.Write((ushort)brush5);
                    _writer.Write((ushort)font1);
                    _writer.Write((ushort)fmt1);
                    WriteRectangleF(_writer, dt.LayoutRectangle);
                    _writer.Write((ushort)dt.TextBoxId);
                    break;
                // The image itself is not written, only its id, rectangle and opacity. The
                // optional cache id is preceded by a boolean flag so the reader knows whether a
                // string follows.
                case MetaCanvas.DrawImageCanvasItem di:
                    _writer.Write((byte)CanvasItems.DrawImage);
                    WriteRectangleF(_writer, di.RectangleF);
                    _writer.Write(di.Opacity);
                    _writer.Write((ushort)di.ImageInfoId);
                    _writer.Write(di.CacheId != null);
                    if (di.CacheId != null)
                    {
                        _writer.Write(di.CacheId);
                    }
                    break;
                case MetaCanvas.SetTargetDeviceCanvasItem std:
                    _writer.Write((byte)CanvasItems.SetDeviceKind);
                    _writer.Write((byte)std.DeviceKind);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Font record layout: decoration byte, length-prefixed family name, size float, style
        /// byte, weight as Int16. ReadFont must read in this same order even though the FontInfo
        /// constructor takes the values in a different order.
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
        /// Returns the pen's index, writing a Pen definition first when this pen has not been seen
        /// by this instance.
        /// </summary>
        private int EnsurePen(BinaryWriter writer, MetaCanvas.MetaPen pen)
        {
            return EnsureResource(writer, pen, _pens, (byte)CanvasItems.Pen, WritePen);
        }

        private int EnsureStringFormat(BinaryWriter writer, StringFormatEx format)
        {
            return EnsureResource(writer, format, _formats, (byte)CanvasItems.StringFormat, WriteStringFormat);
        }

        private int EnsureFont(BinaryWriter writer, FontInfo font)
        {
            return EnsureResource(writer, font, _fonts, (byte) CanvasItems.Font, WriteFont);
        }
        private int EnsureBrush(BinaryWriter writer, BrushEx font)
        {
            return EnsureResource(writer, font, _brushes, (byte) CanvasItems.Brush, WriteBrush);
        }

        /// <summary>
        /// Shared first-use logic for all four resource kinds. Null gives -1 and writes nothing. A
        /// resource already in the map returns its stored index. Otherwise the kind's opcode and
        /// the resource body are written, and the new index is the map's size before adding. For
        /// example, the first brush gets 0 and the next distinct brush gets 1. That matches the
        /// reader appending each definition to the end of its list.
        /// </summary>
        private static int EnsureResource<T>(BinaryWriter writer, T resource, IDictionary<T, int> cache, byte code, Action<BinaryWriter, T> write)
        {
            if (resource == null) return -1;
            if (!cache.TryGetValue(resource, out var id))
            {
                writer.Write(code);
                write(writer, resource);
                // Indices are assigned consecutively and never removed, so the map's count before
                // the add is the next free index.
                id = cache.Count;

                cache.Add(resource, id);
            }
            return id;
        }

        /// <summary>
        /// String format record: two floats, five enum bytes, one flag byte, then a counted list of
        /// tab stops.
        /// </summary>
        private static void WriteStringFormat(BinaryWriter writer, StringFormatEx format)
        {
            writer.Write(format.LineSpacing);
            writer.Write(format.CharacterSpacing);
            writer.Write((byte) format.TextJustify);

            writer.Write((byte)format.WrapMode);
            writer.Write((byte) format.Alignment);
            writer.Write((byte) format.LineAlignment);
            writer.Write((byte) format.Trimming);

            // Six booleans are packed into one byte, one bit each; for example a vertical format
            // with NoClip set gives 0x01 | 0x08 = 0x09. ReadStringFormat tests the same masks.
            var flags = (format.IsVertical ? 0x01 : 0)
                        | (format.IsRightToLeft ? 0x02 : 0)
                        | (format.LineLimit ? 0x04 : 0)
                        | (format.NoClip ? 0x08 : 0)
                        | (format.MeasureTrailingSpaces ? 0x10 : 0)
                        | (format.ShrinkToFit ? 0x20 : 0);
            writer.Write((byte)flags);

            // A null tab stop list is written as count 0; the reader then builds an empty list
            // rather than null.
            writer.Write(format.TabStops?.Count ?? 0);
            if (format.TabStops != null)
            {
                foreach (var tabStop in format.TabStops)
                {
                    writer.Write(tabStop.Position);
                    writer.Write(tabStop.LeadingChar);
                    writer.Write((byte)tabStop.Type);
                }
            }
        }
        /// <summary>
        /// Writes an Int32 count, then each point as X and Y floats.
        /// </summary>
        private static void WritePoints(BinaryWriter writer, PointF[] points)
        {
            writer.Write(points.Length);
            foreach (var point in points)
            {
                WritePointF(writer, point);
            }
        }

        /// <summary>
        /// Each segment takes a fixed 26 bytes: closed flag, type byte and three points. All three
        /// points are written whatever the segment type, so the reader needs no per-type logic.
        /// </summary>
        private static void WritePath(BinaryWriter writer, PathEx path)
        {
            writer.Write((byte)path.FillMode);
            writer.Write(path.Segments.Count);
            foreach (var segment in path.Segments)
            {
                writer.Write(segment.Closed);
                writer.Write((byte)segment.Type);
                writer.Write(segment.Point1.X);
                writer.Write(segment.Point1.Y);
                writer.Write(segment.Point2.X);
                writer.Write(segment.Point2.Y);
                writer.Write(segment.Point3.X);
                writer.Write(segment.Point3.Y);
            }
        }

        /// <summary>
        /// A leading type tag selects the brush kind: 1 solid, 2 linear gradient, 3 radial
        /// gradient, 4 hatch. Any other brush writes tag 0 and no body, and ReadBrush turns that
        /// into a black solid brush.
        /// </summary>
        private void WriteBrush(BinaryWriter writer, BrushEx brush)
        {
            switch (brush)
            {
                case MetaCanvas.MetaSolidBrush sb:
                    writer.Write((byte)1);
                    // Colors are stored as one 32-bit ARGB integer and rebuilt with
                    // Color.FromArgb.
                    writer.Write(sb.Color.ToArgb());
                    break;
                case MetaCanvas.MetaLinearGradientBrush lg:
                    writer.Write((byte)2);
                    WritePointF(writer, lg.Point1);
                    WritePointF(writer, lg.Point2);
                    writer.Write(lg.Color1.ToArgb());
                    writer.Write(lg.Color2.ToArgb());
                    WriteBlend(writer, lg.Blend);
                    break;
                // The radial brush writes radii and colors before the center point; ReadBrush
                // reads the center last to match, even though the constructor takes it first.
                case MetaCanvas.MetaRadialGradientBrush rg:
                    writer.Write((byte)3);
                    writer.Write(rg.RadiusX);
                    writer.Write(rg.RadiusY);
                    writer.Write(rg.CenterColor.ToArgb());
                    writer.Write(rg.SurroundingColor.ToArgb());
                    WritePointF(writer, rg.CenterPoint);
                    break;
                case MetaCanvas.MetaHatchBrush hb:
                    writer.Write((byte)4);
                    writer.Write(hb.ForeColor.ToArgb());
                    writer.Write(hb.BackColor.ToArgb());
                    writer.Write((byte)hb.HatchStyle);
                    break;
                default:
                    writer.Write((byte)0);
                    break;
            }
        }

        /// <summary>
        /// Writes the number of positions, then position and factor pairs interleaved. A null blend
        /// is written as count 0, which ReadBlend reads back as null.
        /// </summary>
        private void WriteBlend(BinaryWriter writer, BlendEx blend)
        {
            writer.Write(blend?.Positions.Length??0);
            if (blend != null)
            {
                for (int i = 0; i < blend.Positions.Length; i++)
                {
                    writer.Write(blend.Positions[i]);
                    writer.Write(blend.Factors[i]);
                }
            }
        }

        /// <summary>
        /// A rectangle is stored as location then size, four floats in X, Y, width, height order.
        /// </summary>
        private static void WriteRectangleF(BinaryWriter writer, RectangleF rect)
        {
            WritePointF(writer, rect.Location);
            WriteSizeF(writer, rect.Size);
        }
        /// <summary>
        /// Pen record: ARGB color, width, five enum bytes, then a counted dash pattern; a null
        /// pattern is written as count 0.
        /// </summary>
        private static void WritePen(BinaryWriter writer, MetaCanvas.MetaPen pen)
        {
            writer.Write(pen.Color.ToArgb());
            writer.Write(pen.Width);
            writer.Write((byte)pen.Alignment);
            writer.Write((byte)pen.DashCap);
            writer.Write((byte)pen.DashStyle);
            writer.Write((byte)pen.EndCap);
            writer.Write((byte)pen.StartCap);
            writer.Write(pen.DashPattern?.Length ?? 0);
            if (pen.DashPattern != null)
            {
                foreach (var item in pen.DashPattern)
                {
                    writer.Write(item);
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
        /// Mirrors WritePath: fill mode byte, Int32 segment count, then 26 bytes per segment.
        /// Vector2 arguments are evaluated left to right, so each point reads X before Y.
        /// </summary>
        private static PathEx ReadPath(BinaryReader reader)
        {
            var fillMode = (FillModeEx)reader.ReadByte();
            var segments = new PathEx.Segment[reader.ReadInt32()];
            for (int i = 0; i < segments.Length; i++)
            {
                var segment = new PathEx.Segment
                {
                    Closed = reader.ReadBoolean(),
                    Type = (PathEx.SegmentType)reader.ReadByte(),
                    Point1 = new System.Numerics.Vector2(reader.ReadSingle(), reader.ReadSingle()),
                    Point2 = new System.Numerics.Vector2(reader.ReadSingle(), reader.ReadSingle()),
                    Point3 = new System.Numerics.Vector2(reader.ReadSingle(), reader.ReadSingle())
                };
                segments[i] = segment;
            }

            return new PathEx(segments, fillMode);
        }

        /// <summary>
        /// Reads the fields in the order WriteStringFormat wrote them. The tab stops are always set
        /// to a read-only list, which may be empty.
        /// </summary>
        private static StringFormatEx ReadStringFormat(BinaryReader reader)
        {
            var format = new StringFormatEx {LineSpacing = reader.ReadSingle(), CharacterSpacing = reader.ReadSingle()};
            format.TextJustify = (TextJustify)reader.ReadByte();
            format.WrapMode = (WrapMode)reader.ReadByte();
            format.Alignment = (StringAlignmentEx)reader.ReadByte();
            format.LineAlignment = (StringLineAlignmentEx)reader.ReadByte();
            format.Trimming = (StringTrimmingEx)reader.ReadByte();
            var flags = reader.ReadByte();
            format.IsVertical = (flags & 0x01) != 0;
            format.IsRightToLeft = (flags & 0x02) != 0;
            format.LineLimit = (flags & 0x04) != 0;
            format.NoClip = (flags & 0x08) != 0;
            format.MeasureTrailingSpaces = (flags & 0x10) != 0;
            format.ShrinkToFit = (flags & 0x20) != 0;
            var tabStopCount = reader.ReadInt32();
            var tabStops = new List<TabStop>();
            for (int i = 0; i < tabStopCount; i++)
            {
                var position = reader.ReadInt32();
                var leadingChar = reader.ReadString();
                var type = (TabType) reader.ReadByte();
                var tabStop = new TabStop(position, leadingChar, type);
                tabStops.Add(tabStop);
            }
            format.TabStops = tabStops.AsReadOnly();
            return format;
        }

        /// <summary>
        /// Dispatches on the tag written by WriteBrush. Tag 0 or any unknown tag consumes no
        /// further bytes and yields a black solid brush.
        /// </summary>
        private static BrushEx ReadBrush(BinaryReader reader)
        {
            switch (reader.ReadByte())
            {
                case 1:
                    return new MetaCanvas.MetaSolidBrush(Color.FromArgb(reader.ReadInt32()));
                case 2 :
                    var p1 = ReadPointF(reader);
                    var p2 = ReadPointF(reader);
                    var c1 = Color.FromArgb(reader.ReadInt32());
                    var c2 = Color.FromArgb(reader.ReadInt32());
                    // ReadBlend is called after both colors have been read, keeping the stream
                    // order of points, colors, blend.
                    return new MetaCanvas.MetaLinearGradientBrush(p1, p2, c1, c2, ReadBlend(reader));
                case 3 :
                    var radiusX = reader.ReadSingle();
                    var radiusY = reader.ReadSingle();
                    var centerColor = Color.FromArgb(reader.ReadInt32());
                    var surrondColor = Color.FromArgb(reader.ReadInt32());
                    return new MetaCanvas.MetaRadialGradientBrush(ReadPointF(reader), radiusX, radiusY, centerColor, surrondColor);
                case 4 :
                    var foreColor = Color.FromArgb(reader.ReadInt32());
                    var backColor = Color.FromArgb(reader.ReadInt32());
                    // The hatch style byte is read inside the call after both colors, matching its
                    // last place in the record.
                    return new MetaCanvas.MetaHatchBrush((HatchStyleEx)reader.ReadByte(), foreColor, backColor);
                default:
                    return new MetaCanvas.MetaSolidBrush(Color.Black);
            }
        }

        /// <summary>
        /// Count 0 yields null, the value WriteBlend started from when it wrote 0. Otherwise count
        /// position and factor pairs follow.
        /// </summary>
        private static BlendEx ReadBlend(BinaryReader reader)
        {
            var count = reader.ReadInt32();
            if (count == 0) return null;
            var res = new BlendEx(count);
            for (int i = 0; i < res.Factors.Length; i++)
            {
                res.Positions[i] = reader.ReadSingle();
                res.Factors[i] = reader.ReadSingle();
            }

            return res;
        }
        /// <summary>
        /// The constructor's color and width arguments are read first, and the initializer then
        /// reads the five enum bytes in written order. A dash count of 0 leaves DashPattern as the
        /// constructor set it.
        /// </summary>
        private static MetaCanvas.MetaPen ReadPen(BinaryReader reader)
        {
            var pen = new MetaCanvas.MetaPen(Color.FromArgb(reader.ReadInt32()), reader.ReadSingle())
            {
                Alignment = (PenAlignment) reader.ReadByte(),
                DashCap = (DashCap) reader.ReadByte(),
                DashStyle = (PenStyleEx) reader.ReadByte(),
                EndCap = (LineCap) reader.ReadByte(),
                StartCap = (LineCap) reader.ReadByte()
            };
            var count = reader.ReadInt32();
            if (count > 0)
            {
                var items = new float[count];
                for (int i = 0; i < items.Length; i++)
                {
                    items[i] = reader.ReadSingle();
                }
                pen.DashPattern = items;
            }
            return pen;
        }
        /// <summary>
        /// The first float read becomes the width and the second the height, matching WriteSizeF.
        /// </summary>
        private static SizeF ReadSizeF(BinaryReader reader)
        {
            var y = reader.ReadSingle();
            var x = reader.ReadSingle();
            return new SizeF(y, x);
        }
        /// <summary>
        /// The first float read becomes X and the second Y, matching WritePointF; the local names
        /// are the other way round.
        /// </summary>
        private static PointF ReadPointF(BinaryReader reader)
        {
            var y = reader.ReadSingle();
            var x = reader.ReadSingle();
            return new PointF(y, x);
        }
        /// <summary>
        /// Lazily rebuilds items from a stream written by WriteItem. Definition records yield
        /// nothing but append to their list, and later items look resources up by index in those
        /// lists. Reading must therefore start at the stream's beginning, or indices will refer to
        /// definitions never seen. The stream is consumed as the result is enumerated, not when
        /// ReadMeta is called.
        /// </summary>
        public static IEnumerable<MetaCanvas.CanvasItem> ReadMeta(Stream stream)
        {
            var stringFormats = new List<StringFormatEx>();
            var fonts = new List<FontInfo>();
            var brushes = new List<BrushEx>();
            var pens = new List<MetaCanvas.MetaPen>();
            var reader = new BinaryReader(stream);
            while (true)
            {
                // BinaryReader.Read returns the next character or -1 at end of stream; with the
                // default UTF-8 encoding each opcode value here, all below 128, is one byte.
                // Reaching the end between records ends the sequence normally.
                var op = reader.Read();
                if (op == -1)
                {
                    yield break;
                }
                switch ((CanvasItems)op)
                {
                    case CanvasItems.DrawLine:
                        var pen = reader.ReadUInt16();
                        var from = ReadPointF(reader);
                        var to = ReadPointF(reader);
                        yield return new MetaCanvas.DrawLineCanvasItem(pens[pen], from, to);
                        break;
                    case CanvasItems.PopState:
                        yield return new MetaCanvas.PopStateCanvasItem();
                        break;
                    case CanvasItems.PushState:
                        yield return new MetaCanvas.PushStateCanvasItem();
                        break;
                    case CanvasItems.IntersectClipPath:
                        yield return new MetaCanvas.IntersectClipPathCanvasItem(ReadPath(reader));
                        break;
                    case CanvasItems.IntersectClipRect:
                        yield return new MetaCanvas.IntersectClipRectCanvasItem(ReadRectangleF(reader));
                        break;
                    case CanvasItems.DrawRectangle:
                        pen = reader.ReadUInt16();
                        var rect = ReadRectangleF(reader);
                        yield return new MetaCanvas.DrawRectangleCanvasItem(pens[pen], rect);
                        break;
                    case CanvasItems.FillRectangle:
                        var brush = reader.ReadUInt16();
                        rect = ReadRectangleF(reader);
                        yield return new MetaCanvas.FillRectangleCanvasItem(brushes[brush], rect);
                        break;
                    case CanvasItems.DrawEllipse:
                        pen = reader.ReadUInt16();
                        rect = ReadRectangleF(reader);
                        yield return new MetaCanvas.DrawEllipseCanvasItem(pens[pen], rect);
                        break;
                    case CanvasItems.FillEllipse:
                        brush = reader.ReadUInt16();
                        rect = ReadRectangleF(reader);
                        yield return new MetaCanvas.FillEllipseCanvasItem(brushes[brush], rect);
                        break;
                    case CanvasItems.DrawString:
                        var str = reader.ReadString();
                        var strLayout = ReadRectangleF(reader);
                        var font = reader.ReadUInt16();
                        var fmt = reader.ReadUInt16();
                        brush = reader.ReadUInt16();
                        // The stream order is font, format, brush, while the constructor takes
                        // font, brush, layout, format, so the indices are read into locals first.
                        yield return new MetaCanvas.DrawStringCanvasItem(str, fonts[font], brushes[brush], strLayout, stringFormats[fmt]);
                        break;
                    case CanvasItems.StringFormat:
                        stringFormats.Add(ReadStringFormat(reader));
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
                        var bn = reader.ReadInt16();
                        var pn = reader.ReadInt16();
                        var path = ReadPath(reader);
                        // A negative index marks a resource that was null when written; in the
                        // stream the brush index comes before the pen index.
                        yield return new MetaCanvas.DrawAndFillPathCanvasItem(pn < 0 ? null : pens[pn], bn < 0 ? null : brushes[bn], path);
                        break;
                    case CanvasItems.DrawLines:
                        pen = reader.ReadUInt16();
                        var points = ReadPoints(reader);
                        yield return new MetaCanvas.DrawLinesCanvasItem(pens[pen], points);
                        break;
                    case CanvasItems.DrawPolygon:
                        pen = reader.ReadUInt16();
                        points = ReadPoints(reader);
                        yield return new MetaCanvas.DrawPolygonCanvasItem(pens[pen], points);
                        break;
                    case CanvasItems.FillPolygon:
                        brush = reader.ReadUInt16();
                        points = ReadPoints(reader);
                        yield return new MetaCanvas.FillPolygonCanvasItem(brushes[brush], points);
                        break;
                    case CanvasItems.SetTransform:
                        var m11 = reader.ReadSingle();
                        var m12 = reader.ReadSingle();
                        var m21 = reader.ReadSingle();
                        var m22 = reader.ReadSingle();
                        var m31 = reader.ReadSingle();
                        var m32 = reader.ReadSingle();
                        yield return new MetaCanvas.SetTransformCanvasItem(new Matrix3x2(m11, m12, m21, m22, m31, m32));
                        break;
                    case CanvasItems.SetSmoothingMode:
                        yield return new MetaCanvas.SetSmoothingModeCanvasItem((SmoothingModeEx)reader.ReadByte());
                        break;
                    case CanvasItems.SetTextRenderingHint:
                        yield return new MetaCanvas.SetTextRenderingHintCanvasItem((TextRenderingHintEx)reader.ReadByte());
                        break;
                    case CanvasItems.DelayedText:
                        var brushId = reader.ReadUInt16();
                        var fontId = reader.ReadUInt16();
                        var fmtId = reader.ReadUInt16();
                        var dtRect = ReadRectangleF(reader);
                        var dtId = reader.ReadUInt16();
                        // The indices are read in brush, font, format order as WriteItem wrote
                        // them, then the layout rectangle and the text box id.
                        yield return new MetaCanvas.DelayedTextCanvasItem(fonts[fontId], brushes[brushId], dtRect, stringFormats[fmtId], dtId);
                        break;
                    case CanvasItems.DrawImage:
                        var diRect = ReadRectangleF(reader);
                        var diOpacity = reader.ReadSingle();
                        var diId = reader.ReadUInt16();
                        var hasCacheId = reader.ReadBoolean();
                        // The cache id string is present only when the preceding flag is true.
                        var diCacheId = hasCacheId ? reader.ReadString() : null;
                        yield return new MetaCanvas.DrawImageCanvasItem(diId, diRect, diOpacity, diCacheId);
                        break;
                    case CanvasItems.SetDeviceKind:
                        yield return new MetaCanvas.SetTargetDeviceCanvasItem((TargetDeviceKind)reader.ReadByte());
                        break;
                    // An opcode outside the known set means the stream cannot be parsed further,
                    // since record lengths depend on the opcode.
                    default:
                        throw new Exception("wrong meta data format");
                }
            }
        }
        /// <summary>
        /// Opcode values shared by writer and reader; each record starts with one of these as a
        /// single byte, so a value's number, once written, decides how ReadMeta parses that record.
        /// </summary>
        enum CanvasItems
        {
            DrawLine = 1,
            DrawLines = 2,
            DrawRectangle = 3,
            FillRectangle = 4,
            DrawEllipse = 5,
            FillEllipse = 6,
            DrawString = 7,
            DrawAndFillPath = 8,
            DrawPolygon = 9,
            FillPolygon = 10,
            DelayedText = 11,
            DrawImage = 12,
            StringFormat = 13,
            Font = 14,
            Brush = 15,
            Pen = 16,
            IntersectClipRect = 17,
            IntersectClipPath = 18,
            PushState = 19,
            PopState = 20,
            SetTransform = 21,
            SetTextRenderingHint = 22,
            SetSmoothingMode = 23,
            SetDeviceKind = 24
        }
        /// <summary>
        /// Reads the Int32 count, then that many points.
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
        /// Reads the fields in WriteFont's order, then passes them to FontInfo in its own parameter
        /// order.
        /// </summary>
        private static FontInfo ReadFont(BinaryReader reader)
        {
            var decoration = (FontDecoration) reader.ReadByte();
            var family = reader.ReadString();
            var size = reader.ReadSingle();
            var style = (FontStyle) reader.ReadByte();
            var weight = (FontWeight) reader.ReadInt16();
            return new FontInfo(family, size, style, weight, decoration);
        }
        /// <summary>
        /// Location floats come first and size floats second, matching WriteRectangleF.
        /// </summary>
        private static RectangleF ReadRectangleF(BinaryReader reader)
        {
            var location = ReadPointF(reader);
            var size = ReadSizeF(reader);
            return new RectangleF(location, size);
        }

        /// <summary>
        /// Disposing the writer flushes it and closes the stream it was given.
        /// </summary>
        public void Dispose()
        {
            _writer.Dispose();
        }
    }
}
