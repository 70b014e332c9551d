/*
 * Models an axis-aligned rectangle stored as four double edges rather than as an origin plus a
 * size, so the Width and Height getters compute right minus left and bottom minus top. Mutating
 * members such as Offset, Inflate, Scale and Round change the struct in place, so a caller must
 * hold it in a variable for the change to stick. Translate, Intersect, Extend and the
 * relative-conversion methods return new values instead. Containment comes in half-open, inclusive
 * and strict forms. The struct also reads and writes four-edge XML elements, converts between
 * absolute coordinates and container-relative fractions, and rounds to an integer Rect.
 */
using System;
using System.Xml;
using System.Diagnostics;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Drawing
{
    [DebuggerDisplay("{Left}, {Top}, {Right}, {Bottom} [{Width} - {Height}]")]
    public struct Rectangle
    {
        /// <summary>
        /// Never assigned, so all four edges are zero; Intersect returns it when the rectangles do
        /// not overlap, and IsEmpty recognises it.
        /// </summary>
        public static readonly Rectangle Empty;
        internal static Rectangle UnitSquare;
        /// <summary>
        /// NaN edges mark a missing rectangle; check it with IsInvalid, since NaN compares unequal
        /// to everything, itself included.
        /// </summary>
        public static readonly Rectangle Invalid;
        internal double left;
        internal double top;
        internal double right;
        internal double bottom;

        static Rectangle()
        {
            Invalid = new Rectangle(double.NaN, double.NaN, double.NaN, double.NaN);
            UnitSquare = new Rectangle(0, 0, 1d, 1d);
        }

        internal Rectangle(Rectangle r)
        {
            this.left = r.Left;
            this.top = r.Top;
            this.bottom = r.Bottom;
            this.right = r.Right;
        }

        public Rectangle(double left, double top, double right, double bottom)
        {
            this.left = left;
            this.top = top;
            this.bottom = bottom;
            this.right = right;
        }

        /// <summary>
        /// Swaps edges given in reverse order so the result has non-negative width and height; for
        /// example, left 10 and right 4 give a rectangle spanning 4 to 10.
        /// </summary>
        internal static Rectangle CreateNormalized(double left, double top, double right, double bottom)
        {
            if (left > right)
            {
                GrapeCity.CalcEngine.Utils.Swap(ref left, ref right);
            }
            if (top > bottom)
            {
                GrapeCity.CalcEngine.Utils.Swap(ref top, ref bottom);
            }
            return new Rectangle(left, top, right, bottom);
        }

        /// <summary>
        /// Both left and right start at location.x, and then right grows by the width; a negative
        /// size leaves right less than left, and nothing normalises it.
        /// </summary>
        public Rectangle(Point location, Size size)
        {
            right = left = location.x;
            right += size.Width;
            bottom = top = location.y;
            bottom += size.Height;
        }

        /// <summary>
        /// Setting Height moves only the bottom edge, and setting Width moves only the right edge;
        /// the top-left corner stays put.
        /// </summary>
        public double Height
        {
            get { return bottom - top; }
            set { bottom = top + value; }
        }

        public double Width
        {
            get { return right - left; }
            set { right = left + value; }
        }

        public double Left
        {
            get { return left; }
            set { left = value; }
        }

        public double Top
        {
            get { return top; }
            set { top = value; }
        }

        /// <summary>
        /// Unlike Left, setting X moves both horizontal edges by the same delta, so the width is
        /// kept; for example, left 2, right 7 and X = 10 give left 10, right 15.
        /// </summary>
        public double X
        {
            get { return left; }
            set
            {
                double delta = value - left; left += delta; right += delta;
            }
        }

        /// <summary>
        /// Works like X on the vertical edges, so the height is kept.
        /// </summary>
        public double Y
        {
            get { return top; }
            set
            {
                double delta = value - top; this.top += delta; this.bottom += delta;
            }
        }

        internal double CenterX
        {
            get { return this.left + (this.right - this.left) / 2d; }
        }

        internal double CenterY
        {
            get { return this.top + (this.bottom - this.top) / 2d; }
        }

        /// <summary>
        /// True only when all four edges are exactly zero, so a zero-size rectangle away from the
        /// origin is not empty.
        /// </summary>
        public bool IsEmpty
        {
            get { return top == 0d && bottom == 0d && left == 0d && right == 0d; }
        }

        public bool IsInvalid
        {
            get
            {
                return double.IsNaN(this.left) || double.IsNaN(this.top) ||
                       double.IsNaN(this.right) || double.IsNaN(this.bottom);
            }
        }

        public double Right
        {
            get { return right; }
            set { right = value; }
        }

        public double Bottom
        {
            get { return bottom; }
            set { bottom = value; }
        }

        /// <summary>
        /// The setter shifts the far edges first, using the old left and top, and only then
        /// overwrites left and top; reversing that order would lose the deltas.
        /// </summary>
        public Point Location
        {
            get { return new Point(left, top); }
            set
            {
                right += (value.x - left); bottom += (value.y - top);
                left = value.x; top = value.y;
            }
        }

        public Size Size
        {
            get { return new Size(Width, Height); }
        }

        /// <summary>
        /// Edges here are held scaled by 100000. The getter divides by that factor, and the setter
        /// multiplies by it and rounds away from zero to a whole number. Setting 0.123456 therefore
        /// stores 12346 and reads back 0.12346. The Top, Right and Bottom forms below follow the
        /// same rule.
        /// </summary>
        internal double LeftEmu
        {
            get { return this.left / 100000d; }
            set
            {
                this.left = (int)Math.Round(value * 100000d, MidpointRounding.AwayFromZero);
            }
        }

        internal double TopEmu
        {
            get { return this.top / 100000d; }
            set
            {
                this.top = (int)Math.Round(value * 100000d, MidpointRounding.AwayFromZero);
            }
        }

        internal double RightEmu
        {
            get { return this.right / 100000d; }
            set
            {
                this.right = (int)Math.Round(value * 100000d, MidpointRounding.AwayFromZero);
            }
        }

        internal double BottomEmu
        {
            get { return this.bottom / 100000d; }
            set
            {
                this.bottom = (int)Math.Round(value * 100000d, MidpointRounding.AwayFromZero);
            }
        }

        /// <summary>
        /// Takes left or top plus half the span, the same formula CenterX and CenterY use.
        /// </summary>
        internal Point Center
        {
            get
            {
                Point center = new Point();
                center.x = left + (right - left) / 2d;
                center.y = top + (bottom - top) / 2d;
                return center;
            }
        }

        #region Methods

        /// <summary>
        /// Half-open test: the left and top edges count as inside, while the right and bottom do
        /// not. For 0,0,10,10, the point (0,5) is inside and (10,5) is outside.
        /// </summary>
        public bool Contains(double x, double y) // Test that (x,y) is inside rectangle
        {
            return left <= x && x < right &&
                   top <= y && y < bottom;
        }

        internal bool ContainsPoint(Point point)
        {
            return this.Contains(point.X, point.Y);
        }

        /// <summary>
        /// Closed test that also accepts points on the right and bottom edges; (10,5) counts as
        /// inside 0,0,10,10 here.
        /// </summary>
        internal bool ContainsInclusive(double x, double y)
        {
            return this.left <= x && x <= this.right && this.top <= y && y <= this.bottom;
        }

        /// <summary>
        /// Open test that rejects points lying on any edge.
        /// </summary>
        internal bool ContainsStrictly(double x, double y)
        {
            return this.left < x && x < this.right && this.top < y && y < this.bottom;
        }

        internal bool ContainsInclusivePoint(Point point)
        {
            return this.ContainsInclusive(point.X, point.Y);
        }

        /// <summary>
        /// other is passed by ref only to avoid a copy and is not changed. The result is true when
        /// other lies within this rectangle or on its edges.
        /// </summary>
        internal bool ContainsRectangle(ref Rectangle other)
        {
            return left <= other.left && top <= other.top
                   && right >= other.right && bottom >= other.bottom;
        }

        public void Offset(double x, double y)
        {
            left += x; right += x;
            top += y; bottom += y;
        }

        /// <summary>
        /// Returns a shifted copy and leaves this rectangle unchanged, unlike Offset.
        /// </summary>
        public Rectangle Translate(double x, double y)
        {
            return new Rectangle(this.left + x, this.top + y, this.right + x, this.bottom + y);
        }

        public void Offset(Point location)
        {
            this.Offset(location.x, location.y);
        }

        // Returns the union of rectangles r1 and r2, i.e. the smallest rectangle containing both r1 and r2
        public static Rectangle Union(Rectangle r1, Rectangle r2)
        {
            double left = Math.Min(r1.left, r2.left);
            double top = Math.Min(r1.top, r2.top);
            double right = Math.Max(r1.right, r2.right);
            double bottom = Math.Max(r1.bottom, r2.bottom);
            return new Rectangle(left, top, right, bottom);
        }

        /// <summary>
        /// In-place form of Union: each edge moves outward only when r reaches further on that
        /// side.
        /// </summary>
        public void Union(Rectangle r)
        {
            if (this.left > r.left)
                this.left = r.left;

            if (this.top > r.top)
                this.top = r.top;

            if (this.right < r.right)
                this.right = r.right;

            if (this.bottom < r.bottom)
                this.bottom = r.bottom;
        }

        // Inflates the bounding rectangle by a given x, y vector
        public void Inflate(double width, double height)
        {
            // Negative amounts shrink the rectangle, but shrinking by more than half the size
            // collapses that axis to its centre instead of flipping it. For width 10, Inflate(-6,
            // 0) would need a width above 12, so left and right both become left + 5.
            var currentWidth = Right - Left;
            var currentHeight = Bottom - Top;

            if (width >= 0 || currentWidth > -width * 2)
            {
                Left -= width;
                Right += width;
            }
            else
            {
                Left = Right = Left + currentWidth / 2;
            }

            if (height >= 0 || currentHeight > -height * 2)
            {
                Top -= height;
                Bottom += height;
            }
            else
            {
                Top = Bottom = Top + currentHeight / 2;
            }
        }

        /// <summary>
        /// Moves each edge inward by its own inset; insets larger than the size leave right below
        /// left or bottom above top.
        /// </summary>
        internal void Shrink(double leftInset, double topInset, double rightInset, double bottomInset)
        {
            this.left += leftInset;
            this.right -= rightInset;
            this.top += topInset;
            this.bottom -= bottomInset;
        }

        /// <summary>
        /// Because the overlap test uses &gt;=, rectangles that only touch produce a zero-width or
        /// zero-height result. Disjoint rectangles return Empty, which cannot be told apart from a
        /// real zero rectangle at the origin.
        /// </summary>
        public static Rectangle Intersect(Rectangle a, Rectangle b)
        {
            double num = Math.Max(a.left, b.left);
            double num2 = Math.Min(a.right, b.right);
            double num3 = Math.Max(a.top, b.top);
            double num4 = Math.Min(a.bottom, b.bottom);
            if (num2 >= num && num4 >= num3)
            {
                return new Rectangle(num, num3, num2, num4);
            }
            return Rectangle.Empty;
        }

        /// <summary>
        /// Truncates each edge to an integer and writes only the non-zero edges as l, t, r and b
        /// attributes. ReadXml reads the same names back, and omitted edges keep whatever value the
        /// target already had.
        /// </summary>
        internal void WriteXml(XmlWriter xmlWriter, string prefix, string localName)
        {
            var invariantCultureInfo = SpreadsheetHelper.InvariantCultureInfo;
            xmlWriter.WriteStartElement(prefix, localName, null);
            if (this.left != 0d)
            {
                xmlWriter.WriteAttributeString("l", ((int)this.left).ToString("0", invariantCultureInfo));
            }
            if (this.top != 0d)
            {
                xmlWriter.WriteAttributeString("t", ((int)this.top).ToString("0", invariantCultureInfo));
            }
            if (this.right != 0d)
            {
                xmlWriter.WriteAttributeString("r", ((int)this.right).ToString("0", invariantCultureInfo));
            }
            if (this.bottom != 0d)
            {
                xmlWriter.WriteAttributeString("b", ((int)this.bottom).ToString("0", invariantCultureInfo));
            }
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Attributes are matched by their first letter only, and each is read as a percentage
        /// through OpenXmlHelper; other letters are ignored. MoveToFirstAttribute is checked, so an
        /// element with no attributes leaves all edges unchanged.
        /// </summary>
        internal void ReadXml(XmlReader xmlReader)
        {
            bool isEmptyElement = xmlReader.IsEmptyElement;
            if (xmlReader.MoveToFirstAttribute())
            {
                do
                {
                    switch (xmlReader.LocalName[0])
                    {
                        case 'r':
                            this.right = OpenXmlHelper.ReadAttributeAsST_Percentage(xmlReader);
                            break;
                        case 'b':
                            this.bottom = OpenXmlHelper.ReadAttributeAsST_Percentage(xmlReader);
                            break;
                        case 't':
                            this.top = OpenXmlHelper.ReadAttributeAsST_Percentage(xmlReader);
                            break;
                        case 'l':
                            this.left = OpenXmlHelper.ReadAttributeAsST_Percentage(xmlReader);
                            break;
                    }
                }
                while (xmlReader.MoveToNextAttribute());
            }
            if (!isEmptyElement)
            {
                OpenXmlHelper.IgnoreReadingElement(xmlReader);
            }
        }

        /// <summary>
        /// Writes all four edges under the a prefix in t, l, b, r order, at full double precision,
        /// zeros included.
        /// </summary>
        internal void WriteAnchorXml(XmlWriter writer, string localName)
        {
            var invariantCultureInfo = SpreadsheetHelper.InvariantCultureInfo;
            writer.WriteStartElement("a", localName, null);
            writer.WriteAttributeString("t", this.top.ToString(invariantCultureInfo));
            writer.WriteAttributeString("l", this.left.ToString(invariantCultureInfo));
            writer.WriteAttributeString("b", this.bottom.ToString(invariantCultureInfo));
            writer.WriteAttributeString("r", this.right.ToString(invariantCultureInfo));
            writer.WriteEndElement();
        }

        /// <summary>
        /// Strict overlap: rectangles that only share an edge do not intersect here, although
        /// Intersect returns a zero-size rectangle for them.
        /// </summary>
        public bool IntersectsWith(Rectangle rect)
        {
            return (((rect.X < this.Right) && (this.X < rect.Right)) && (rect.Y < this.Bottom)) &&
                   (this.Y < rect.Bottom);
        }

        /// <summary>
        /// Places a width-by-height box inside this rectangle by alignment, and a centred axis
        /// splits the leftover space in half. For 0,0,100,50 and a 20 by 10 box, Center gives left
        /// 40 and top 20. Any alignment value not listed falls to default and uses the top-left
        /// corner.
        /// </summary>
        public Rectangle GetAlignRectangle(double width, double height, RectAlignment alignment)
        {
            double left, top;
            switch (alignment)
            {
                case RectAlignment.Bottom:
                    left = X + ((this.Width - width) * 0.5);
                    top = Bottom - height;
                    break;

                case RectAlignment.BottomLeft:
                    left = X;
                    top = Bottom - height;
                    break;

                case RectAlignment.BottomRight:
                    left = Right - width;
                    top = Bottom - height;
                    break;

                case RectAlignment.Center:
                    left = X + ((Width - width) * 0.5);
                    top = Y + ((Height - height) * 0.5);
                    break;

                case RectAlignment.Left:
                    left = X;
                    top = Y + ((Height - height) * 0.5);
                    break;

                case RectAlignment.Right:
                    left = Right - width;
                    top = Y + ((Height - height) * 0.5);
                    break;

                case RectAlignment.Top:
                    left = X + ((Width - width) * 0.5);
                    top = Y;
                    break;

                case RectAlignment.TopRight:
                    left = Right - width;
                    top = Y;
                    break;

                default:
                    left = X;
                    top = Y;
                    break;
            }
            return new Rectangle(left, top, left + width, top + height);
        }

        /// <summary>
        /// Multiplies the edges, so scaling happens about the origin rather than the centre;
        /// 10,10,20,20 scaled by 2 becomes 20,20,40,40.
        /// </summary>
        public void Scale(double scaleX, double scaleY)
        {
            left *= scaleX;
            right *= scaleX;
            top *= scaleY;
            bottom *= scaleY;
        }

        /// <summary>
        /// Each edge is rounded on its own, away from zero at midpoints, so 2.5 becomes 3 and -2.5
        /// becomes -3; the Rect's size can therefore differ from the rounded Width.
        /// </summary>
        public Rect ToRect()
        {
            return new Rect(
                (int)Math.Round(left, MidpointRounding.AwayFromZero),
                (int)Math.Round(top, MidpointRounding.AwayFromZero),
                (int)Math.Round(right, MidpointRounding.AwayFromZero),
                (int)Math.Round(bottom, MidpointRounding.AwayFromZero));
        }

        public void Round() { Round(0); }
        /// <summary>
        /// Rounds the size first and then anchors it. If right is already whole, it stays and left
        /// is recomputed: left 0.3 and right 5 give width 4.7, rounded to 5, so left becomes 0.
        /// Otherwise left is rounded and right follows: left 0.3 and right 5.6 give width 5 and
        /// left 0, so right becomes 5.
        /// </summary>
        public void Round(int digits)
        {
            var newWidth = Math.Round(Width, digits, MidpointRounding.AwayFromZero);
            if (right == (int)right) // avoid distorting a thin line
            {
                left = right - newWidth;
            }
            else
            {
                left = Math.Round(left, digits, MidpointRounding.AwayFromZero);
                right = left + newWidth;
            }
            // The vertical axis follows the same rule, with bottom as the anchor.
            var newHeight = Math.Round(Height, digits, MidpointRounding.AwayFromZero);
            if (bottom == (int)bottom) // avoid distorting a thin line
            {
                top = bottom - newHeight;
            }
            else
            {
                top = Math.Round(top, digits, MidpointRounding.AwayFromZero);
                bottom = top + newHeight;
            }
        }

        /// <summary>
        /// Grows only the right and bottom edges, keeping the top-left corner.
        /// </summary>
        internal Rectangle Extend(double extraWidth, double extraHeight)
        {
            return new Rectangle(this.left, this.top, this.right + extraWidth, this.bottom + extraHeight);
        }

        /// <summary>
        /// Expresses this rectangle as fractions of a box of the given size placed at the origin.
        /// </summary>
        internal Rectangle RelativeToSize(Size size)
        {
            Rectangle bounds = new Rectangle(0L, 0L, size.Width, size.Height);
            return this.ComputeRelativeTo(ref bounds);
        }

        internal Rectangle RelativeTo(Rectangle container)
        {
            return ComputeRelativeTo(ref container);
        }

        /// <summary>
        /// Returns the edges as fractions of the container's size, measured from its top-left
        /// corner. For 10,20,30,60 inside 0,0,100,200, the result is 0.1, 0.1, 0.3, 0.3. A zero
        /// container width or height sets both edges on that axis to 0 rather than dividing by
        /// zero. The container is passed by ref without being changed.
        /// </summary>
        internal Rectangle ComputeRelativeTo(ref Rectangle container)
        {
            var width = container.Width;
            var height = container.Height;
            double x1, y1, x2, y2;

            if (width == 0)
            {
                x1 = x2 = 0;
            }
            else
            {
                x1 = (Left - container.Left) / width;
                x2 = x1 + Width / width;
            }

            if (height == 0)
            {
                y1 = y2 = 0;
            }
            else
            {
                y1 = (Top - container.Top) / height;
                y2 = y1 + Height / height;
            }

            return new Rectangle(x1, y1, x2, y2);
        }

        /// <summary>
        /// Inverse of ComputeRelativeTo: called on the container with fractional edges, it maps
        /// them back to absolute coordinates. With container 0,0,100,200 and relative
        /// 0.1,0.1,0.3,0.3, it returns 10,20,30,60.
        /// </summary>
        internal Rectangle ApplyRelative(Rectangle relative)
        {
            var currentWidth = Width;
            var currentHeight = Height;
            return new Rectangle(this.left + relative.left * currentWidth, this.top + relative.top * currentHeight,
                this.left + relative.right * currentWidth, this.top + relative.bottom * currentHeight);
        }

        /// <summary>
        /// Uses the width and height ratios to other both as the scale applied to other's position
        /// and as the result's size. With a width of 50 against other spanning X 10 to 210, num is
        /// 0.25, so the result spans 2.5 to 2.75.
        /// </summary>
        internal Rectangle ToFractionOf(Rectangle other)
        {
            var num = Width / other.Width;
            var num2 = Height / other.Height;
            var x = other.X * num;
            var y = other.Y * num2;
            return new Rectangle(x, y, x + num, y + num2);
        }

        /// <summary>
        /// rect is a copy, so the caller's value stays unchanged; Inflate supplies the collapse
        /// rule for large negative amounts.
        /// </summary>
        internal static Rectangle Inflated(Rectangle rect, double width, double height)
        {
            rect.Inflate(width, height);
            return rect;
        }

        /// <summary>
        /// Same test as ContainsRectangle, but it takes the other rectangle by value.
        /// </summary>
        public bool Contains(Rectangle otherRect)
        {
            return left <= otherRect.left && top <= otherRect.top && right >= otherRect.right && bottom >= otherRect.bottom;
        }

        #endregion
    }
}
