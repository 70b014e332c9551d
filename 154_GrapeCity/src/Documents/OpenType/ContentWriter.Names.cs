using System;
using System.IO;
using System.Numerics;
using System.Drawing;
using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.OpenType
{
    /// <summary>
    /// The names the content writer's callers use for its members: each hands on to the member
    /// that does the work.
    /// </summary>
    internal partial class ContentWriter
    {
        /// <summary>Writes the first count bytes of the buffer as a string (content streams are encrypted whole, not their strings).</summary>
        internal void WriteString(byte[] buffer, int count) => WriteString(new ArraySegment<byte>(buffer, 0, count), false);

        /// <summary>Ends the line; the next token needs no delimiter.</summary>
        public void NewLine() { Write(PdfTokens.NewLine); NeedDelimiter = false; }

        public void WriteSeparator() => WriteDelim();

        public void Push() => BeginOperator();
        public void BeginText() => BeginOperator();
        public void WriteCommandBegin() => BeginOperator();

        public void WriteOp(byte[] op) => WriteOperator(op);
        public void WriteToken(byte[] op) => WriteOperator(op);
        public void BufferedLine(byte[] op) => WriteOperator(op);
        public void WriteCommandEnd(byte[] op) => WriteOperator(op);

        /// <summary>Writes q.</summary>
        public void SaveState() => StrokePath();

        /// <summary>Writes Q.</summary>
        public void RestoreState() => FillPath();

        public void Concat(Matrix3x2 matrix) => ConcatMatrix(matrix);

        public void SetDash(float phase, float[] dashes) => SetDashPattern(phase, dashes);

        public void SetAlpha(float strokeAlpha, float fillAlpha, PageResources resources) => SetFillAndStrokeAlpha(strokeAlpha, fillAlpha, resources);

        /// <summary>Writes Tz.</summary>
        public void SetHorizontalScaling(float scale) => SetTextRise(scale);

        public void WriteRaw(byte[] data) => WriteContentBytes(data);

        public void WriteContent(Stream source, bool rewind) => WriteStreamContent(source, rewind);

        public void CopyFrom(Stream source, bool rewind) => WriteStreamContent(source, rewind);

        /// <summary>Fills with a pattern resource (a shading pattern).</summary>
        public void SetFillPattern(PdfName name, ColorSpaceResource pattern, PageResources resources) => SetShadingPattern(name, pattern, resources);

        /// <summary>Fills with an uncoloured pattern in the given colour.</summary>
        public void SetFillPatternColor(PdfName name, ColorSpaceResource pattern, Color color, PageResources resources) => SetShadingPatternColor(name, pattern, color, resources);
    }
}
