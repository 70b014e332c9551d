/*
 * Static helpers shared by the PDF, imaging and font code, with no state except a counter that the
 * hash generator increments. They convert between top-down and bottom-up page coordinates, and map
 * blend modes and colors between drawing and PDF forms. They parse PDF date strings and percent
 * escapes, reduce XHTML/XFA rich text to plain text, and read and write big-endian integers. They
 * also search streams backwards and create licensed bitmap and SVG surfaces. Most methods are
 * independent; HtmlToText chains WrapInBodyElement, XML parsing and the recursive AppendText walk.
 */
using System;
using System.IO;
using System.Text;
using System.Reflection;
using System.Collections.Generic;
using System.Xml;
using System.Drawing;
using System.Numerics;
using System.Runtime.CompilerServices;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Text;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Pdf.Localization;
using GrapeCity.Documents.Svg;
namespace GrapeCity.Documents.OpenType
{
    /// <summary>
    /// Every member is static; the one piece of mutable shared state is g_RngCounter, used by
    /// CreateUniqueHash.
    /// </summary>
    internal static class DocumentUtilities
    {
        /// <summary>
        /// Depth-first walk that appends text node content to the builder in document order.
        /// Non-text, non-element nodes contribute nothing themselves, but their children are still
        /// visited.
        /// </summary>
        static private void AppendText(XmlNodeList nodes, StringBuilder text)
        {
            for (int i = 0; i < nodes.Count; ++i)
            {
                XmlNode xmlNode = nodes[i];
                if (xmlNode.NodeType == XmlNodeType.Element)
                {
                    // A style or script element is passed over by the continue, which also skips
                    // the recursion at the end of the loop, so none of its content reaches the
                    // output.
                    if (xmlNode.Name == "style" || xmlNode.Name == "script")
                    {
                        while (i < nodes.Count && nodes[i].NodeType != XmlNodeType.Element)
                            ++i;
                        continue;
                    }
                    else if (xmlNode.Name == "p" && text.Length > 0)
                    {
                        text.Append("\r\n");
                    }
                }
                else
                {
                    // Whitespace-only nodes kept by PreserveWhitespace have their own node types,
                    // not Text, so only real text nodes are appended here.
                    if (xmlNode.NodeType == XmlNodeType.Text)
                    {
                        text.Append(xmlNode.InnerText);
                        continue;
                    }
                }

                if (xmlNode.ChildNodes.Count > 0)
                {
                    AppendText(xmlNode.ChildNodes, text);
                }
            }
        }

        /// <summary>
        /// Throws when the stream reports that it can neither read nor seek. For a FileStream the
        /// message names its file; for any other stream it uses the stream's ToString.
        /// </summary>
        static public void ValidateStream(Stream stream)
        {
            if (!stream.CanRead && !stream.CanSeek)
            {
                FileStream fileStream = stream as FileStream;
                if (fileStream != null)
                    throw new Exception(string.Format(Strings.StreamDisposed, fileStream.Name));
                else
                    throw new Exception(string.Format(Strings.StreamDisposed, stream.ToString()));
            }
        }

        /// <summary>
        /// Two linear scales split at 1. For example, size 1 gives 9 * 1 / 1.25 = 7.2 and size 2
        /// gives 9 * 2 / 1.5 = 12.
        /// </summary>
        static public float ScaleSize(float size)
        {
            return size <= 1.0f
                ? 9.0f * size / 1.25f
                : 9.0f * size / 1.5f;
        }

        /// <summary>
        /// Mirrors a y value within the bounds. With bounds Y 0 and height 792 (Bottom 792), y 100
        /// becomes 692, and applying it twice restores the input.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        static public float FlipY(RectangleF bounds, float y) { return bounds.Bottom - y; }
        /// <summary>
        /// The ForPage variants flip against the page's MediaBox and return the input unchanged
        /// when page is null.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        static public float FlipYForPage(Page page, float y) { return page == null ? y : FlipY(page.MediaBox, y); }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        static public RectangleF FlipRectForPage(Page page, RectangleF rect) { return page == null ? rect : FlipRect(page.MediaBox, rect); }
        /// <summary>
        /// The rectangle's far edge (Y + Height) becomes its new Y so that the height stays
        /// positive. With Bottom 792, a rect at Y 100 with height 50 gets Y 792 - 100 - 50 = 642.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        static public RectangleF FlipRect(RectangleF bounds, RectangleF rect) { return new RectangleF(rect.X, bounds.Bottom - rect.Y - rect.Height, rect.Width, rect.Height); }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        static public PointF FlipPointForPage(Page page, PointF point) { return page == null ? point : FlipPoint(page.MediaBox, point); }
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        static public PointF FlipPoint(RectangleF bounds, PointF point) { return new PointF(point.X, bounds.Bottom - point.Y); }

