/*
 * Stores an ellipse given by its bounding box in inches and converts it to and from the binary
 * record format. CreateRead builds an empty instance and fills it through Read. Write emits the
 * same fields in the same order. Both use integer twips for file versions below 3 and 32-bit
 * floats from version 3 on.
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
    /// Ellipse
    /// </summary>
    public class Ellipse : CanvasItem, IBordered
    {
        /// <summary>
        /// Parameterless so CreateRead can create an instance before Read fills in the coordinates.
        /// </summary>
        private Ellipse() : base(CanvasType.Ellipse) { }

        internal Ellipse(float left, float top, float width, float height) : base(CanvasType.Ellipse)
        {
            _left = left;
            _top = top;
            _width = width;
            _height = height;
        }

        public override CanvasItem Clone()
        {
            return new Ellipse(_left, _top, _width, _height);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "Ellipse Left: {0:0.0000} Top: {1:0.0000} Width: {2:0.0000} Height: {3:0.0000}", _left, _top, _width, _height);
        }

        /// <summary>
        /// Read an Ellipse from a BinaryReader
        /// </summary>
        /// <param name="reader">BinaryReader for input</param>
        /// <param name="fileVersion">Version of file being read</param>
        /// <returns>A new Ellipse</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static Ellipse CreateRead(BinaryReader reader, short fileVersion)
        {
            Ellipse ell = new Ellipse();
            ell.Read(reader, fileVersion);
            return ell;
        }

        /// <summary>
        /// Expects the stream positioned after the type header, which ReadCanvasItem consumes
        /// before dispatching here.
        /// </summary>
        internal override void Read(BinaryReader reader, short fileVersion)
        {
            // Before version 3 the payload is 18 bytes: a 16-bit padding word, then left, top,
            // width and height as 32-bit twips, each converted to inches with the X or Y helper by
            // axis.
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
                // From version 3 the payload is 16 bytes: four 4-byte floats already in inches, in
                // the same order.
                _left = reader.ReadSingle();
                _top = reader.ReadSingle();
                _width = reader.ReadSingle();
                _height = reader.ReadSingle();
            }
        }

        internal override void Write(BinaryWriter writer, short fileVersion)
        {
            // The base record is written first; the coordinate layout after it must match the
            // branch that Read takes for the same version, or the stream falls out of step.
            base.Write(writer, fileVersion);
            if (fileVersion < 3)
            {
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
                // Width and height are passed through as stored, so no normalisation takes place.
                return new RectangleF(_left, _top, _width, _height);
            }
        }

        private float _left = 0;
        private float _top = 0;
        private float _width = 0;
        private float _height = 0;
    }
}
