using System.Drawing;
using System.IO;
using System.ComponentModel;
using GrapeCity.QuaveRen.Core.Document;
using GrapeCity.QuaveRen.Core.Document.Support;

namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
    /// Represents a FillRect graphics object in the collection of graphics objects in the <see cref="Page"/> property of a section.
	/// </summary>
    public class FillRect : CanvasItem, IBordered
	{
		#region Fields (4) 

		private float		_left;
		private float		_top;
		private float		_width;
		private float		_height;

		#endregion Fields 

		#region Constructors (2) 

		private FillRect() : base(CanvasType.FillRect)
		{
		}
		
        /// <summary>
        /// Values are taken in inches and are not checked, so a negative width or height is stored
        /// as given.
        /// </summary>
        internal FillRect(float left, float top, float width, float height) : base(CanvasType.FillRect)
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
        /// <returns>Copied <see cref="FillRect"></see>.</returns>
        public override CanvasItem Clone()
        {
			return new FillRect(_left, _top, _width, _height);
		}
		
        /// <summary>
        /// Returns a string that describes the specified object.
        /// </summary>
        /// <returns>A string that describes the object.</returns>
		public override string ToString()
		{
            return string.Format(System.Globalization.CultureInfo.InvariantCulture,
                ResourceStrings.GetString(40675),
                _left, _top, _width, _height);
		}

        /// <summary>
        /// This method reads a new copy of a <see cref="FillRect"/> object from the supplied
        /// BinaryReader. The FileVersion is passed and newly instantiated objects and returned are given the
        /// passed file version.
        /// </summary>
        /// <param name="reader">BinaryReader object that should be utilized for reading the object data.</param>
        /// <param name="fileVersion">The file version for the data being read.</param>
        /// <returns>A FillRect object upon success, otherwise an exception will be thrown.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
        public static FillRect CreateRead(BinaryReader reader, short fileVersion)
        {
			FillRect item = new FillRect();
			item.Read(reader, fileVersion);
			return item;
		}
		
		/// <summary>
		/// Reads the item content from a BinaryReader in the supplied file version number.
		/// </summary>
		/// <param name="reader">BinaryReader to read the data from.</param>
		/// <param name="fileVersion">File version number that is to be used to read the data in.</param>
        internal override void Read(BinaryReader reader, short fileVersion)
		{
			// Files before version 3 use a 16-bit structure version plus four twip integers. Later
			// versions use four floats in inches.
			if(fileVersion < 3)
			{
				short version = reader.ReadInt16();
                _left = Globals.TwipsToInches(reader.ReadInt32());
                // top and height use the rounded twip conversion and left and width the plain one.
                // Write matches this, so keep the two in step.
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
			// The type must be written before the fields so that the record can be read back.
			base.Write(writer, fileVersion);
			//file version for this structure.
			if(fileVersion < 3)
			{
				// Old-format records always write a structure version of 0.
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
            // Built directly from the stored left, top, width and height, so a negative size from
            // the stream carries over unchanged.
            get{return new RectangleF(_left, _top, _width, _height);}
        }

		#endregion Properties 
    }
}
