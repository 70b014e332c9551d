/*
 * Holds a position or extent in double precision, moves or negates it in place, and reads or
 * writes it as an XML element whose attributes hold whole EMU values, converting to and from
 * pixels through a UnitConverter. The same struct serves as an offset (x, y attributes) or as an
 * extent (cx, cy attributes), and the caller picks which when writing. PointXComparer orders
 * points by X alone, with a small tolerance so nearly equal X values sort as ties.
 */
using System;
using System.Diagnostics;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.IO.OpenXml;
using System.Xml;
using System.Collections.Generic;

namespace GrapeCity.Drawing
{
    [DebuggerDisplay("{X}, {Y}")]
    public struct Point : IEquatable<Point>
    {
        /// <summary>
        /// Both coordinates are NaN, and NaN never equals itself, so Equals returns false even when
        /// InvalidPoint is compared with itself; test it with IsFinite instead.
        /// </summary>
        internal static readonly Point InvalidPoint;
        internal double x;
        internal double y;

        static Point()
        {
            InvalidPoint = new Point(double.NaN, double.NaN);
        }

        public Point(double x, double y)
        {
            this.x = x;
            this.y = y;
        }

        /// <summary>
        /// True only when neither coordinate is infinite or NaN, as judged by
        /// CoreRT.IsInfinityOrNaN; InvalidPoint fails this test.
        /// </summary>
        internal bool IsFinite()
        {
            return !CoreRT.IsInfinityOrNaN(this.x) && !CoreRT.IsInfinityOrNaN(this.y);
        }

        public double X
        {
            get { return this.x; }
            set { this.x = value; }
        }

        public double Y
        {
            get { return this.y; }
            set { this.y = value; }
        }

        /// <summary>
        /// Reads x or cx into X and y or cy into Y, parsing each as a whole number of EMUs in the
        /// invariant culture and converting it to fractional pixels. Other attributes are passed
        /// over, and a coordinate whose attribute is absent keeps its current value. The
        /// empty-element flag is taken before moving onto the attributes, because IsEmptyElement
        /// describes the element only while the reader sits on it.
        /// </summary>
        internal void ReadXml(XmlReader reader, UnitConverter unitConverter)
        {
            bool isEmptyElement = reader.IsEmptyElement;
            reader.MoveToFirstAttribute();
            do
            {
                switch (reader.LocalName)
                {
                    case "x":
                    case "cx":
                        {
                            long emus = long.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo);
                            x = unitConverter.EmusToPixelsFP(emus);
                            break;
                        }
                    case "y":
                    case "cy":
                        {
                            long emus = long.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo);
                            y = unitConverter.EmusToPixelsFP(emus);
                            break;
                        }
                }
            }
            while (reader.MoveToNextAttribute());

            // Any children of a non-empty element are skipped, so the reader ends past this
            // element.
            if (!isEmptyElement)
            {
                OpenXmlHelper.IgnoreReadingElement(reader);
            }
        }

        /// <summary>
        /// Pixels are converted back to EMUs and written in the invariant culture. isExtent picks
        /// the cx/cy names over x/y, so one point can be written as either a size or a position.
        /// </summary>
        internal void WriteXml(XmlWriter writer, UnitConverter unitConverter, string prefix, string localName,
            bool isExtent)
        {
            writer.WriteStartElement(prefix, localName, null);
            var invariantCultureInfo = SpreadsheetHelper.InvariantCultureInfo;
            string xText = unitConverter.PixelsToEmus(this.x).ToString(invariantCultureInfo);
            string yText = unitConverter.PixelsToEmus(this.y).ToString(invariantCultureInfo);
            if (isExtent)
            {
                writer.WriteAttributeString("cx", xText);
                writer.WriteAttributeString("cy", yText);
            }
            else
            {
                writer.WriteAttributeString("x", xText);
                writer.WriteAttributeString("y", yText);
            }
            writer.WriteEndElement();
        }

        public void Offset(Point location)
        {
            this.x += location.x;
            this.y += location.y;
        }

        public void Offset(double x, double y)
        {
            this.x += x;
            this.y += y;
        }

        /// <summary>
        /// Flips both signs in place, turning an offset into its reverse.
        /// </summary>
        internal void Negate()
        {
            this.x = -this.x;
            this.y = -this.y;
        }

        /// <summary>
        /// Exact comparison with no tolerance, unlike PointXComparer.
        /// </summary>
        public bool Equals(Point other)
        {
            return this.x == other.x && this.y == other.y;
        }
    }
}

/// <summary>
/// Sorts by X alone and ignores Y, ascending by default and descending when the flag is true.
/// Differences of at most 1e-10 count as equal, so X values 1.0 and 1.0 + 1e-12 compare as 0.
/// </summary>
class PointXComparer : IComparer<GrapeCity.Drawing.Point>
{
    bool descending;
    public PointXComparer(bool descending)
    {
        this.descending = descending;
    }
    public int Compare(GrapeCity.Drawing.Point a, GrapeCity.Drawing.Point b)
    {
        // The descending branch mirrors the ascending one with the signs of its results swapped.
        if (descending)
        {
            if ((a.X - b.X) > 1e-10)
            {
                return -1;
            }
            if ((b.X - a.X) > 1e-10)
            {
                return 1;
            }
            return 0;
        }
        if ((a.X - b.X) > 1e-10)
        {
            return 1;
        }
        if ((b.X - a.X) > 1e-10)
        {
            return -1;
        }
        return 0;
    }
}
