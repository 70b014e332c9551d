using System;
using System.Drawing;
using System.IO;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Graphics;

namespace GrapeCity.Documents.OpenType
{
    /// <summary>What a hatch pattern of a document is cached by: style, colours and inversion.</summary>
    internal struct HatchKey : IEquatable<HatchKey>
    {
        public HatchStyle Style;
        public Color ForeColor;
        public Color BackColor;
        public bool Inverted;

        public bool Equals(HatchKey other) => Style == other.Style && ForeColor.ToArgb() == other.ForeColor.ToArgb()
            && BackColor.ToArgb() == other.BackColor.ToArgb() && Inverted == other.Inverted;

        public override bool Equals(object obj) => obj is HatchKey k && Equals(k);

        public override int GetHashCode() => ((int)Style * 397) ^ ForeColor.ToArgb() ^ (BackColor.ToArgb() * 31) ^ (Inverted ? 1 : 0);
    }

    /// <summary>
    /// The form of one hatch cell: the 8×8 one-bit stencil (a byte a row, high bit first) drawn as
    /// an image mask over the unit square, so set bits are painted in the current fill colour.
    /// </summary>
    internal class HatchPatternForm : FormXObject
    {
        public HatchPatternForm(EldeRaDocument doc, byte[] pattern)
            : base(doc, new RectangleF(0, 0, 1, 1))
        {
            var ms = new MemoryStream();
            var head = BitFlags.ToAsciiBytes("BI /W 8 /H 8 /BPC 1 /IM true /D [1 0] ID ");
            ms.Write(head, 0, head.Length);
            ms.Write(pattern, 0, Math.Min(8, pattern.Length));
            var tail = BitFlags.ToAsciiBytes("\nEI");
            ms.Write(tail, 0, tail.Length);
            ms.Position = 0;
            SetContent(ms, false);
        }
    }
}
