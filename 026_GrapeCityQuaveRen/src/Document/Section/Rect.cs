using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;

namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	///		Class for rectangle objects on the Canvas
	/// </summary>
	public class Rect : CanvasItem, IBordered
	{
		#region Fields
		private float _left;
		private float _top;
		private float _width;
		private float _height;
		#endregion

		#region Constructors
		/// <summary>
		/// Used only by CreateRead, which fills the fields from the stream.
		/// </summary>
		private Rect() : base(CanvasType.Rect)
		{
		}

		/// <summary>
		///		Creates a rectangle with the specified top left corner coordinates and width and height.
		/// </summary>
		/// <param name="left">X-coordinate of the left top corner of the rectangle.</param>
		/// <param name="top">Y-coordinate of the left top corner of the rectangle.</param>
		/// <param name="width">Width of the rectangle.</param>
		/// <param name="height">Height of the rectangle.</param>
		public Rect(float left, float top, float width, float height) : base(CanvasType.Rect)
		{
			_left = left;
			_top = top;
			_width = width;
			_height = height;
		}
		#endregion

		#region CanvasItem derived methods
		/// <summary>
		///	Implementing cloneable interface
		/// </summary>
		public override CanvasItem Clone()
		{
			return new Rect(_left, _top, _width, _height);
		}

		/// <summary>
		///	Override for diagnostic printouts
		/// </summary>
		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "Rect Left: {0:0.0000} Top: {1:0.0000} Width: {2:0.0000} Height: {3:0.0000}", _left, _top, _width, _height);
		}
		#endregion

		#region Reading and Writing

		/// <summary>
		///		Read object from the binary reader
		///		(static constructor)
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static Rect CreateRead(BinaryReader reader, short fileVersion)
		{
			var r = new Rect();
			r.Read(reader, fileVersion);
			return r;
		}

		/// <summary>
		///		Read a Rect from a file
		///		This constructor should correspond
		///		exactly to the Write method
		///		for Rect.
		/// </summary>
		internal override void Read(BinaryReader reader, short fileVersion)
		{
			// Versions before 3 hold the box as 32-bit twips after a 16-bit length; version 3 and
			// later hold inch floats.
			if (fileVersion < 3) // fileVersion == 2)
			{
				// version 2 - and 1 - used non-packed structures

				// read variable length structure
				reader.ReadInt16(); // ignore length

				_left = Globals.TwipsToInchesX(reader.ReadInt32());
				_top = Globals.TwipsToInchesY(reader.ReadInt32());
				// Width and height use the X and Y twip scales matching their axes.
				_width = Globals.TwipsToInchesX(reader.ReadInt32());
				_height = Globals.TwipsToInchesY(reader.ReadInt32());
				return;
			}
			// fileVersion == 3
			_left = reader.ReadSingle();
			_top = reader.ReadSingle();
			_width = reader.ReadSingle();
			_height = reader.ReadSingle();
		}

		/// <summary>
		///		Write a Rect to a file
		/// </summary>
		internal override void Write(BinaryWriter writer, short fileVersion)
		{
			// The type code goes first so the reader can pick the item before reading its fields.
			base.Write(writer, fileVersion);
			if (fileVersion < 3) // fileVersion == 2)
			{
				// version 2 - and 1 - used non-packed structures

				// write as variable length structure
				var len = (short) 0;
				writer.Write(len);
				writer.Write(Globals.InchesToTwipsX(_left));
				writer.Write(Globals.InchesToTwipsY(_top));
				writer.Write(Globals.InchesToTwipsX(_width));
				writer.Write(Globals.InchesToTwipsY(_height));
				return;
			}
			// fileVersion == 3
			writer.Write(_left);
			writer.Write(_top);
			writer.Write(_width);
			writer.Write(_height);
		}

		#endregion

		#region public properties

		/// <summary>
		///		Returns the rectangle with specified left, top, width and height
		/// </summary>
		/// <value>Object of <see cref="System.Drawing.RectangleF"/> class with specified left, top, width and height.</value>
		public System.Drawing.RectangleF Bounds
		{
			// Width and height are used as stored; negative values are not normalized.
			get { return new RectangleF(_left, _top, _width, _height); }
		}
		#endregion

	}

}
