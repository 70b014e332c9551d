/*
 * Represents a clipping rectangle in inches and serializes it like the other rectangle items, with
 * one addition. When it was read from a file older than version 3, the raw twips integers are kept
 * next to the converted inch values. Write for older versions then emits those integers unchanged
 * instead of converting the inches back, so such a record is written back with the same integers
 * it was read with. Instances built through a constructor leave the raw fields at -1 and are
 * converted.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using GrapeCity.QuaveRen.Core.Document;

namespace GrapeCity.QuaveRen.Document.Section
{
    /// <summary>
    /// Clipping rectangle
    /// </summary>
    public class IntersectClip : CanvasItem, IBordered
    {
        /// <summary>
        /// Used only by CreateRead; the raw twips fields keep their -1 markers until Read sets
        /// them.
        /// </summary>
        private IntersectClip() : base(CanvasType.IntersectClip) { }

        /// <summary>
        /// Construct an IntersectClip instance
        /// </summary>
        /// <param name="rcClip">Clipping boundary</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public IntersectClip(RectangleF rcClip) : base(CanvasType.IntersectClip)
        {
            _left = rcClip.X;
            _top = rcClip.Y;
            _width = rcClip.Width;
            _height = rcClip.Height;
        }

        public override CanvasItem Clone()
        {
            // The copy is built from the inch values only, so its raw twips fields are -1 and an
            // older-version Write of the copy converts from inches.
            return new IntersectClip(_left, _top, _width, _height);
        }

        internal IntersectClip(float left, float top, float width, float height) : base(CanvasType.IntersectClip)
        {
            _left = left;
            _top = top;
            _width = width;
            _height = height;
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "IntersectClip Left: {0:0.0000} Top: {1:0.0000} Width: {2:0.0000} Height: {3:0.0000}", _left, _top, _width, _height);
        }

        /// <summary>
        /// Read a IntersectClip from a BinaryReader
        /// </summary>
        /// <param name="reader">BinaryReader for input</param>
        /// <param name="fileVersion">Version of file being read</param>
        /// <returns>A new IntersectClip</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static IntersectClip CreateRead(BinaryReader reader, short fileVersion)
        {
            IntersectClip ic = new IntersectClip();
            ic.Read(reader, fileVersion);
            return ic;
        }

        internal override void Read(BinaryReader reader, short fileVersion)
        {
            if (fileVersion < 3)
            {
                reader.ReadInt16();
                // The raw integers are kept before conversion so Write can reproduce them exactly
                // for older versions.
                m_nLeft = reader.ReadInt32();
                m_nTop = reader.ReadInt32();
                m_nWidth = reader.ReadInt32();
                m_nHeight = reader.ReadInt32();
                _left = (float)Globals.TwipsToInchesX(m_nLeft);
                _top = (float)Globals.TwipsToInchesY(m_nTop);
                _width = (float)Globals.TwipsToInchesX(m_nWidth);
                _height = (float)Globals.TwipsToInchesY(m_nHeight);
            }
            else
            {
                // Newer files leave the raw twips fields at -1, so a later older-version Write
                // falls back to converting the inch values.
                _left = reader.ReadSingle();
                _top = reader.ReadSingle();
                _width = reader.ReadSingle();
                _height = reader.ReadSingle();
            }
        }

        internal override void Write(BinaryWriter writer, short fileVersion)
        {
            base.Write(writer, fileVersion);
            // Before version 3 the payload is a zero 16-bit word followed by four 32-bit values,
            // matching the 18 bytes Read consumes.
            if (fileVersion < 3)
            {
                short Padding = 0;
                writer.Write(Padding);
                // -1 marks a field that was never read as raw twips; a value of -1 actually read
                // from a file is treated the same way and is rebuilt from the converted inches.
                if (-1 == m_nLeft)
                    writer.Write(Globals.InchesToTwipsX(_left));
                else
                    writer.Write(m_nLeft);
                if (-1 == m_nTop)
                    writer.Write(Globals.InchesToTwipsY(_top));
                else
                    writer.Write(m_nTop);
                if (-1 == m_nWidth)
                    writer.Write(Globals.InchesToTwipsX(_width));
                else
                    writer.Write(m_nWidth);
                // A height taken from the stored raw value is written unchanged.
                if (-1 == m_nHeight)
                    writer.Write(Globals.InchesToTwipsY(_height));
                else
                    writer.Write(m_nHeight);
            }
            else
            {
                writer.Write(_left);
                writer.Write(_top);
                writer.Write(_width);
                writer.Write(_height);
            }
        }

        /// <summary>
        /// Clipping boundary
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public RectangleF Rectangle
        {
            get
            {
                // Same value as Bounds, exposed under a second name.
                return Bounds;
            }
        }

        public float Left
        {
            get { return _left; }
        }

        public float Top
        {
            get { return _top; }
        }

        public float Width
        {
            get { return _width; }
        }

        public float Height
        {
            get { return _height; }
        }

        /// <summary>
        /// Get the bounds of the item.
        /// </summary>
        public RectangleF Bounds
        {
            get
            {
                return new RectangleF(_left, _top, _width, _height);
            }
        }

        private float _left = 0;
        private float _top = 0;
        private float _width = 0;
        private float _height = 0;
        /// <summary>
        /// Raw twips values from an older file, or -1 when the item was not read from one; only the
        /// pre-version-3 branches of Read and Write use them.
        /// </summary>
        private int m_nLeft = -1;
        private int m_nTop = -1;
        private int m_nWidth = -1;
        private int m_nHeight = -1;
    }
}
