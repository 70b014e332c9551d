using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using GrapeCity.QuaveRen.Core.Document;

namespace GrapeCity.QuaveRen.Document.Section
{
    /// <summary>
    /// Line from one point to another point
    /// </summary>
    public class LineItem : CanvasItem
    {
        private LineItem() : base(CanvasType.LineItem) { }

        /// <summary>
        /// Construct a LineItem instance
        /// </summary>
        /// <param name="x1">X of the start point</param>
        /// <param name="y1">Y of the start point</param>
        /// <param name="x2">X of the end point</param>
        /// <param name="y2">Y of the end point</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public LineItem(float x1, float y1, float x2, float y2) : base(CanvasType.LineItem)
        {
            m_fX1 = x1;
            m_fY1 = y1;
            m_fX2 = x2;
            m_fY2 = y2;
        }

        public override CanvasItem Clone()
        {
            return new LineItem(m_fX1, m_fY1, m_fX2, m_fY2);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "LineItem X1: {0:0.0000} Y1: {1:0.0000} X2: {2:0.0000} Y2: {3:0.0000}", m_fX1, m_fY1, m_fX2, m_fY2);
        }

        /// <summary>
        /// Read a LineItem from a BinaryReader
        /// </summary>
        /// <param name="reader">BinaryReader for input</param>
        /// <param name="fileVersion">Version of file being read</param>
        /// <returns>A new LineItem</returns>
        public static LineItem CreateRead(BinaryReader reader, short fileVersion)
        {
            LineItem li = new LineItem();
            li.Read(reader, fileVersion);
            return li;
        }

        internal override void Read(BinaryReader reader, short fileVersion)
        {
            // Files before version 3 store coordinates as a 16-bit pad followed by four 32-bit
            // twip values. Version 3 and later store four floats in inches.
            if (fileVersion < 3)
            {
                // This reads and discards the leading 16-bit pad so the coordinates that follow
                // stay aligned.
                reader.ReadInt16();
                // These are converted to inches so the fields use one unit whatever the file
                // version.
                m_fX1 = (float)Globals.TwipsToInchesX(reader.ReadInt32());
                m_fY1 = (float)Globals.TwipsToInchesY(reader.ReadInt32());
                m_fX2 = (float)Globals.TwipsToInchesX(reader.ReadInt32());
                m_fY2 = (float)Globals.TwipsToInchesY(reader.ReadInt32());
            }
            else
            {
                m_fX1 = reader.ReadSingle();
                m_fY1 = reader.ReadSingle();
                m_fX2 = reader.ReadSingle();
                m_fY2 = reader.ReadSingle();
            }
        }


        internal override void Write(BinaryWriter writer, short fileVersion)
        {
            base.Write(writer, fileVersion);
            // This mirrors Read: the old layout writes a zero pad, then each coordinate converted
            // back to twips. Fractions of a twip can be lost when a float is written in this
            // layout.
            if (fileVersion < 3)
            {
                short Padding = 0;
                writer.Write(Padding);
                writer.Write(Globals.InchesToTwipsX(m_fX1));
                writer.Write(Globals.InchesToTwipsY(m_fY1));
                writer.Write(Globals.InchesToTwipsX(m_fX2));
                writer.Write(Globals.InchesToTwipsY(m_fY2));
            }
            else
            {
                writer.Write(m_fX1);
                writer.Write(m_fY1);
                writer.Write(m_fX2);
                writer.Write(m_fY2);
            }
        }

        /// <summary>
        /// Get or set the X of the start point of the line.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public float X1
        {
            get { return m_fX1; }
            set { m_fX1 = value; }
        }

        /// <summary>
        /// Get or set the Y of the start point of the line.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public float Y1
        {
            get { return m_fY1; }
            set { m_fY1 = value; }
        }
        /// <summary>
        /// Get or set the X of the end point of the line.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public float X2
        {
            get { return m_fX2; }
            set { m_fX2 = value; }
        }
        /// <summary>
        /// Get or set the Y of the end point of the line.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public float Y2
        {
            get { return m_fY2; }
            set { m_fY2 = value; }
        }

        /// <summary>
        /// Get the bounds of the line.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public RectangleF Bounds
        {
            get
            {
                // The result is normalized so the width and height are never negative, whichever
                // end of the line is which. For example, (3,1)-(1,2) gives left 1, top 1, width 2,
                // height 1.
                return RectangleF.FromLTRB(Math.Min(m_fX1, m_fX2), Math.Min(m_fY1, m_fY2), Math.Max(m_fX1, m_fX2), Math.Max(m_fY1, m_fY2));
            }
        }

        private float m_fX1;
        private float m_fY1;
        private float m_fX2;
        private float m_fY2;
    }
}
