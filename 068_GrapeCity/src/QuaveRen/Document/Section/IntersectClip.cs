using System.Drawing;
using System.IO;
using System.ComponentModel;
using GrapeCity.QuaveRen.Core.Document;
using GrapeCity.QuaveRen.Core.Document.Support;

namespace GrapeCity.QuaveRen.Document.Section
{
    /// <summary>
    /// Represents an IntersectClip graphics object in the collection of graphics objects in the <see cref="Page"/> property of a section.
    /// </summary>
    public class IntersectClip : CanvasItem, IBordered
    {
        #region Fields (8) 

        private float               _left;
        private float               _top;
        private float               _width;
        private float               _height;

        /// <summary>
        /// Raw twip values kept from a file older than version 3, so that saving in the old format
        /// writes back exactly what was read. -1 means there is no stored value and the twips are
        /// computed from the inch fields.
        /// </summary>
        private int                 _legacyLeft = -1;
        private int                 _legacyTop = -1;
        private int                 _legacyWidth = -1;
        private int                 _legacyHeight = -1;

        #endregion Fields 

        #region Constructors (2) 

        private IntersectClip() : base(CanvasType.IntersectClip)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IntersectClip"/> class.
        /// </summary>
        /// <param name="rcClip">A <see cref="T:System.Drawing.RectangleF">RectangleF</see> object that represents the bounding rectangle.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public IntersectClip(RectangleF rcClip) : base(CanvasType.IntersectClip)
        {
            _left = rcClip.X;
            _top = rcClip.Y;
            _width = rcClip.Width;
            _height = rcClip.Height;
        }

        /// <summary>
        /// Creates a copy of the object.
        /// </summary>
        /// <returns>Copied <see cref="CanvasItem"></see>.</returns>
        public override CanvasItem Clone()
        {
            return new IntersectClip(_left, _top, _width, _height);
        }

        /// <summary>
        /// The legacy twip fields keep their -1 default, so items made here or by Clone always
        /// compute twips from inches when written.
        /// </summary>
        internal IntersectClip( float left, float top, float width, float height) : base(CanvasType.IntersectClip)
		{
			_left = left;
			_top = top;
			_width = width;
			_height = height;
		}

        #endregion Constructors 

        #region Methods (7) 

        // Public Methods (3) 

        /// <summary>
        /// Returns a string that describes the specified object.
        /// </summary>
        /// <returns>A string that describes the object.</returns>
        public override string ToString()
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture,
                ResourceStrings.GetString(40781),
                _left, _top, _width, _height);
        }

        /// <summary>
        /// This method reads a new copy of a <see cref="IntersectClip"/> object from the supplied
        /// BinaryReader. The FileVersion is passed and newly instantiated objects and returned are given the
        /// passed file version.
        /// </summary>
        /// <param name="reader">BinaryReader object that should be utilized for reading the object data.</param>
        /// <param name="fileVersion">The file version for the data being read.</param>
        /// <returns>An IntersectClip object upon success, otherwise an exception will be thrown.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static IntersectClip CreateRead(BinaryReader reader, short fileVersion)
        {
            IntersectClip result = new IntersectClip();
            result.Read(reader, fileVersion);
            return result;
        }

        /// <summary>
        /// Reads the item content from a BinaryReader in the supplied file version number.
        /// </summary>
        /// <param name="reader">BinaryReader to read the data from.</param>
        /// <param name="fileVersion">File version number that is to be used to read the data in.</param>
        internal override void Read(BinaryReader reader, short fileVersion)
        {
            if (fileVersion < 3)
            {
                short version = reader.ReadInt16();
                // The raw integers are kept as well as converted. Saving in the old format can
                // then skip a round trip through inches that might change them.
                _legacyLeft = reader.ReadInt32();
                _legacyTop = reader.ReadInt32();
                _legacyWidth = reader.ReadInt32();
                _legacyHeight = reader.ReadInt32();

				_left = Globals.TwipsToInches(_legacyLeft);
				_top = Globals.RoundedTwipsToInches(_legacyTop);
				_width = Globals.TwipsToInches(_legacyWidth);
				_height = Globals.RoundedTwipsToInches(_legacyHeight);
			}
			else
			{
				_left = reader.ReadSingle();
				_top = reader.ReadSingle();
				_width = reader.ReadSingle();
				_height = reader.ReadSingle();
			}
		}

        /// <summary>
        /// Writes the item content to a BinaryWriter in latest file version format.
        /// </summary>
        /// <param name="writer">BinaryWriter to write the data to.</param>
        /// <param name="fileVersion">File version number that is to be used to write the data in.</param>
        /// <remarks>
        /// This method writes a copy of this <see cref="IntersectClip"/> object to the supplied BinaryWriter. 
        /// The <see cref="short"/> passed in should be used as the file version for all object written.
        /// </remarks>
        internal override void Write(BinaryWriter writer, short fileVersion)
        {
            base.Write(writer, fileVersion);
            //file version for this structure.
            if (fileVersion < 3)
            {
                short version = 0;
                writer.Write(version);
                // A stored legacy value of exactly -1 cannot be told apart from "not set", so it
                // would be recomputed from the inch field.
                if (-1 == _legacyLeft)
                    writer.Write(Globals.InchesToTwips(_left));
                else
                    writer.Write(_legacyLeft);
                if (-1 == _legacyTop)
                    writer.Write(Globals.RoundedInchesToTwips(_top));
                else
                    writer.Write(_legacyTop);
                if (-1 == _legacyWidth)
                    writer.Write(Globals.InchesToTwips(_width));
                else
                    writer.Write(_legacyWidth);
                // When the height is computed rather than kept from the file, the converted value
                // is written as is. For example, 1 inch rounds to 1440 twips and is written as 1440.
                if (-1 == _legacyHeight)
                    writer.Write(Globals.RoundedInchesToTwips(_height));
                else
                    writer.Write(_legacyHeight);
            }
            else
            {
                writer.Write(_left);
                writer.Write(_top);
                writer.Write(_width);
                writer.Write(_height);
            }
        }

        #endregion Methods 

        #region Properties (6)

        ///<summary>
        ///Provides the rectangle bounds of the object.
        ///</summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public RectangleF Rectangle
        {
            // Same value as Bounds.
            get { return Bounds; }
        }

        /// <summary>
        /// Gets the x coordinate of left upper corner of the rectangle.
        /// </summary>
        public float Left
        {
            get{return _left;}
        }

		/// <summary>
		/// Gets the y coordinate of left upper corner of the rectangle.
		/// </summary>
        public float Top
        {
            get{return _top;}
        }

        /// <summary>
        /// Gets the width of the rectangle.
        /// </summary>
        public float Width
        {
            get{return _width;}
        }

        /// <summary>
        /// Gets the height of the rectangle.
        /// </summary>
        public float Height
        {
            get{return _height;}
        }

        /// <summary>
        /// Gets the bounding box of the graphics object.
        /// </summary>
        public RectangleF Bounds
        {
            get{return new RectangleF(_left, _top, _width, _height);}
        }
        #endregion Properties
    }
}
