/*
 * Serializes PDF objects and content-stream operators into a stream through three writers built on
 * the document's stream-writer base classes. FdfWriter frames objects with a header and an end
 * marker. ContentWriter emits content operators and keeps a GraphicsState mirror so that setters
 * write nothing when the requested value is already in effect. Extended graphics states reach the
 * output as resource names taken from PageResources. IObjectVisitor writes padding bytes where
 * object headers and references would go, and records their positions in the document's object
 * table. Every writer keeps the NeedDelimiter flag current so the next token knows whether it
 * needs a separator.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Numerics;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Text;
using GrapeCity.Documents.Pdf.Security;
using GrapeCity.Documents.Pdf.Writer;
namespace GrapeCity.Documents.OpenType
{
    /// <summary>
    /// Document stream writer whose dictionaries use CRLF line ends. Its EncryptionHandler returns
    /// null, so it writes with no encryption handler.
    /// </summary>
    internal class FdfWriter: GrapeCity.Documents.Pdf.Writer.PdfDocStreamWriter
    {
        public FdfWriter(EldeRaDocument doc, Stream stream) : base(doc, stream)
        { DictUseCRLF = true; AvoidDelimiterIfPossible = false; }

        private protected override SecurityHandlerBase EncryptionHandler { get { return null; } }

        /// <summary>
        /// Writes an object header as the id, a space, generation 0, a space and the object-start
        /// token, then a newline; for id 7 the header reads "7 0" followed by that token.
        /// NeedDelimiter is cleared because the newline already separates the next token.
        /// </summary>
        public	void WriteXRefEntry(int id)
        {
            this.WriteIntValue(id);
            this.WriteByte(32);
            this.WriteIntValue(0);
            this.WriteByte(32);
            this.Write(PdfTokens.ObjStart);
            this.Write(PdfTokens.NewLine);
            NeedDelimiter = false;
        }

        /// <summary>
        /// Closes an object opened by WriteXRefEntry with newline, end-object token and newline,
        /// and clears NeedDelimiter for the same reason.
        /// </summary>
        public	void WriteEndMarker()
        {
            this.Write(PdfTokens.NewLine);
            this.Write(PdfTokens.EndObj);
            this.Write(PdfTokens.NewLine);
            NeedDelimiter = false;
        }
    }

    internal partial class ContentWriter: GrapeCity.Documents.Pdf.Writer.PdfStreamWriterBase
    {
        /// <summary>
        /// Mirror of the graphics state as last written to the stream. When state is passed, the
        /// constructor fills it through CopyFrom; otherwise it keeps a default GraphicsState.
        /// </summary>
        public	readonly	GraphicsState State = new GraphicsState();
        /// <summary>
        /// needDelimiter lets a caller who appends to existing output say whether the previous
        /// token still needs a separator.
        /// </summary>
        public	ContentWriter(EldeRaDocument doc, Stream stream, GraphicsState state, bool needDelimiter = false) : base(doc, stream)
        {
            NeedDelimiter = needDelimiter;

            if (state != null)
                State.CopyFrom(state);
        }

        private protected override SecurityHandlerBase EncryptionHandler { get { return null; } }

        /// <summary>
        /// Writes the matrix operands and the concat operator, then updates State.Transform to
        /// matrix × old transform. With System.Numerics row vectors, this applies the new matrix to
        /// points before the existing transform.
        /// </summary>
        public void ConcatMatrix(Matrix3x2 matrix) { BeginOperator(); this.Write(matrix); this.WriteOperator(PdfTokens.ConcatMatrix); State.Transform = Matrix3x2.Multiply(matrix, State.Transform); }

        public void StrokePath() { BeginOperator(); WriteOperator(PdfTokens.SaveState); }

        public void FillPath() { BeginOperator(); WriteOperator(PdfTokens.RestoreState); }

        public void EndPath() { BeginOperator(); WriteOperator(PdfTokens.EndPath); }

        /// <summary>
        /// A repeated call with the same width writes nothing, because the tracked State.LineWidth
        /// already equals it.
        /// </summary>
        public void SetLineWidth(float width)
        { if (State.LineWidth == width) { return; } State.LineWidth = width; BeginOperator(); this.WriteFloat(width);
		this.WriteOperator(PdfTokens.LineWidth); }

        /// <summary>
        /// The call is skipped only when both the phase and the dash array (compared with
        /// BitFlags.ArraysEqual) match. Null dashes write an empty array followed by the phase.
        /// </summary>
        public void SetDashPattern(float phase, float[] dashes)
        {
            if (State.DashPhase == phase && BitFlags.ArraysEqual(State.DashArray, dashes)) { return; } State.DashArray = dashes;
            State.DashPhase = phase; BeginOperator(); this.BeginArray();

            if (dashes != null)
            { for (var i = 0; i < dashes.Length; i++) this.WriteFloat(dashes[i]); }

            this.EndArray();
            this.WriteFloat(phase); this.WriteOperator(PdfTokens.DashPattern);
        }

        /// <summary>
        /// The enum value is written as its integer operand.
        /// </summary>
        public void SetLineCap(LineCapStyle cap)
        { if (State.LineCap == cap) { return; } State.LineCap = cap; BeginOperator(); this.WriteInt((int)cap);
		this.WriteOperator(PdfTokens.LineCap); }

        public void SetLineJoin(LineJoinStyle join)
        { if (State.LineJoin == join) { return; } State.LineJoin = join; BeginOperator(); this.WriteInt((int)join);
		this.WriteOperator(PdfTokens.LineJoin); }

        public void SetMiterLimit(float limit)
        { if (State.MiterLimit == limit) { return; } State.MiterLimit = limit; BeginOperator(); this.WriteFloat(limit); this.WriteOperator(PdfTokens.MiterLimit);
        }

        /// <summary>
        /// Color and alpha are handled separately. The color is rewritten when PaintSpec.Matches
        /// fails, and alpha is compared on the 0–255 scale. Example: a tracked StrokeAlpha of 0.5
        /// rounds to 128, so a color with A = 128 writes no graphics state. A = 255 sets
        /// StrokeAlpha to 1 and writes the resource name from Doc.ConvertColor with the
        /// graphics-state operator.
        /// </summary>
        public void SetStrokeColor(Color color, PageResources resources)
        {
            if (!global::GrapeCity.Documents.Core.GroupKind.PaintSpec.Matches(State.StrokeColor, color)) { State.StrokeColor = new global::GrapeCity.Documents.Core.ColorConversion.RgbColor(color); State.StrokeColor.Apply(this, resources, true); }

            var alpha = color.A;

            if (Math.Round(State.StrokeAlpha * 255f) != alpha)
            {
                State.StrokeAlpha = (float)alpha / 255f;
                var key = new GraphicsStateKey { StrokeAlpha = alpha };
                var extGState = Doc.ConvertColor(key);
                var name = resources.GetExtGStateName(extGState); BeginOperator(); name.WriteTo(this); this.WriteOperator(PdfTokens.GraphicsState);
            }
        }

        /// <summary>
        /// The casts to object force reference comparison, so a different but equal soft mask
        /// instance still writes a new graphics state.
        /// </summary>
        public void SetSoftMask(SoftMaskBase softMask, PageResources resources)
        {
            if ((object)State.SoftMask != (object)softMask) { State.SoftMask = softMask; var key = new GraphicsStateKey { SoftMask = softMask }; var extGState = Doc.ConvertColor(key); var name = resources.GetExtGStateName(extGState);
				this.BeginOperator(); name.WriteTo(this); this.WriteOperator(PdfTokens.GraphicsState); }
        }

        /// <summary>
        /// The blend mode goes into an ExtGStateWrapper built directly, not through
        /// Doc.ConvertColor.
        /// </summary>
        public void SetBlendMode(PdfBlendMode mode, PageResources resources)
        {
            if (State.BlendMode != mode)
            {
                State.BlendMode = mode; var extGState = new ExtGStateWrapper { BlendMode = mode }; var name = resources.GetExtGStateName(extGState); this.BeginOperator();
				name.WriteTo(this); this.WriteOperator(PdfTokens.GraphicsState);
            }
        }

        public void SetFillPattern(global::GrapeCity.Documents.Core.GroupKind.PaintSpec operand, PageResources resources) { if (!global::GrapeCity.Documents.Core.GroupKind.PaintSpec.AreEqual(State.StrokeColor, operand)) { State.StrokeColor = operand; operand.Apply(this, resources, true); } }

        public void SetStrokePattern(global::GrapeCity.Documents.Core.GroupKind.PaintSpec operand, PageResources resources) { if (!global::GrapeCity.Documents.Core.GroupKind.PaintSpec.AreEqual(State.FillColor, operand)) { State.FillColor = operand; operand.Apply(this, resources, false); } }

        /// <summary>
        /// Writes x, y, width and height with the rectangle operator, then writes the FillPath
        /// token, so one call both appends and finishes the rectangle.
        /// </summary>
        public void AppendRectangle(RectangleF rect) { this.BeginOperator(); this.WriteFloat(rect.X); this.WriteFloat(rect.Y); this.WriteFloat(rect.Width); this.WriteFloat(rect.Height);
		this.WriteOperator(PdfTokens.Rectangle); this.BeginOperator(); this.WriteOperator(PdfTokens.FillPath); }

        /// <summary>
        /// Mirrors SetStrokeColor for the fill side, with the same 0–255 rounding check against
        /// State.FillAlpha.
        /// </summary>
        public void SetFillColor(Color color, PageResources resources)
        {
            if (!global::GrapeCity.Documents.Core.GroupKind.PaintSpec.Matches(State.FillColor, color)) { State.FillColor = new global::GrapeCity.Documents.Core.ColorConversion.RgbColor(color); State.FillColor.Apply(this, resources, false); }

            var alpha = color.A;

            if (Math.Round(State.FillAlpha * 255f) != alpha)
            {
                State.FillAlpha = (float)alpha / 255f;
                var key = new GraphicsStateKey { FillAlpha = alpha };
                var extGState = Doc.ConvertColor(key);
                var name = resources.GetExtGStateName(extGState); BeginOperator(); name.WriteTo(this); this.WriteOperator(PdfTokens.GraphicsState);
            }
        }

        /// <summary>
        /// Both alphas share one graphics state, which is written only when at least one changed.
        /// The fields for an unchanged alpha keep their default value in the key. Comparison here
        /// is exact float equality, not byte rounding. Example: a stroke alpha going from 1 to 0.5
        /// puts Math.Round(127.5) = 128 into key.StrokeAlpha.
        /// </summary>
        public void SetFillAndStrokeAlpha(float strokeAlpha, float fillAlpha, PageResources resources) { 
            GraphicsStateKey key;
            key = default(GraphicsStateKey); var changed = false;
            if (strokeAlpha != State.StrokeAlpha) { changed = true; key.StrokeAlpha = (byte)Math.Round(strokeAlpha * 255f); State.StrokeAlpha = strokeAlpha; }
            if (fillAlpha != State.FillAlpha) { changed = true; key.FillAlpha = (byte)Math.Round(fillAlpha * 255f); State.FillAlpha = fillAlpha; }
			
            if (changed)
            {
                var extGState = Doc.ConvertColor(key);
                var name = resources.GetExtGStateName(extGState); BeginOperator();
				name.WriteTo(this); WriteOperator(PdfTokens.GraphicsState);
            }
        }

        public void SetStrokeAlpha(float alpha, PageResources resources)
        { if (alpha == State.FillAlpha) { return; } GraphicsStateKey key; key = default(GraphicsStateKey); key.FillAlpha = (byte)Math.Round(alpha * 255f);
			var extGState = Doc.ConvertColor(key); var name = resources.GetExtGStateName(extGState); BeginOperator(); name.WriteTo(this); WriteOperator(PdfTokens.GraphicsState); State.FillAlpha = alpha; }

        public void SetFillAlpha(float alpha, PageResources resources)
        { if (alpha == State.StrokeAlpha) { return; } GraphicsStateKey key; key = default(GraphicsStateKey); key.StrokeAlpha = (byte)Math.Round(alpha * 255f);
			var extGState = Doc.ConvertColor(key); var name = resources.GetExtGStateName(extGState); BeginOperator(); name.WriteTo(this); WriteOperator(PdfTokens.GraphicsState); State.StrokeAlpha = alpha; }

        /// <summary>
        /// The call is skipped only when the current fill is a ShadingResourceRef with the same
        /// name; colorSpace is not compared.
        /// </summary>
        public void SetShadingPattern(PdfName name, ColorSpaceResource colorSpace, PageResources resources)
        { if (State.FillColor is ShadingColorSpace.ShadingResourceRef current && current.Name == name) { return; } State.FillColor = new ShadingColorSpace.ShadingResourceRef(name, colorSpace); State.FillColor.Apply(this, resources, false); }

        /// <summary>
        /// Reuse needs both the same pattern name and a matching underlying color. Otherwise a new
        /// PatternResourceRef is built on Doc.DefaultColorSpace.
        /// </summary>
        public void SetShadingPatternColor(PdfName name, ColorSpaceResource colorSpace, Color color, PageResources resources)
        {
            if (State.FillColor is ColorSpaceHolder.PatternResourceRef current)
            {
                if (current.Name == name && global::GrapeCity.Documents.Core.GroupKind.PaintSpec.Matches(current.UnderlyingColor, color)) { return; }
            }

            State.FillColor = new ColorSpaceHolder.PatternResourceRef(Doc.DefaultColorSpace, name, colorSpace, new global::GrapeCity.Documents.Core.ColorConversion.RgbColor(color)); State.FillColor.Apply(this, resources, false);
        }

        /// <summary>
        /// The font is compared by reference together with the size. The resource name comes from
        /// resources with the prefix "F" and is kept in State.SoftMaskName before being written
        /// with the size and the font operator.
        /// </summary>
        public void SetFont(GrapeCity.Documents.Pdf.Text.Font font, float size, PageResources resources) { 
            if ((object)State.Font == (object)font && State.FontSize == size) { return; } State.Font = font; 
            State.SoftMaskName = resources.GetFontName(font, "F"); State.FontSize = size; BeginOperator(); 
			this.WriteName(State.SoftMaskName); this.WriteFloat(size); WriteOperator(PdfTokens.TextFont); }

        public void SetTextRenderingMode(TextRenderingMode mode) { if (State.TextRenderingMode == mode) { return; } State.TextRenderingMode = mode; BeginOperator(); this.WriteInt((int)mode);
		WriteOperator(PdfTokens.TextRenderMode); }

        /// <summary>
        /// The value is tracked in State.HorizontalScale and written with the TextScale operator.
        /// </summary>
        public void SetTextRise(float scale) { if (State.HorizontalScale == scale) { return; } State.HorizontalScale = scale; BeginOperator(); 
			this.WriteFloat(scale); WriteOperator(PdfTokens.TextScale); }

        /// <summary>
        /// Writes the first count bytes as a literal string between bytes 40 and 41, each escaped
        /// into m_Buf by PdfString.WriteEscapedByte. It then sends the buffer straight to m_Stream.
        /// Capacity is reserved at four bytes per byte of data.Length. The separator is written
        /// only when AvoidDelimiterIfPossible is false, since the opening parenthesis is itself a
        /// PDF delimiter.
        /// </summary>
        public void WriteLiteralString(byte[] data, int count)
        {
            if (!AvoidDelimiterIfPossible) this.WriteDelim();

            base.EnsureBufferCapacity(data.Length * 4); var i = 0; var pos = 0;
            m_Buf[pos++] = 40;

            for (i = 0; i < count; i++)
            { GrapeCity.Documents.Pdf.Spec.PdfString.WriteEscapedByte(data[i], m_Buf, ref pos);
				}

            m_Buf[pos++] = 41; m_Stream.Write(m_Buf, 0, pos); NeedDelimiter = true;
        }

        /// <summary>
        /// Null or empty data writes nothing and leaves NeedDelimiter as it was.
        /// </summary>
        public void WriteContentBytes(byte[] data)
        {
            if (data == null || data.Length == 0)
                return;

            this.WriteDelim();
            Write(data);
            NeedDelimiter = true;
        }

        /// <summary>
        /// Copies a seekable stream's bytes as content. An empty source writes nothing. A separator
        /// is written only when the first byte is above 32, because space and control bytes already
        /// separate tokens. Afterwards the last byte of the whole stream decides NeedDelimiter.
        /// Example: "q\n" gets a separator before the q, and ends with NeedDelimiter false because
        /// the newline is 10.
        /// </summary>
        public void WriteStreamContent(Stream source, bool rewind = true)
        {
            if (source == null)
                return;

            if (rewind) source.Seek(0L, SeekOrigin.Begin);

            var first = source.ReadByte();
            if (first < 0) return;
            if (first > 32) this.WriteDelim();
            this.m_Stream.WriteByte((byte)first);
            BitFlags.CopyTo(source, m_Stream, false); source.Seek(-1L, SeekOrigin.End); NeedDelimiter = source.ReadByte() > 32;
        }

        /// <summary>
        /// Operator methods call this before their operands; it does nothing here.
        /// </summary>
        public void BeginOperator() { }

        /// <summary>
        /// Sets NeedDelimiter after the operator so the next operand or operator is separated from
        /// it.
        /// </summary>
        public void WriteOperator(byte[] op) { this.WriteDelim(); this.Write(op); NeedDelimiter = true; }

        /// <summary>
        /// Content-stream objects must be written inline. An indirect object throws
        /// InvalidOperationException, and null writes the null token.
        /// </summary>
        public override void Write(IPdfObject obj)
        {
            if (obj == null) { this.WriteNull(); return; }
            if (obj.Indirect) { throw new InvalidOperationException(); } obj.Write(this);
        }

        /// <summary>
        /// A null value adds no entry at all; an indirect value throws, as in Write.
        /// </summary>
        public override void AddDictEntry(PdfName key, IPdfObject value)
        {
            if (value == null)
                return;
            if (value.Indirect) { throw new InvalidOperationException(); }
            this.BeginEntry(key); value.Write(this); this.EndEntry();
        }
    }
}

namespace GrapeCity.Documents.OpenType
{
    /// <summary>
    /// Document writer that writes padding bytes in place of object headers and references,
    /// recording each position in Doc.ObjectTableValue.
    /// </summary>
    internal class IObjectVisitor: GrapeCity.Documents.Pdf.Writer.PdfDocStreamWriter
    {
        public IObjectVisitor(EldeRaDocument doc, Stream stream) : base(doc, stream)
        { }

        /// <summary>
        /// Called for each object about to be queued; returning false keeps it out of the output.
        /// When null, every object is queued.
        /// </summary>
        public	Func<IObjectVisitor, IPdfObject, bool> ObjectFilter;

        public	bool Filtering = false;

        private protected override void QueueForWrite(IPdfObject obj) { if (this.ObjectFilter != null && !this.ObjectFilter(this, obj)) return; base.QueueForWrite(obj); }

        internal	override bool ForceDirectLength { get { return true; } }

        /// <summary>
        /// Records the current position as the object's offset under id.ID before writing the large
        /// padding and a newline.
        /// </summary>
        public override void BeginObj(PdfObjID id, bool flag)
        {
            m_StreamLengthObjID = 0;
            m_CurrentObjID = id;
            Doc.ObjectTableValue.SetObjectOffset(id.ID, GetPosition());
            Write(PaddingBytesLarge);
            Write(PdfTokens.NewLine);
            NeedDelimiter = false;
        }

        /// <summary>
        /// WriteDelim runs before GetPosition, so the recorded reference position points at the
        /// padding bytes rather than at a separator.
        /// </summary>
        public override void WriteRef(PdfObjID id)
        {
            WriteDelim();
            Doc.ObjectTableValue.AddReference(id, GetPosition());
            Write(PaddingBytesSmall);
            NeedDelimiter = true;
        }
    }
}
