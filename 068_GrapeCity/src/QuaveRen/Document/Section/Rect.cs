using System.Drawing;
using System.IO;
using System.ComponentModel;
using GrapeCity.QuaveRen.Core.Document;
using GrapeCity.QuaveRen.Core.Document.Support;

namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
    /// Represents a Rect graphics object in the collection of graphics objects in the <see cref="Page"/> property of a section.
	/// </summary>
	public class Rect : CanvasItem, IBordered
	{
		#region Fields (4) 

		private float		_left;
		private float		_top;
		private float		_width;
		private float		_height;		

		#endregion Fields 

		#region Constructors (2) 

		/// <summary>
		/// Used only by CreateRead, which fills the fields from the stream.
		/// </summary>
		private Rect() : base(CanvasType.Rect)
		{
		}
		
        /// <summary>
        /// Initializes a new instance of the <see cref="Rect"/> class that has the specified bounds.
        /// </summary>
        /// <param name="left">The x-coordinate of the upper-left corner of the rectangle.</param>
        /// <param name="top">The y-coordinate of the upper-left corner of the rectangle.</param>
        /// <param name="width">The width of the rectangle.</param>
        /// <param name="height">The height of the rectangle.</param>
        public Rect(float left, float top, float width, float height) : base(CanvasType.Rect)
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
        /// Creates a copy of the object.
        /// </summary>
        /// <returns>Copied <see cref="Rect"></see>.</returns>
        public override CanvasItem Clone()
        {
			return new Rect(_left, _top, _width, _height);
		}
		
        /// <summary>
        /// Returns a string that describes the specified object.
        /// </summary>
        /// <returns>A string that describes the object.</returns>
		public override string ToString()
		{
            return string.Format(System.Globalization.CultureInfo.InvariantCulture,
                ResourceStrings.GetString(40720),
                _left, _top, _width, _height);
		}

        /// <summary>
        /// This method reads a new copy of a <see cref="Rect"/> object from the supplied
        /// BinaryReader. The FileVersion is passed and newly instantiated objects and returned are given the
        /// passed file version.
        /// </summary>
        /// <param name="reader">BinaryReader object that should be utilized for reading the object data.</param>
        /// <param name="fileVersion">The file version for the data being read.</param>
        /// <returns>A Rect object upon success, otherwise an exception will be thrown.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static Rect CreateRead(BinaryReader reader, short fileVersion)
        {
			Rect result = new Rect();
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
			// Before version 3, the record is a 16-bit structure version followed by four twip
			// integers. From version 3 on, it is four floats in inches.
			if(fileVersion < 3)
			{
				short version = reader.ReadInt16();
                _left = Globals.TwipsToInches(reader.ReadInt32());
                // Only top and height use the rounded twip conversion. Write uses the same split,
                // so the two must change together.
                _top = Globals.RoundedTwipsToInches(reader.ReadInt32());
                _width = Globals.TwipsToInches(reader.ReadInt32());
                _height = Globals.RoundedTwipsToInches(reader.ReadInt32());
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
        internal override void Write(BinaryWriter writer, short fileVersion)
		{
			// The type goes first so that the base Read can restore it.
			base.Write(writer, fileVersion);
			//file version for this structure.
			if(fileVersion < 3)
			{
				// A structure version of 0 is always written for the old format.
				short version = 0;
				writer.Write(version);
                writer.Write(Globals.InchesToTwips(_left));
                writer.Write(Globals.RoundedInchesToTwips(_top));
                writer.Write(Globals.InchesToTwips(_width));
                writer.Write(Globals.RoundedInchesToTwips(_height));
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

		#region Properties (1) 

        /// <summary>
        /// Gets the bounding box of the graphics object.
        /// </summary>
        public RectangleF Bounds
        {
            // The stored width and height are used as they are, without being normalized.
            get{return new RectangleF(_left, _top, _width, _height);}
        }

		#endregion Properties
	}
}