        /// <summary>
        /// Unlike the value-returning variants, the array overloads overwrite the caller's array
        /// elements in place.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        static public void FlipPointsForPage(Page page, PointF[] points) { if (page != null) { FlipPoints(page.MediaBox, points); } }
        static public void FlipPoints(RectangleF bounds, PointF[] points)
        {
            for (int i = 0; i < points.Length; i++)
                points[i] = FlipPoint(bounds, points[i]);
        }
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        static public void FlipPointArraysForPage(Page page, PointF[][] pointArrays) { if (page != null) { FlipPointArrays(page.MediaBox, pointArrays); } }
        /// <summary>
        /// Flips every inner array in place; the outer array itself is not replaced.
        /// </summary>
        static public void FlipPointArrays(RectangleF bounds, PointF[][] pointArrays)
        {
            foreach (PointF[] buffer in pointArrays)
                FlipPoints(bounds, buffer);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        static public Quadrilateral FlipQuadForPage(Page page, Quadrilateral quad) { return page == null ? quad : FlipQuad(page.MediaBox, quad); }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        static public void FlipQuadsForPage(Page page, Quadrilateral[] quads) { if (page != null) { FlipQuads(page.MediaBox, quads); } }

        static public void FlipQuads(RectangleF bounds, Quadrilateral[] quads)
        {
            for (int i = 0; i < quads.Length; i++)
                quads[i] = FlipQuad(bounds, quads[i]);
        }

        /// <summary>
        /// Each corner is flipped on its own, and A, B, C, D keep their positions in the result.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        static public Quadrilateral FlipQuad(RectangleF bounds, Quadrilateral quad)
        {
            return new Quadrilateral(FlipPoint(bounds, quad.A), FlipPoint(bounds, quad.B), FlipPoint(bounds, quad.C), FlipPoint(bounds, quad.D));
        }

        /// <summary>
        /// Passes the source's Bottom in the second constructor slot and Top in the fourth,
        /// exchanging the two relative to the order in which they are read here.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        static public Offsets SwapOffsetTopBottom(Offsets offsets) { return new Offsets(offsets.Left, offsets.Bottom, offsets.Right, offsets.Top); }

        /// <summary>
        /// Returns -1 for any stream type not listed, so callers must treat -1 as an unknown
        /// length (the wrapped, byte-source and resizable stream kinds it also listed stand in
        /// no part, so their checks are gone). A StreamWrapper is unwrapped recursively to its inner stream.
        /// </summary>
        static public long GetStreamLength(Stream stream)
        {
            // Checked in this order; the wrapper case recurses, so nested wrappers resolve to the
            // innermost stream's length or to -1.
            if (stream is MemoryStream memStream)
            {
                return memStream.Length;
            }
            if (stream is FileStream fileStream)
            {
                return fileStream.Length;
            }
            if (stream is StreamWrapper streamWrapper)
            {
                return GetStreamLength(streamWrapper.InnerStream);
            }
            return -1;
        }

        /// <summary>
        /// Searches backwards for the last occurrence of value that ends at or before startFind. It
        /// returns the match's start position, or a negative number when none is found. The stream
        /// must support Seek and Length.
        /// </summary>
        static public long LastIndexOfBytes(Stream stream, byte[] value, long startFind)
        {
            int valLen = value.Length;
            byte[] buffer = new byte[valLen];

            long posSeek = startFind;
            // A negative startFind means "search from the end of the stream".
            if (posSeek < 0)
                posSeek = stream.Length;

            // The first candidate start leaves room for the whole pattern. With a stream of length
            // 10 and a 3-byte value, the first read is at 7, then 6, and so on down to 0.
            posSeek -= value.Length;

            while (posSeek >= 0)
            {
                stream.Seek(posSeek, SeekOrigin.Begin);
                stream.Read(buffer, 0, valLen);

                // On a match the loop exits with posSeek at the match start; otherwise it falls to
                // -1 after position 0 fails.
                if (ByteUtils.ArraysEqual(buffer, 0, value, 0, valLen)) break;
                posSeek--;
            }

            return posSeek;
        }

        /// <summary>
        /// Maps each drawing blend mode to the PDF mode of the same name and returns true. Any
        /// value not listed gives Normal with false, so callers can tell an unsupported mode apart
        /// from a real Normal.
        /// </summary>
        public static bool TryToPdfBlendMode(Drawing.BlendMode blendMode, out PdfBlendMode pdfBlendMode)
        {
            switch (blendMode)
            {
                case GrapeCity.Documents.Drawing.BlendMode.ColorBurn: pdfBlendMode = PdfBlendMode.ColorBurn; return true;
                case GrapeCity.Documents.Drawing.BlendMode.ColorDodge: pdfBlendMode = PdfBlendMode.ColorDodge; return true;
                case GrapeCity.Documents.Drawing.BlendMode.Normal: pdfBlendMode = PdfBlendMode.Normal; return true;
                case GrapeCity.Documents.Drawing.BlendMode.Darken: pdfBlendMode = PdfBlendMode.Darken; return true;
                case GrapeCity.Documents.Drawing.BlendMode.Difference: pdfBlendMode = PdfBlendMode.Difference; return true;
                case GrapeCity.Documents.Drawing.BlendMode.Exclusion: pdfBlendMode = PdfBlendMode.Exclusion; return true;
                case GrapeCity.Documents.Drawing.BlendMode.HardLight: pdfBlendMode = PdfBlendMode.HardLight; return true;
                case GrapeCity.Documents.Drawing.BlendMode.Lighten: pdfBlendMode = PdfBlendMode.Lighten; return true;
                case GrapeCity.Documents.Drawing.BlendMode.Multiply: pdfBlendMode = PdfBlendMode.Multiply; return true;
                case GrapeCity.Documents.Drawing.BlendMode.Overlay: pdfBlendMode = PdfBlendMode.Overlay; return true;
                case GrapeCity.Documents.Drawing.BlendMode.Screen: pdfBlendMode = PdfBlendMode.Screen; return true;
                case GrapeCity.Documents.Drawing.BlendMode.SoftLight: pdfBlendMode = PdfBlendMode.SoftLight; return true;
                case GrapeCity.Documents.Drawing.BlendMode.Hue: pdfBlendMode = PdfBlendMode.Hue; return true;
                case GrapeCity.Documents.Drawing.BlendMode.Saturation: pdfBlendMode = PdfBlendMode.Saturation; return true;
                case GrapeCity.Documents.Drawing.BlendMode.Color: pdfBlendMode = PdfBlendMode.Color; return true;
                case GrapeCity.Documents.Drawing.BlendMode.Luminosity: pdfBlendMode = PdfBlendMode.Luminosity; return true;

            }
            pdfBlendMode = PdfBlendMode.Normal;
            return false;
        }
        /// <summary>
        /// Inverse of TryToPdfBlendMode, but with no failure result. Compatible and any unlisted
        /// PDF mode both come back as Normal.
        /// </summary>
        public static Drawing.BlendMode ToDrawingBlendMode(PdfBlendMode pdfBlendMode)
        {
            switch (pdfBlendMode)
            {
                case PdfBlendMode.ColorBurn: return GrapeCity.Documents.Drawing.BlendMode.ColorBurn;
                case PdfBlendMode.ColorDodge: return GrapeCity.Documents.Drawing.BlendMode.ColorDodge;
                case PdfBlendMode.Compatible:
                case PdfBlendMode.Normal: return GrapeCity.Documents.Drawing.BlendMode.Normal;
                case PdfBlendMode.Darken: return GrapeCity.Documents.Drawing.BlendMode.Darken;
                case PdfBlendMode.Difference: return GrapeCity.Documents.Drawing.BlendMode.Difference;
                case PdfBlendMode.Exclusion: return GrapeCity.Documents.Drawing.BlendMode.Exclusion;
                case PdfBlendMode.HardLight: return GrapeCity.Documents.Drawing.BlendMode.HardLight;
                case PdfBlendMode.Lighten: return GrapeCity.Documents.Drawing.BlendMode.Lighten;
                case PdfBlendMode.Multiply: return GrapeCity.Documents.Drawing.BlendMode.Multiply;
                case PdfBlendMode.Overlay: return GrapeCity.Documents.Drawing.BlendMode.Overlay;
                case PdfBlendMode.Screen: return GrapeCity.Documents.Drawing.BlendMode.Screen;
                case PdfBlendMode.SoftLight: return GrapeCity.Documents.Drawing.BlendMode.SoftLight;
                case PdfBlendMode.Hue: return GrapeCity.Documents.Drawing.BlendMode.Hue;
                case PdfBlendMode.Saturation: return GrapeCity.Documents.Drawing.BlendMode.Saturation;
                case PdfBlendMode.Color: return GrapeCity.Documents.Drawing.BlendMode.Color;
                case PdfBlendMode.Luminosity: return GrapeCity.Documents.Drawing.BlendMode.Luminosity;
            }
            return GrapeCity.Documents.Drawing.BlendMode.Normal;
        }

        /// <summary>
        /// Replaces each "%" followed by two hex digits with the single char whose code is that
        /// byte value. A lone "%" or "%" with non-hex digits is copied as is. For example, "a%20b"
        /// gives "a b" and "%G1" stays "%G1".
        /// </summary>
        static public string UnescapePercentHex(string value)
        {
            if (string.IsNullOrEmpty(value))
                return string.Empty;
            StringBuilder result = new StringBuilder(value.Length);
            int i = 0;
            while (i < value.Length)
            {
                char chr = value[i];
                // The i + 2 test ensures both digit positions exist, so an escape that ends the
                // string, such as "x%41", still decodes to "xA".
                if (chr == '%' && i + 2 < value.Length)
                {
                    char next = value[i + 1];
                    if (ByteUtils.IsHexDigit(next))
                    {
                        char next2 = value[i + 2];
                        if (ByteUtils.IsHexDigit(next2))
                        {
                            byte b = ByteUtils.HexToByte(next, next2);
                            // Each byte becomes one char (0-255) on its own; multi-byte sequences
                            // are not combined into one character.
                            result.Append((char)b);
                            i += 3;
                            continue;
                        }
                    }
                }
                result.Append(chr);
                ++i;
            }
            return result.ToString();
        }

        /// <summary>
        /// Reverse cmap lookup: loads only the cmap table, then tries every Unicode char the font
        /// maps until one yields glyphIndex. The cost is linear in the font's character count. It
        /// returns false with charCode 0 when the font has no cmap or no char maps to the glyph.
        /// </summary>
        static public bool TryFindCharForGlyph(GrapeCity.Documents.Text.Font font, ushort glyphIndex, out int charCode)
        {
            FontTables tables = font.CreateFontTables(new TableTag[] { TableTag.cmap });
            if (tables.CmapData == null)
            {
                charCode = 0;
                return false;
            }
            HashSet<int> chars = tables.GetUnicodeChars();
            // HashSet enumeration order is unspecified, so if several characters share the glyph,
            // which one is returned is not defined.
            foreach (int ch in chars)
            {
                ushort glyph = tables.MapChar(ch);
                if (glyph == glyphIndex)
                {
                    charCode = ch;
                    return true;
                }
            }
            charCode = 0;
            return false;
        }

        /// <summary>
        /// Turns rich text into plain text by parsing it as XML, so input must be well-formed. Any
        /// parse exception, or input with no text content, yields null rather than an empty string.
        /// </summary>
        static public string HtmlToText(string html)
        {
            try
            {
                XmlDocument xmlDocument = new XmlDocument();
                // With no resolver, external entities and DTDs referenced by the input are not
                // fetched.
                xmlDocument.XmlResolver = null;
                xmlDocument.PreserveWhitespace = true;
                // Wrapping supplies a single root and the XHTML and XFA namespace declarations
                // needed for fragments such as "<p>a</p>" or xfa-prefixed elements to parse.
                xmlDocument.LoadXml(WrapInBodyElement(html));
                StringBuilder text = new StringBuilder();
                AppendText(xmlDocument.ChildNodes, text);
                if (text.Length <= 0)
                    return null;
                return text.ToString();
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Combines the clock ticks, truncated to 32 bits, with the millisecond tick count; both
        /// parts change between calls, but results can repeat.
        /// </summary>
        static public int GetUniqueSeed() { return (int)DateTime.Now.Ticks + Environment.TickCount; }
        /// <summary>
        /// Produces a 16-byte MD5 digest of a string built from the seed, the current GC heap size
        /// and an incrementing counter. The counter makes two calls in the same tick with the same
        /// heap size still hash different text.
        /// </summary>
        static public byte[] CreateUniqueHash()
        {
            using (System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create())
            {
                long val1 = GetUniqueSeed();
                long val2 = GC.GetTotalMemory(false);
                string str = val1.ToString() + "+" + val2.ToString() + "+" + (g_RngCounter++).ToString();
                return md5.ComputeHash(Encoding.ASCII.GetBytes(str));
            }
        }

        /// <summary>
        /// Starts from a time-based seed instead of 0, so counters in separate runs do not begin at
        /// the same value.
        /// </summary>
        static long g_RngCounter = GetUniqueSeed();

        /// <summary>
        /// Compares all six elements through FloatMath.AreEqual rather than ==, and returns false
        /// at the first element that differs.
        /// </summary>
        static public bool AreMatricesEqual(Matrix3x2 first, Matrix3x2 second)
        {
            return
                FloatMath.AreEqual(first.M11, second.M11) &&
                FloatMath.AreEqual(first.M12, second.M12) &&
                FloatMath.AreEqual(first.M21, second.M21) &&
                FloatMath.AreEqual(first.M22, second.M22) &&
                FloatMath.AreEqual(first.M31, second.M31) &&
                FloatMath.AreEqual(first.M32, second.M32);
        }

        /// <summary>
        /// Each factory below creates the object, applies a license key to it and returns it ready
        /// to use; the sized and data-backed bitmaps are created at 96 by 96 DPI.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static public GcBitmap CreateGcBitmap()
        {
            GcBitmap bitmap = new GcBitmap();
            bitmap.ApplyLicenseKey("LICENSE_KEY_PLACEHOLDER");
            return bitmap;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        static public GcBitmap CreateSizedGcBitmap(int w, int h, bool c)
        {
            // w, h and c are passed straight to the constructor; the trailing false is a further
            // constructor option.
            GcBitmap bitmap = new GcBitmap(w, h, c, 96, 96, false);
            bitmap.ApplyLicenseKey("LICENSE_KEY_PLACEHOLDER");
            return bitmap;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        static public GrayscaleBitmap CreateGrayscaleBitmap(byte[] data, int w, int h)
        {
            // Wraps the caller's data buffer with dimensions w by h; the two false flags are
            // constructor options passed as fixed values.
            GrayscaleBitmap bitmap = new GrayscaleBitmap(data, w, h, false, false, 96, 96);
            bitmap.ApplyLicenseKey("LICENSE_KEY_PLACEHOLDER");
            return bitmap;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        static public BilevelBitmap CreateBilevelBitmap(byte[] data, int w, int h)
        {
            BilevelBitmap bitmap = new BilevelBitmap(data, w, h, false, false, false, 96, 96);
            bitmap.ApplyLicenseKey("LICENSE_KEY_PLACEHOLDER");
            return bitmap;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static public GcSvgGraphics CreateSvgGraphics(float w, float h)
        {
            GcSvgGraphics svgGraphics = new GcSvgGraphics(w, h);
            svgGraphics.ApplyLicenseKey("LICENSE_KEY_PLACEHOLDER");
            return svgGraphics;
        }

        /// <summary>
        /// Input that already contains "&lt;body" is returned untouched. That check is
        /// case-sensitive, so "&lt;BODY" is still wrapped. Null content produces an empty body
        /// element, because concatenating null adds nothing.
        /// </summary>
        static public string WrapInBodyElement(string content)
        {
            // accommodate both xfa and html and xhtml
            if (content != null && content.Contains(@"<body"))
                return content;
            else
                return @"<?xml version=""1.0""?><body xmlns=""http://www.w3.org/1999/xhtml"" xmlns:xfa=""http://www.xfa.org/schema/xfa-data/1.0/"">"
+ content
  + "</body>";
        }

        /// <summary>
        /// Builds a PDF DeviceRGB color operator with each channel scaled to 0..1, using "RG" for
        /// stroking and "rg" for filling. For example, pure red as a stroke gives "1 0 0 RG". Alpha
        /// is ignored.
        /// </summary>
        public static string ColorToOperator(Color colour, bool isStroke)
        {
            StringBuilder SB = new StringBuilder();
            SB.Append(PdfNumber.ToString(colour.R / 255f, -1));
            SB.Append(' ');
            SB.Append(PdfNumber.ToString(colour.G / 255f, -1));
            SB.Append(' ');
            SB.Append(PdfNumber.ToString(colour.B / 255f, -1));
            SB.Append(' ');
            if (isStroke)
            {
                SB.Append("RG");
            }
            else
            {
                SB.Append("rg");
            }
            return SB.ToString();
        }

        /// <summary>
        /// Given a quadrilateral, this method returns the center of the enclosing rectangle, the size of the rectangle,
        /// the rotation angle and the matrix rotating the rectangle around its center.
        /// </summary>
        /// <param name="quad">A <see cref="Quadrilateral"/></param>
        /// <param name="center">The center of the quadrilateral.</param>
        /// <param name="size">The size of enclosing rectangle.</param>
        /// <param name="angle">The rotation angle.</param>
        /// <param name="matrix">The matrix rotating the rectangle around its new center.</param>
        public static void DecomposeQuad(Quadrilateral quad, out PointF center, out SizeF size, out float angle, out Matrix3x2 matrix)
        {
            // The center comes from the axis-aligned bounds of all four corners. The angle, width
            // and height come from the A-to-D and A-to-B edges.
            RectangleF rect = quad.ToRect();
            center = new PointF(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);
            // Angle in radians of the A-to-D edge. For A(0,0), D(10,0), B(0,5) it is 0, and size
            // becomes 10 by 5.
            angle = (float)Math.Atan2(quad.D.Y - quad.A.Y, quad.D.X - quad.A.X);

            float _width = quad.D.X - quad.A.X;
            float _height = quad.D.Y - quad.A.Y;

            float dX = quad.B.X - quad.A.X;
            float dY = quad.B.Y - quad.A.Y;

            size = new SizeF((float)Math.Sqrt(_width * _width + _height * _height), (float)Math.Sqrt(dX * dX + dY * dY));

            // With System.Numerics row-vector order, Multiply(R, T) rotates first and then
            // translates. A point given relative to the rectangle's own center is therefore turned
            // by angle and moved to center.
            matrix = System.Numerics.Matrix3x2.Multiply(Matrix3x2.CreateRotation(angle), Matrix3x2.CreateTranslation(center.X, center.Y));
        }

        /// <summary>
        /// Returns the same array reference for null or empty input, and a new array otherwise, so
        /// callers must not rely on getting a copy. A zero divisor follows float rules and gives
        /// infinities or NaN.
        /// </summary>
        public static float[] DivideValues(float[] values, float divisor)
        {
            if (values == null || values.Length == 0)
                return values;

            float[] result = new float[values.Length];
            for (int i = 0; i < result.Length; i++)
                result[i] = values[i] / divisor;
            return result;
        }

        /// <summary>
        /// Converts a polyline into cubic Bezier points for a smooth curve through every input
        /// point. The output is the first point followed by control1, control2 and end for each
        /// segment, so n points give 1 + 3(n - 1) entries. Fewer than 2 points returns null.
        /// </summary>
        public static IList<PointF> CreateBezierPoints(IReadOnlyList<PointF> points, float tensionFactor)
        {
            if (points.Count < 2)
                return null;

            // A tensionFactor of 0.5 gives a tension of 0.175, and the tension scales linearly
            // with the factor.
            float tension = tensionFactor / 0.5f * 0.175f;
            List<PointF> result = new List<PointF>();
            result.Add(points[0]);
            for (int i = 0; i < points.Count - 1; i++)
            {
                // At the ends, the missing neighbor is clamped to the segment's own point, so the
                // first and last tangents use only one real neighbor.
                PointF p0 = points[Math.Max(i - 1, 0)];
                PointF p1 = points[i];
                //this point is always in path
                PointF p2 = points[i + 1];
                PointF p3 = points[Math.Min(i + 2, points.Count - 1)];

                PointF target = p2;

                float dX = p2.X - p0.X;
                float dY = p2.Y - p0.Y;

                // The first control point leaves p1 along the chord from p0 to p2. For (0,0) to
                // (10,0) with factor 0.5, control1 is (1.75, 0) and control2 is (8.25, 0).
                PointF control1 = new PointF(p1.X + tension * dX, p1.Y + tension * dY);

                dX = p3.X - p1.X;
                dY = p3.Y - p1.Y;

                PointF control2 = new PointF(p2.X - tension * dX, p2.Y - tension * dY);

                result.Add(control1);
                result.Add(control2);
                result.Add(target);
            }

            return result.ToArray();
        }

        /// <summary>
        /// Rotates the offset (dx, dy) by angle in radians about the coordinate origin, then shifts
        /// it so that it is relative to origin.
        /// </summary>
        public static PointF RotateOffsetPoint(PointF origin, float angle, float dx, float dy)
        {
            Matrix3x2 matrix3x2 = System.Numerics.Matrix3x2.CreateRotation(angle);
            PointF point = GrapeCity.Documents.Drawing.Extensions.Transform(matrix3x2, dx, dy);
            point.X += origin.X;
            point.Y += origin.Y;
            return point;
        }

        /// <summary>
        /// Starts from a zero-size rectangle at the first point and grows it point by point, so the
        /// list must hold at least one point.
        /// </summary>
        public static RectangleF GetBoundingRect(IReadOnlyList<PointF> points)
        {
            RectangleF result = new RectangleF(points[0].X, points[0].Y, 0, 0);
            for (int i = 1; i < points.Count; i++)
            {
                PointF point = points[i];
                ExpandRect(ref result, point.X, point.Y);
            }
            return result;
        }

        /// <summary>
        /// Grows rect just enough to contain (x, y), assuming a non-negative width and height. From
        /// (0,0,0,0), the point (-2,5) first moves X to -2 and sets Width to 2, then sets Height to
        /// 5, giving (-2,0,2,5).
        /// </summary>
        public static void ExpandRect(ref RectangleF rect, float x, float y)
        {
            if (x < rect.Left)
            {
                rect.Width += rect.Left - x;
                rect.X = x;
            }
            // Right is read after any left adjustment, so the new width is measured from the
            // updated Left.
            if (x > rect.Right)
            {
                rect.Width = x - rect.Left;
            }

            if (y < rect.Top)
            {
                rect.Height += rect.Top - y;
                rect.Y = y;
            }
            if (y > rect.Bottom)
            {
                rect.Height = y - rect.Top;
            }
        }

        public static void ExpandRectToPoint(ref RectangleF rect, PointF point)
        {
            ExpandRect(ref rect, point.X, point.Y);
        }

        /// <summary>
        /// alpha is expected in 0..1 and is truncated, not rounded, so 0.5 gives 127. Values
        /// outside 0..1 give an alpha outside 0..255, which Color.FromArgb rejects with an
        /// exception.
        /// </summary>
        public static Color WithAlpha(float alpha, Color color)
        {
            return Color.FromArgb((int)(alpha * 255), color);
        }

        /// <summary>
        /// Index is 1-based. Letters cycle A to Z and repeat once more for each full cycle: 1 gives
        /// "A", 26 gives "Z", 27 gives "AA", 28 gives "BB" and 53 gives "AAA". Zero or negative
        /// gives an empty string.
        /// </summary>
        public static string ToColumnName(int index)
        {
            if (index <= 0)
                return string.Empty;

            index--;

            return new string((char)(index % 26 + 'A'), index / 26 + 1);
        }

        /// <summary>
        /// Any char above 126 counts, including 127; control chars below 32 do not.
        /// </summary>
        public static bool ContainsNonAscii(string value)
        {
            if (value == null)
                return false;

            for (int i = 0; i < value.Length; i++)
                if (value[i] > 126)
                    return true;

            return false;
        }

        /// <summary>
        /// Formats as "Name-Version" of the assembly containing Pdf.Metadata, using the invariant
        /// culture so that the version text does not vary with locale.
        /// </summary>
        public static string GetProductVersionString()
        {
            var assembly = typeof(Pdf.Metadata).GetTypeInfo().Assembly;

            var assemblyName = assembly.GetName();
            return FormattableString.Invariant($"{assemblyName.Name}-{assemblyName.Version}");
        }

        /// <summary>
        /// NaN fails both comparisons and is returned unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        static private float Clamp01(float value)
        {
            if (value < 0)
                return 0;
            if (value > 1)
                return 1;
            return value;
        }
        /// <summary>
        /// Inputs are clamped to 0..1 and rounded with Math.Round's default to-even rule, so 0.5
        /// gives 127.5, which rounds to 128. The result is fully opaque.
        /// </summary>
        public static Color ToGrayColor(float gray)
        {
            gray = Clamp01(gray);
            int i = (int)Math.Round(gray * 255);
            return Color.FromArgb(i, i, i);
        }
        /// <summary>
        /// Naive CMYK to RGB conversion with no color profile: each channel is 255 * (1 - ink) * (1
        /// - black). Cyan 1 with black 0 gives red 0, and black 0.5 alone gives 127.5, which rounds
        /// to 128 in every channel.
        /// </summary>
        public static Color CmykToColor(float cyan, float magenta, float yellow, float black)
        {
            cyan = Clamp01(cyan);
            magenta = Clamp01(magenta);
            yellow = Clamp01(yellow);
            black = Clamp01(black);

            return Color.FromArgb
            (
                (int)Math.Round(255 * (1 - cyan) * (1 - black)),
                (int)Math.Round(255 * (1 - magenta) * (1 - black)),
                (int)Math.Round(255 * (1 - yellow) * (1 - black))
            );
        }
        public static Color RgbToColor(float red, float green, float blue)
        {
            red = Clamp01(red);
            green = Clamp01(green);
            blue = Clamp01(blue);

            return Color.FromArgb
            (
                (int)Math.Round(255 * red),
                (int)Math.Round(255 * green),
                (int)Math.Round(255 * blue)
            );
        }
        /// <summary>
        /// Each channel is divided as a float before widening to double, so the values carry float
        /// precision. Alpha is not included.
        /// </summary>
        public static PdfArray ToPdfRgbArray(Color color)
        {
            PdfArray result = new PdfArray(3);

            result.Add(new PdfNumber((double)(color.R / 255f)));
            result.Add(new PdfNumber((double)(color.G / 255f)));
            result.Add(new PdfNumber((double)(color.B / 255f)));

            return result;
        }

        /// <summary>
        /// Writes two chars per byte, high nibble first, from the ByteUtils digit table; 0x1F gives
        /// the digit for 1 followed by the digit for 15.
        /// </summary>
        public static string BytesToHex(IList<byte> bytes)
        {
            StringBuilder result = new StringBuilder(bytes.Count * 2);
            for (int i = 0; i < bytes.Count; i++)
            {
                result.Append((char)ByteUtils.HexDigits[bytes[i] >> 4]);
                result.Append((char)ByteUtils.HexDigits[bytes[i] & 0xf]);
            }
            return result.ToString();
        }

        /// <summary>
        /// Accepts PDF date text with an optional "D:" prefix in four fixed lengths. Length 8 is
        /// YYYYMMDD and 14 adds HHmmSS, both with an unspecified kind. Length 15 adds a trailing Z.
        /// Length 21 adds a sign at 14, offset hours at 15-16 and minutes at 18-19. Lengths 15 and
        /// 21 produce UTC. Any other length or an invalid field returns false.
        /// </summary>
        public static bool TryParsePdfDate(PdfString pdfDate, out DateTime result)
        {
            result = new DateTime();

            string ds = pdfDate.AsString();
            if (ds.StartsWith("D:"))
                ds = ds.Substring(2);

            if (ds.Length != 8 && ds.Length != 14 && ds.Length != 15 && ds.Length != 21)
                return false;

            int year, month, day;
            // year
            if (!int.TryParse(ds.Substring(0, 4), out year))
                return false;
            // month
            if (!int.TryParse(ds.Substring(4, 2), out month))
                return false;
            // day
            if (!int.TryParse(ds.Substring(6, 2), out day))
                return false;

            // The range checks run before any DateTime constructor, so an impossible day such as
            // 31 in a 30-day month returns false instead of throwing.
            if (year < 1 || month < 1 || day < 1 || month > 12 || day > DateTime.DaysInMonth(year, month))
                return false;

            if (ds.Length == 8)
            {
                result = new DateTime(year, month, day);
                return true;
            }

            int hour, minute, second;
            // hour
            if (!int.TryParse(ds.Substring(8, 2), out hour))
                return false;
            // minute
            if (!int.TryParse(ds.Substring(10, 2), out minute))
                return false;
            // second
            if (!int.TryParse(ds.Substring(12, 2), out second))
                return false;
            if (hour < 0 || hour > 23 || minute < 0 || minute > 59 || second < 0 || second > 59)
                return false;

            // Only the fixed lengths reach here; partial forms such as a date with only hours are
            // rejected by the length check above.
            if (ds.Length == 14)
            {
                result = new DateTime(year, month, day, hour, minute, second);
            }
            else if (ds.Length == 15)
            {
                if (ds[14] == 'z' || ds[14] == 'Z')
                {
                    result = new DateTime(year, month, day, hour, minute, second, DateTimeKind.Utc);
                }
                else
                    return false;
            }
            else
            {
                int oHour, oMinute;
                //zone offset, hours
                if (!int.TryParse(ds.Substring(15, 2), out oHour))
                    return false;
                // zone offset, minutes
                if (!int.TryParse(ds.Substring(18, 2), out oMinute))
                    return false;

                // The offset converts local time to UTC: "+02" subtracts two hours (10:00 becomes
                // 08:00) and "-05" adds five. With Z at position 14, the parsed offset is ignored.
                result = new DateTime(year, month, day, hour, minute, second, DateTimeKind.Utc);
                if (ds[14] == '+')
                {
                    result = result.Subtract(new TimeSpan(oHour, oMinute, 0));
                }
                else if (ds[14] == '-')
                {
                    result = result.Add(new TimeSpan(oHour, oMinute, 0));
                }
                else if (ds[14] != 'Z' && ds[14] != 'z')
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Treats both a C# null and the shared PdfNull.Instance, compared by reference, as null.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        static public bool IsNullOrPdfNull(object value) { return value == null || value == PdfNull.Instance; }
        /// <summary>
        /// Builds diagnostic text. PDF objects show their text and short type name; arrays show
        /// element type and length, such as "Int32[3] (array)"; other values show text and full
        /// type name, such as "5 (System.Int32)".
        /// </summary>
        static public string DescribeObject(object value)
        {
            if (value == null)
                return PdfNull.Instance.ToString();

            IPdfObject pdfObject = value as IPdfObject;
            if (pdfObject != null)
                return pdfObject.ToString() + " (" + pdfObject.GetType().Name + ")";

            Array array = value as Array;
            if (array != null)
            {
                Type elemType = array.GetType().GetElementType();
                return elemType.Name + "[" + array.Length.ToString() + "] (array)";
            }

            return value.ToString() + " (" + value.GetType().FullName + ")";
        }
        /// <summary>
        /// Reads count bytes, most significant first; bytes 01 02 give 258. With more than 8 bytes,
        /// the earliest ones are shifted out of the long.
        /// </summary>
        static public long ReadBigEndianStream(Stream stream, int count)
        {
            long result = 0;
            for (int i = 0; i < count; i++)
            {
                result <<= 8;
                result |= (byte)stream.ReadByte();
            }
            return result;
        }
        /// <summary>
        /// Same big-endian combination as ReadBigEndianStream but over an array, starting at pos;
        /// the caller must keep pos + count within the array.
        /// </summary>
        static public long ReadBigEndianBytes(byte[] stream, int pos, int count)
        {
            long result = 0;
            for (int last = pos + count; pos < last; pos++)
            {
                result <<= 8;
                result |= stream[pos];
            }
            return result;
        }
        /// <summary>
        /// Writes the low count bytes of value, most significant first; 258 with count 3 writes 00
        /// 01 02, and count 0 writes nothing.
        /// </summary>
        static public void WriteBigEndian(Stream stream, long value, int count)
        {
            --count;
            for (; count >= 0; count--)
            {
                byte b = (byte)((value >> (8 * count)) & 0xFF);
                stream.WriteByte(b);
            }
        }

        /// <summary>
        /// Big-endian over the whole array; with more than 4 bytes only the last four survive the
        /// shifts.
        /// </summary>
        static public uint ToUInt32BigEndian(byte[] bytes)
        {
            uint value = 0;
            for (int i = 0; i < bytes.Length; ++i)
            {
                value <<= 8;
                value |= bytes[i];
            }
            return value;
        }
        static public uint ToUInt32BigEndianList(List<byte> bytes)
        {
            uint value = 0;
            for (int i = 0; i < bytes.Count; ++i)
            {
                value <<= 8;
                value |= bytes[i];
            }
            return value;
        }
        static public ushort ReadUInt16BigEndian(IList<byte> bytes, int index)
        {
            return (ushort)((bytes[index] << 8) | bytes[index + 1]);
        }
        /// <summary>
        /// Reads consecutive byte pairs as big-endian UTF-16 code units. An odd trailing byte
        /// becomes one char holding that byte's value, so 00 41 42 gives "AB".
        /// </summary>
        static public char[] BytesToChars(IList<byte> bytes)
        {
            char[] result;
            if (bytes.Count % 2 == 0)
            {
                result = new char[bytes.Count / 2];
            }
            else
            {
                result = new char[bytes.Count / 2 + 1];
                result[result.Length - 1] = (char)bytes[bytes.Count - 1];
            }

            int count2 = bytes.Count >> 1;
            for (int i = 0; i < count2; i++)
            {
                result[i] = (char)ReadUInt16BigEndian(bytes, i << 1);
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        static public string BytesToString(IList<byte> bytes)
        {
            return new string(BytesToChars(bytes));
        }
        /// <summary>
        /// Reverses byte order inside each whole block of blockSize bytes in bytes[offset .. offset
        /// + length]; a trailing partial block is left as is. With block size 2, 01 02 03 04 05
        /// becomes 02 01 04 03 05. The pointers are not bounds-checked, so the caller must keep the
        /// range inside the array.
        /// </summary>
        unsafe static public void ReverseByteBlocks(byte[] bytes, int offset, int length, int blockSize)
        {

            fixed (byte* fixedBytes = bytes)
            {
                int d1 = blockSize - 1;

                int lIndex = length - blockSize;

                byte* pStart = fixedBytes + offset;
                // lIndex is the last start that still fits a full block, so with length 5 and
                // block size 2 the blocks at 0 and 2 are reversed and 4 is not.
                for (int i = 0; i <= lIndex;)
                {
                    byte* p1 = pStart;
                    byte* p2 = pStart + d1;

                    // Swaps from both ends toward the middle; with a block size of 1 the pointers
                    // start equal and nothing changes.
                    while (p1 < p2)
                    {
                        byte t = *p1;
                        *p1 = *p2;
                        *p2 = t;

                        p1++;
                        p2--;
                    }

                    i += blockSize;
                    pStart += blockSize;
                }
            }

        }
    }
}
