using System;
using System.Drawing;
using System.IO;
using System.ComponentModel;
using GrapeCity.QuaveRen.Core.Document;
using GrapeCity.QuaveRen.Core.Document.Support;

namespace GrapeCity.QuaveRen.Document.Section
{
    /// <summary>
    /// Represents a Line graphics object in the collection of graphics objects in the <see cref="Page"/> property of a section.
    /// </summary>
    public class LineItem : CanvasItem
	{
		#region Fields (4) 

		private float		_x1;
		private float		_y1;
		private float		_x2;
		private float		_y2;

		#endregion Fields 

		#region Constructors (2)

		private LineItem() : base(CanvasType.LineItem)
		{
		}
		
        /// <summary>
        /// Initializes a new instance of the <see cref="LineItem"/> class that has the specified coordinates.
        /// </summary>
        /// <param name="x1">The x-coordinate of the start point.</param>
        /// <param name="y1">The y-coordinate of the start point.</param>
        /// <param name="x2">The x-coordinate of the end point.</param>
        /// <param name="y2">The y-coordinate of the end point.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
        public LineItem(float x1, float y1, float x2, float y2) : base(CanvasType.LineItem)
		{
			_x1 = x1;
			_y1 = y1;
			_x2 = x2;
			_y2 = y2;
		}
		
		#endregion Constructors 

		#region Methods (8) 

		// Public Methods (3) 

        /// <summary>
        /// Creates a copy of the object.
        /// </summary>
        /// <returns>Copied <see cref="LineItem"></see>.</returns>
        public override CanvasItem Clone()
        {
			return new LineItem(_x1, _y1, _x2, _y2);
		}
		
        /// <summary>
        /// Returns a string that describes the specified object.
        /// </summary>
        /// <returns>A string that describes the object.</returns>
        public override string ToString()
		{
            return string.Format(System.Globalization.CultureInfo.InvariantCulture,
                ResourceStrings.GetString(40620),
                _x1, _y1, _x2, _y2);
		}

        /// <summary>
        /// This method reads a new copy of a <see cref="LineItem"/> object from the supplied
        /// BinaryReader. The FileVersion is passed and newly instantiated objects and returned are given the
        /// passed file version.
        /// </summary>
        /// <param name="reader">BinaryReader object that should be utilized for reading the object data.</param>
        /// <param name="fileVersion">The file version for the data being read.</param>
        /// <returns>A LineItem object upon success, otherwise an exception will be thrown.</returns>
        public static LineItem CreateRead(BinaryReader reader, short fileVersion)
        {
			LineItem result = new LineItem();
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
			// Files before version 3 store a 16-bit structure version and four 32-bit twip values.
			// Version 3 and later store four floats in inches. The structure version is read only
			// to move past it.
			if(fileVersion < 3)
			{
				short version = reader.ReadInt16();
                _x1 = Globals.TwipsToInches(reader.ReadInt32());
                // The y values go through the rounded twip conversion while the x values use the
                // plain one. Write follows the same pattern, so both sides must change together.
                _y1 = Globals.RoundedTwipsToInches(reader.ReadInt32());
                _x2 = Globals.TwipsToInches(reader.ReadInt32());
                _y2 = Globals.RoundedTwipsToInches(reader.ReadInt32());
			}
			else
			{
				_x1 = reader.ReadSingle();
				_y1 = reader.ReadSingle();
				_x2 = reader.ReadSingle();
				_y2 = reader.ReadSingle();
			}
		}

		/// <summary>
		/// Writes the item content to a BinaryWriter in latest file version format.
		/// </summary>
		/// <param name="writer">BinaryWriter to write the data to.</param>
		/// <param name="fileVersion">File version number that is to be used to write the data in.</param>
        /// <remarks>
        /// This method writes a copy of this <see cref="LineItem"/> object to the supplied BinaryWriter. 
        /// The <see cref="short"/> passed in should be used as the file version for all object written.
        /// </remarks>
        internal override void Write(BinaryWriter writer, short fileVersion)
		{
			// The item type has to come before the coordinates, matching the order that the base
			// Read expects.
			base.Write(writer, fileVersion);
			//file version for this structure.
			if(fileVersion < 3)
			{
				// Old files always carry a structure version of 0 here.
				short version = 0;
				writer.Write(version);
                // Saving in the old format converts inches to twips, which can lose precision that
                // the float format keeps.
                writer.Write(Globals.InchesToTwips(_x1));
                writer.Write(Globals.RoundedInchesToTwips(_y1));
                writer.Write(Globals.InchesToTwips(_x2));
                writer.Write(Globals.RoundedInchesToTwips(_y2));
			}
			else
			{
                writer.Write(_x1);
                writer.Write(_y1);
                writer.Write(_x2);
                writer.Write(_y2);
            }
        }

		#endregion Methods 

		#region Properties (5) 

        /// <summary>
        /// Gets or sets the x-coordinate of the start point.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public float X1
        {
            get{return _x1;}
            set{_x1 = value;}
        }
		/// <summary>
		/// Gets or sets the y-coordinate of the start point.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
        public float Y1
        {
            get{return _y1;}
            set{_y1 = value;}
        }
        /// <summary>
        /// Gets or sets the x-coordinate of the end point.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public float X2
        {
            get{return _x2;}
            set{_x2 = value;}
        }

		/// <summary>
		/// Gets or sets the y-coordinate of the end point.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
        public float Y2
        {
            get{return _y2;}
            set{_y2 = value;}
        }

		/// <summary>
		/// Gets the bounding box of the graphics object.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
        public RectangleF Bounds
        {
            // Start and end points can come in any order. Taking the min and max of each axis
            // keeps the width and height from going negative.
            get{return RectangleF.FromLTRB(Math.Min(_x1, _x2), Math.Min(_y1, _y2), Math.Max(_x1, _x2), Math.Max(_y1, _y2));}
        }

		#endregion Properties 
    }
}
