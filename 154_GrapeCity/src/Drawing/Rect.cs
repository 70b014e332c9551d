/*
 * Value-type integer rectangle stored as four edges: left, top, right and bottom. Width and Height
 * are derived from the edges, while X, Y, Offset and Inflate move or grow the edges. The Scaled
 * properties turn an edge into a fraction and back at a factor of 100000; ReadXml uses them to
 * load percentage attributes. WriteXml and WriteAnchorXml write the raw integers. Contains and
 * IntersectsWith treat the right and bottom edges as outside the rectangle.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Xml;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Drawing
{
    /// <summary>
    /// Each edge is pinned to its own 4-byte offset, giving a 16-byte layout ordered left, top,
    /// right, bottom.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    [DebuggerDisplay("{Left}, {Top}, {Right}, {Bottom} [{Width} - {Height}]")]
    public struct Rect
    {
        /// <summary>
        /// Represents an empty rectangle.
        /// </summary>
        public static readonly Rect Empty;

        [FieldOffset(0)] internal int LeftEdge;

        [FieldOffset(4)] internal int TopEdge;

        [FieldOffset(8)] internal int RightEdge;

        [FieldOffset(12)] internal int BottomEdge;

        internal Rect(Rect rectangle)
        {
            LeftEdge = rectangle.Left;
            TopEdge = rectangle.Top;
            BottomEdge = rectangle.Bottom;
            RightEdge = rectangle.Right;
        }

        public Rect(int left, int top, int right, int bottom)
        {
            LeftEdge = left;
            TopEdge = top;
            BottomEdge = bottom;
            RightEdge = right;
        }

        /// <summary>
        /// Setting Height or Width moves only the bottom or right edge. For example, Top 10 with
        /// Height = 5 gives Bottom 15.
        /// </summary>
        public int Height
        {
            get => BottomEdge - TopEdge;
            set => BottomEdge = TopEdge + value;
        }

        public int Width
        {
            get => RightEdge - LeftEdge;
            set => RightEdge = LeftEdge + value;
        }

        public int Left => LeftEdge;
        public int Top => TopEdge;

        /// <summary>
        /// Setting X shifts both horizontal edges by the same offset, so the width is kept. With
        /// Left 10 and Right 30, X = 15 gives an offset of 5, so Left becomes 15 and Right 35. Y
        /// does the same for top and bottom.
        /// </summary>
        public int X
        {
            get => LeftEdge;
            set
            {
                var offset = value - LeftEdge;
                LeftEdge += offset;
                RightEdge += offset;
            }
        }

        public int Y
        {
            get => TopEdge;
            set
            {
                var offset = value - TopEdge;
                TopEdge += offset;
                BottomEdge += offset;
            }
        }

        /// <summary>
        /// True only when all four edges are zero, as in Empty. A zero-size rectangle away from the
        /// origin does not count as empty here.
        /// </summary>
        internal bool IsEmpty()
        {
            return TopEdge == 0 && BottomEdge == 0 && LeftEdge == 0 && RightEdge == 0;
        }

        public int Right
        {
            get => RightEdge;
            set => RightEdge = value;
        }

        public int Bottom
        {
            get => BottomEdge;
            set => BottomEdge = value;
        }

        /// <summary>
        /// Gets or sets the left edge of this rectangle, scaled by 1/100000.
        /// </summary>
        internal double ScaledLeft
        {
            // The getter multiplies by 1e-05. The setter rounds value * 100000 half away from
            // zero, so setting 0.25 stores 25000.
            get => LeftEdge * 1e-05;
            set => LeftEdge = (int)Math.Round(value * 100000.0, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Gets or sets the top edge of this rectangle, scaled by 1/100000.
        /// </summary>
        internal double ScaledTop
        {
            get => TopEdge * 1e-05;
            set => TopEdge = (int)Math.Round(value * 100000.0, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Gets or sets the right edge of this rectangle, scaled by 1/100000.
        /// </summary>
        internal double ScaledRight
        {
            get => RightEdge * 1e-05;
            set => RightEdge = (int)Math.Round(value * 100000.0, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Gets or sets the bottom edge of this rectangle, scaled by 1/100000.
        /// </summary>
        internal double ScaledBottom
        {
            get => BottomEdge * 1e-05;
            set => BottomEdge = (int)Math.Round(value * 100000.0, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Half-open test: points on the left or top edge are inside, points on the right or bottom
        /// edge are not. Rect(0, 0, 10, 10) contains (0, 0) but not (10, 5).
        /// </summary>
        public bool Contains(int x, int y)
        {
            return LeftEdge <= x && x < RightEdge && TopEdge <= y && y < BottomEdge;
        }

        public void Offset(int x, int y)
        {
            LeftEdge += x;
            RightEdge += x;
            TopEdge += y;
            BottomEdge += y;
        }

        internal void ShiftVertically(int y)
        {
            TopEdge += y;
            BottomEdge += y;
        }

        /// <summary>
        /// Returns the bounding box: the smaller left and top with the larger right and bottom. An
        /// Empty argument still counts as the point (0, 0) and stretches the result to the origin.
        /// </summary>
        public static Rect Union(Rect r1, Rect r2)
        {
            var x1 = Math.Min(r1.LeftEdge, r2.LeftEdge);
            var x2 = Math.Min(r1.TopEdge, r2.TopEdge);
            var x3 = Math.Max(r1.RightEdge, r2.RightEdge);
            var x4 = Math.Max(r1.BottomEdge, r2.BottomEdge);

            return new Rect(x1, x2, x3, x4);
        }

        public void Inflate(int width, int height)
        {
            LeftEdge -= width;
            RightEdge += width;
            TopEdge -= height;
            BottomEdge += height;
        }

        /// <summary>
        /// Strict comparisons mean that rectangles sharing only an edge do not intersect.
        /// </summary>
        public bool IntersectsWith(Rect rect)
        {
            return rect.LeftEdge < RightEdge && LeftEdge < rect.RightEdge && rect.TopEdge < BottomEdge && TopEdge < rect.BottomEdge;
        }

        /// <summary>
        /// Unlike IntersectsWith, edges that only touch give a zero-width or zero-height rectangle
        /// here rather than Empty. Empty comes back only when right &lt; left or bottom &lt; top.
        /// </summary>
        public static Rect Intersect(Rect a, Rect b)
        {
            var left = Math.Max(a.LeftEdge, b.LeftEdge);
            var right = Math.Min(a.RightEdge, b.RightEdge);
            var top = Math.Max(a.TopEdge, b.TopEdge);
            var bottom = Math.Min(a.BottomEdge, b.BottomEdge);
            if (right >= left && bottom >= top)
                return new Rect(left, top, right, bottom);

            return Empty;
        }

        /// <summary>
        /// Edges equal to zero are left out. The others are written as raw integers in the
        /// invariant culture.
        /// </summary>
        internal void WriteXml(XmlWriter writer, string prefix, string localName)
        {
            CultureInfo invariantCulture = SpreadsheetHelper.InvariantCultureInfo;
            writer.WriteStartElement(prefix, localName, null);

            if (LeftEdge != 0)
                writer.WriteAttributeString("l", LeftEdge.ToString(invariantCulture));
            if (TopEdge != 0)
                writer.WriteAttributeString("t", TopEdge.ToString(invariantCulture));
            if (RightEdge != 0)
                writer.WriteAttributeString("r", RightEdge.ToString(invariantCulture));
            if (BottomEdge != 0)
                writer.WriteAttributeString("b", BottomEdge.ToString(invariantCulture));

            writer.WriteEndElement();
        }

        internal void ReadXml(XmlReader reader)
        {
            // Resets all edges to zero first, so an edge with no attribute reads back as 0.
            this = new Rect();
            bool isEmptyElement = reader.IsEmptyElement;

            if (reader.MoveToFirstAttribute())
            {
                do
                {
                    // Only the first character of the attribute name is checked, so any name
                    // starting with r, b, t or l sets that edge. Values go through the Scaled
                    // setters, which store the percentage times 100000.
                    switch (reader.LocalName[0])
                    {
                        case 'r':
                            ScaledRight = OpenXmlHelper.ReadAttributeAsST_Percentage(reader);
                            continue;
                        case 'b':
                            ScaledBottom = OpenXmlHelper.ReadAttributeAsST_Percentage(reader);
                            continue;
                        case 't':
                            ScaledTop = OpenXmlHelper.ReadAttributeAsST_Percentage(reader);
                            continue;
                        case 'l':
                            ScaledLeft = OpenXmlHelper.ReadAttributeAsST_Percentage(reader);
                            continue;
                    }
                } while (reader.MoveToNextAttribute());
            }

            if (!isEmptyElement)
            {
                OpenXmlHelper.IgnoreReadingElement(reader);
            }
        }

        /// <summary>
        /// Writes the rectangle as an element with the "a" prefix that always
        /// carries all four edges as attributes.
        /// </summary>
        internal void WriteAnchorXml(XmlWriter writer, string localName)
        {
            CultureInfo invariantCulture = SpreadsheetHelper.InvariantCultureInfo;

            // Unlike WriteXml, zero edges are written too, in the order t, l, b, r.
            writer.WriteStartElement("a", localName, null);
            writer.WriteAttributeString("t", TopEdge.ToString(invariantCulture));
            writer.WriteAttributeString("l", LeftEdge.ToString(invariantCulture));
            writer.WriteAttributeString("b", BottomEdge.ToString(invariantCulture));
            writer.WriteAttributeString("r", RightEdge.ToString(invariantCulture));
            writer.WriteEndElement();
        }
    }
}
