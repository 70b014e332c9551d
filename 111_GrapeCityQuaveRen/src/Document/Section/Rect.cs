/*
 * Describes a hollow rectangle by its top-left corner and size in inches and converts it to and
 * from its binary record. CreateRead creates a blank instance and lets Read fill it. Write mirrors
 * Read, using padded 32-bit twips for file versions below 3 and 32-bit floats from version 3 on,
 * so both branches must stay in step for a file to read back.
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
    /// Hollow rectangle
    /// </summary>
    public class Rect : CanvasItem, IBordered
    {
        /// <summary>
        /// Reserved for CreateRead, which fills the fields through Read right after construction.
        /// </summary>
        private Rect() : base(CanvasType.Rect) { }

        /// <summary>
        /// Construct a Rect instance
        /// </summary>
        /// <param name="left">X of top-left corner</param>
        /// <param name="top">Y of top-left corner</param>
        /// <param name="width">Width of rectangle in inches</param>
        /// <param name="height">Height of rectangle in inches</param>
        public Rect(float left, float top, float width, float height) : base(CanvasType.Rect)
        {
            _left = left;
            _top = top;
            _width = width;
            _height = height;
        }

        public override CanvasItem Clone()
        {
            return new Rect(_left, _top, _width, _height);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "Rect Left: {0:0.0000} Top: {1:0.0000} Width: {2:0.0000} Height: {3:0.0000}", _left, _top, _width, _height);
        }

        /// <summary>
        /// Read a Rect from a BinaryReader
        /// </summary>
        /// <param name="reader">BinaryReader for input</param>
        /// <param name="fileVersion">Version of file being read</param>
        /// <returns>A new Rect</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static Rect CreateRead(BinaryReader reader, short fileVersion)
        {
            Rect rect = new Rect();
            rect.Read(reader, fileVersion);
            return rect;
        }

        /// <summary>
        /// The stream must already be past the type header, since this reads only the payload.
        /// </summary>
        internal override void Read(BinaryReader reader, short fileVersion)
        {
            if (fileVersion < 3)
            {
                // The leading 16-bit word is discarded; with the four 4-byte twips values that
                // follow, an older record takes 18 bytes.
                reader.ReadInt16();
                _left = (float)Globals.TwipsToInchesX(reader.ReadInt32());
                _top = (float)Globals.TwipsToInchesY(reader.ReadInt32());
                _width = (float)Globals.TwipsToInchesX(reader.ReadInt32());
                _height = (float)Globals.TwipsToInchesY(reader.ReadInt32());
            }
            else
            {
                // Version 3 and later store inches directly as four floats, 16 bytes, so no unit
                // conversion is done.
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
                // The zero word written here is the one Read skips, keeping older-version records
                // aligned.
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
                // Returns the stored values as they are; a negative width or height is not
                // normalised.
                return new RectangleF(_left, _top, _width, _height);
            }
        }

        /// <summary>
        /// Kept in inches whatever the file version; conversion to twips happens only inside Read
        /// and Write.
        /// </summary>
        private float _left = 0;
        private float _top = 0;
        private float _width = 0;
        private float _height = 0;
    }
}
