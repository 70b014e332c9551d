/*
 * Holds a filled rectangle, stored as left, top, width and height in inches. It reads and writes
 * the rectangle as a binary record whose layout depends on the file version: integer twips behind
 * a padding word below version 3, plain floats from version 3. Read and Write mirror each other
 * field by field, so the two must change together.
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
    /// Rectangle with no border
    /// </summary>
    public class FillRect : CanvasItem, IBordered
    {
        /// <summary>
        /// Only CreateRead uses this constructor; every field stays 0 until Read runs.
        /// </summary>
        private FillRect() : base(CanvasType.FillRect) { }

        internal FillRect(float left, float top, float width, float height) : base(CanvasType.FillRect)
        {
            _left = left;
            _top = top;
            _width = width;
            _height = height;
        }

        public override CanvasItem Clone()
        {
            return new FillRect(_left, _top, _width, _height);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "FillRect Left: {0:0.0000} Top: {1:0.0000} Width: {2:0.0000} Height: {3:0.0000}", _left, _top, _width, _height);
        }

        /// <summary>
        /// Read a FillRect from a BinaryReader
        /// </summary>
        /// <param name="reader">BinaryReader for input</param>
        /// <param name="fileVersion">Version of file being read</param>
        /// <returns>A new FillRect</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static FillRect CreateRead(BinaryReader reader, short fileVersion)
        {
            FillRect fr = new FillRect();
            fr.Read(reader, fileVersion);
            return fr;
        }

        internal override void Read(BinaryReader reader, short fileVersion)
        {
            // Older files store coordinates as 32-bit twips preceded by a 16-bit word that is read
            // and discarded, 18 bytes in all; each value is converted to inches by the
            // axis-specific helper.
            if (fileVersion < 3)
            {
                reader.ReadInt16();
                _left = (float)Globals.TwipsToInchesX(reader.ReadInt32());
                _top = (float)Globals.TwipsToInchesY(reader.ReadInt32());
                _width = (float)Globals.TwipsToInchesX(reader.ReadInt32());
                _height = (float)Globals.TwipsToInchesY(reader.ReadInt32());
            }
            else
            {
                // Version 3 and later store the four values as floats, 16 bytes, with no
                // conversion.
                _left = reader.ReadSingle();
                _top = reader.ReadSingle();
                _width = reader.ReadSingle();
                _height = reader.ReadSingle();
            }
        }

        internal override void Write(BinaryWriter writer, short fileVersion)
        {
            base.Write(writer, fileVersion);
            if (fileVersion < 3)
            {
                // A zero padding word keeps the older layout the size that Read expects, so the
                // skip in Read lines up.
                short Padding = 0;
                writer.Write(Padding);
                writer.Write(Globals.InchesToTwipsX(_left));
                writer.Write(Globals.InchesToTwipsY(_top));
                writer.Write(Globals.InchesToTwipsX(_width));
                writer.Write(Globals.InchesToTwipsY(_height));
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
        /// Get the bounds of the item.
        /// </summary>
        public RectangleF Bounds
        {
            get
            {
                // Built fresh on each get, so changing the returned rectangle does not alter the
                // item.
                return new RectangleF(_left, _top, _width, _height);
            }
        }

        private float _left = 0;
        private float _top = 0;
        private float _width = 0;
        private float _height = 0;
    }
}
