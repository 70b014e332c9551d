using System;
using System.Drawing;
using System.ComponentModel;
using System.IO;
using System.Drawing.Imaging;
using GrapeCity.QuaveRen.SectionReportModel;
using GrapeCity.QuaveRen.Document.Internal;
using GrapeCity.QuaveRen.Drawing.Internal;
using GrapeCity.QuaveRen.Diagnostics;


namespace GrapeCity.QuaveRen.Document.Section
{
	#region IntersectClip

	/// <summary>
	/// Clips all created drawing on the section canvas to the rectangle specified by Left, Top, Width, and Height
	/// </summary>
	public class IntersectClip : CanvasItem, IBordered
	{
		float _left;
		float _top;
		float _width;
		float _height;

		/// <summary>
		/// Twip values exactly as read from a pre-3 file, so writing an old version again
		/// reproduces them without an inch-to-twip round trip. -1 means none was read. A stored
		/// value of -1 is therefore also treated as unset and converted from inches again.
		/// </summary>
		int m_nLeft = -1;
		int m_nTop = -1;
		int m_nWidth = -1;
		int m_nHeight = -1;

		private IntersectClip ()
			: base (CanvasType.IntersectClip)
		{
		}

		/// <summary>
		/// Creates an IntersectClip rectangle using the specified RectangleF object.
		/// </summary>
		/// <param name="rcClip">
		/// A RectangleF that specifies the location and size of the IntersectClip rectangle.
		/// </param>
		[EditorBrowsable (EditorBrowsableState.Never)]
		public IntersectClip (RectangleF rcClip)
			: base (CanvasType.IntersectClip)
		{
			_left = rcClip.X;
			_top = rcClip.Y;
			_width = rcClip.Width;
			_height = rcClip.Height;
		}

		/// <summary>
		/// Creates and returns a copy of the current IntersectClip object.
		/// </summary>
		/// <returns>A copy of the current IntersectClip object.</returns>
		public override CanvasItem Clone ()
		{
			// Only the inch values are copied. The clone has no kept twip values, so an old-format
			// write of the copy always converts from inches.
			return new IntersectClip (_left, _top, _width, _height);
		}


		internal IntersectClip (float left, float top, float width, float height)
			: base (CanvasType.IntersectClip)
		{
			_left = left;
			_top = top;
			_width = width;
			_height = height;
		}


		/// <summary>
		/// Returns a string that describes the current IntersectClip object.
		/// </summary>
		/// <returns>
		/// A string that describes the ToString method for the current IntersectClip object.
		/// </returns>
		public override string ToString ()
		{
			// The invariant culture keeps the decimal separator a period in every locale. For
			// example, 1.5 formats as "1.5000".
			return string.Format (System.Globalization.CultureInfo.InvariantCulture,
				"IntersectClip Left: {0:0.0000} Top: {1:0.0000} Width: {2:0.0000} Height: {3:0.0000}",
				_left, _top, _width, _height);
		}

		[EditorBrowsable (EditorBrowsableState.Never)]
		public static IntersectClip CreateRead (BinaryReader reader, short fileVersion)
		{
			// The parameterless constructor leaves every coordinate at 0 until Read fills it, so
			// it is reachable only through CreateRead.
			IntersectClip clip = new IntersectClip ();
			clip.Read (reader, fileVersion);
			return clip;
		}
		/// <summary>
		/// Read starts straight at the size or coordinates, while Write first lets the base class
		/// write its part. The caller positions the reader accordingly.
		/// </summary>
		internal override void Read (BinaryReader reader, short fileVersion)
		{
			// Versions below 3 hold an Int16 size followed by four Int32 twip values. The size is
			// read only to move past it. Version 3 and later hold four Singles already in inches,
			// with no size prefix.
			if (fileVersion < 3)
			{
				Int16 size = reader.ReadInt16 ();
				m_nLeft = reader.ReadInt32 ();
				m_nTop = reader.ReadInt32 ();
				m_nWidth = reader.ReadInt32 ();
				m_nHeight = reader.ReadInt32 ();
				_left = cc.TwipsToInchesX (m_nLeft);
				_top = cc.TwipsToInchesY (m_nTop);
				_width = cc.TwipsToInchesX (m_nWidth);
				_height = cc.TwipsToInchesY (m_nHeight);
			}
			else
			{
				_left = reader.ReadSingle ();
				_top = reader.ReadSingle ();
				_width = reader.ReadSingle ();
				_height = reader.ReadSingle ();
			}
		}
		internal override void Write (BinaryWriter writer, short fileVersion)
		{
			base.Write (writer, fileVersion);

			// Field order must match Read: size, left, top, width, height. The size is always
			// written as 0.
			if (fileVersion < 3)
			{
				const Int16 size = 0;
				writer.Write (size);
				// Each coordinate falls back to conversion from inches only when no raw twip value
				// was kept. A clip loaded from an old file is written back unchanged.
				if (-1 == m_nLeft)
					writer.Write (cc.InchesToTwipsX (_left));
				else writer.Write (m_nLeft);
				if (-1 == m_nTop)
					writer.Write (cc.InchesToTwipsY (_top));
				else writer.Write (m_nTop);
				if (-1 == m_nWidth)
					writer.Write (cc.InchesToTwipsX (_width));
				else writer.Write (m_nWidth);
				if (-1 == m_nHeight)
					writer.Write (cc.InchesToTwipsY (_height));
				else writer.Write (m_nHeight);
				return;
			}
			writer.Write (_left);
			writer.Write (_top);
			writer.Write (_width);
			writer.Write (_height);
		}


		/// <summary>
		/// Gets a RectangleF that describes the location and size of the clip region.
		/// </summary>
		/// <value>
		/// A RectangleF that describes the location and size of the clip region.
		/// </value>
		[EditorBrowsable (EditorBrowsableState.Never)]
		public RectangleF Rectangle
		{
			// Same value as Bounds. Each call builds a new RectangleF, so changing the result does
			// not move the clip.
			get { return Bounds; }
		}

		/// <summary>
		/// Gets the Left of the region.
		/// </summary>
		/// <value>The Left of the region that this region identifies.</value>
		public float Left
		{
			get { return _left; }
		}

		/// <summary>
		/// Gets the Top of the region.
		/// </summary>
		/// <value>The Top of the region that this region identifies.</value>
		public float Top
		{
			get { return _top; }
		}

		/// <summary>
		/// Gets the Width of the region.
		/// </summary>
		/// <value>The Width of the region that this region identifies.</value>
		public float Width
		{
			get { return _width; }
		}

		/// <summary>
		/// Gets the Height of the region.
		/// </summary>
		/// <value>The Height of the region that this region identifies.</value>
		public float Height
		{
			get { return _height; }
		}

		/// <summary>
		/// Gets a RectangleF that represents a bounding rectangle for the current IntersectClip object.
		/// </summary>
		/// <value>
		/// A RectangleF structure that bounds the current IntersectClip object. 
		/// </value>
		public RectangleF Bounds
		{
			get { return new RectangleF (_left, _top, _width, _height); }
		}



	}
	#endregion




	#region Ellipse

	/// <summary>
	/// Describes the geometry of an ellipse.
	/// </summary>
	public class Ellipse : CanvasItem, IBordered
	{
		float _left;
		float _top;
		float _width;
		float _height;



		private Ellipse ()
			: base (CanvasType.Ellipse)
		{
		}

		internal Ellipse (float left, float top, float width, float height)
			: base (CanvasType.Ellipse)
		{
			_left = left;
			_top = top;
			_width = width;
			_height = height;
		}

		/// <summary>
		/// Creates and returns a copy of the current Ellipse object. 
		/// </summary>
		/// <returns>A copy of the current Ellipse object.</returns>
		public override CanvasItem Clone ()
		{
			return new Ellipse (_left, _top, _width, _height);
		}

		/// <summary>
		/// Produces a human-readable string that descibes the current Ellipse object.
		/// </summary>
		/// <returns>A string that describes the current Ellipse object.</returns>
		public override string ToString ()
		{
			return string.Format (System.Globalization.CultureInfo.InvariantCulture,
				"Ellipse Left: {0:0.0000} Top: {1:0.0000} Width: {2:0.0000} Height: {3:0.0000}",
				_left, _top, _width, _height);
		}

		[EditorBrowsable (EditorBrowsableState.Never)]
		public static Ellipse CreateRead (BinaryReader reader, short fileVersion)
		{
			// Coordinates stay 0 until Read fills them.
			Ellipse ellipse = new Ellipse ();
			ellipse.Read (reader, fileVersion);
			return ellipse;
		}
		internal override void Read (BinaryReader reader, short fileVersion)
		{
			// Same layout as IntersectClip: a skipped Int16 size, then twips for versions below 3,
			// or four Singles in inches for version 3 and later.
			if (fileVersion < 3)
			{
				Int16 size = reader.ReadInt16 ();
				_left = cc.TwipsToInchesX (reader.ReadInt32 ());
				_top = cc.TwipsToInchesY (reader.ReadInt32 ());
				_width = cc.TwipsToInchesX (reader.ReadInt32 ());
				_height = cc.TwipsToInchesY (reader.ReadInt32 ());
			}
			else
			{
				_left = reader.ReadSingle ();
				_top = reader.ReadSingle ();
				_width = reader.ReadSingle ();
				_height = reader.ReadSingle ();
			}
		}
		internal override void Write (BinaryWriter writer, short fileVersion)
		{
			base.Write (writer, fileVersion);
			// Unlike IntersectClip, no raw twips are kept. Every old-format write converts the
			// current inch values, so a load and save through an old version passes through both
			// conversions.
			if (fileVersion < 3)
			{
				const Int16 size = 0;
				writer.Write (size);
				writer.Write (cc.InchesToTwipsX (_left));
				writer.Write (cc.InchesToTwipsY (_top));
				writer.Write (cc.InchesToTwipsX (_width));
				writer.Write (cc.InchesToTwipsY (_height));
			}
			else
			{
				writer.Write (_left);
				writer.Write (_top);
				writer.Write (_width);
				writer.Write (_height);
			}
		}

		/// <summary>
		/// Gets the Left of the region.
		/// </summary>
		/// <value>The Left of the region that this region identifies.</value>
		public float Left
		{
			get { return _left; }
		}

		/// <summary>
		/// Gets the Top of the region.
		/// </summary>
		/// <value>The Top of the region that this region identifies.</value>
		public float Top
		{
			get { return _top; }
		}

		/// <summary>
		/// Gets the Width of the region.
		/// </summary>
		/// <value>The Width of the region that this region identifies.</value>
		public float Width
		{
			get { return _width; }
		}

		/// <summary>
		/// Gets the Height of the region.
		/// </summary>
		/// <value>The Height of the region that this region identifies.</value>
		public float Height
		{
			get { return _height; }
		}

		/// <summary>
		/// Gets a RectangleF structure that represents a bounding rectangle for the current Ellipse object.
		/// </summary>
		/// <value>
		/// A RectangleF structure that bounds the current Ellipse object. 
		/// </value>
		public RectangleF Bounds
		{
			get { return new RectangleF (_left, _top, _width, _height); }
		}
	}
	#endregion

	#region RoundRect

	/// <summary>
	/// Describes the geometry of a rounded rectangle.
	/// </summary>
	public class RoundRect : CanvasItem, IBordered
	{
		float _left;
		float _top;
		float _width;
		float _height;

		float _edgeWidth;
		float _edgeHeight;


		private RoundRect()
			: base(CanvasType.RoundRect)
		{
		}

		/// <summary>
		/// Initializes a new instance of the RoundRect class.
		/// </summary>
		/// <param name="left">X-coordinate of the region</param>
		/// <param name="top">Y-coordinate of the region</param>
		/// <param name="width">Width of the region</param>
		/// <param name="height">Height of the region</param>
		/// <param name="edgeWidth">Width of the curve on the angles</param>
		/// <param name="edgeHeight">Height of the curve on the angles</param>
		public RoundRect(float left, float top, float width, float height, float edgeWidth, float edgeHeight)
			: base(CanvasType.RoundRect)
		{
			_left = left;
			_top = top;
			_width = width;
			_height = height;
			_edgeWidth = edgeWidth;
			_edgeHeight = edgeHeight;
		}
		/// <summary>
		/// Creates and returns a copy of the current RoundRect object. 
		/// </summary>
		/// <returns>A copy of the current RoundRect object.</returns>
		public override CanvasItem Clone()
		{
			return new RoundRect(_left, _top, _width, _height, _edgeWidth, _edgeHeight);
		}
		/// <summary>
		/// Returns a string that describes the current RoundRect object.
		/// </summary>
		/// <returns>A string that describes the ToString method for the current RoundRect object.</returns>
		public override string ToString()
		{
			// R1 and R2 print the edge width and edge height, the same values the R1 and R2
			// properties return.
			return string.Format(System.Globalization.CultureInfo.InvariantCulture,
				"RoundRect Left: {0:0.0000} Top: {1:0.0000} Width: {2:0.0000} Height: {3:0.0000} R1: {4:0.0000} R2: {5:0.0000}",
				_left, _top, _width, _height, _edgeWidth, _edgeHeight);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static RoundRect CreateRead(BinaryReader reader, short fileVersion)
		{
			RoundRect roundRect = new RoundRect();
			roundRect.Read(reader, fileVersion);
			return roundRect;
		}
		internal override void Read(BinaryReader reader, short fileVersion)
		{
			// The two edge values follow the four bounds in both layouts. Edge width converts on
			// the X axis and edge height on the Y axis, matching left/width and top/height.
			if (fileVersion < 3)
			{
				Int16 size = reader.ReadInt16();
				_left = cc.TwipsToInchesX(reader.ReadInt32());
				_top = cc.TwipsToInchesY(reader.ReadInt32());
				_width = cc.TwipsToInchesX(reader.ReadInt32());
				_height = cc.TwipsToInchesY(reader.ReadInt32());
				_edgeWidth = cc.TwipsToInchesX(reader.ReadInt32());
				_edgeHeight = cc.TwipsToInchesY(reader.ReadInt32());
			}
			else
			{
				_left = reader.ReadSingle();
				_top = reader.ReadSingle();
				_width = reader.ReadSingle();
				_height = reader.ReadSingle();
				_edgeWidth = reader.ReadSingle();
				_edgeHeight = reader.ReadSingle();
			}
		}
		internal override void Write(BinaryWriter writer, short fileVersion)
		{
			base.Write(writer, fileVersion);
			// The order must mirror Read: size, the four bounds, then edge width and edge height.
			if (fileVersion < 3)
			{
				const Int16 size = 0;
				writer.Write(size);
				writer.Write(cc.InchesToTwipsX(_left));
				writer.Write(cc.InchesToTwipsY(_top));
				writer.Write(cc.InchesToTwipsX(_width));
				writer.Write(cc.InchesToTwipsY(_height));
				writer.Write(cc.InchesToTwipsX(_edgeWidth));
				writer.Write(cc.InchesToTwipsY(_edgeHeight));
			}
			else
			{
				writer.Write(_left);
				writer.Write(_top);
				writer.Write(_width);
				writer.Write(_height);
				writer.Write(_edgeWidth);
				writer.Write(_edgeHeight);
			}
		}

		/// <summary>
		/// Gets the width of the curve on the angles.
		/// </summary>
		/// <value>The width of the curve on the angles.</value>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public float R1
		{
			get { return _edgeWidth; }
		}

		/// <summary>
		/// Gets the height of the curve on the angles.
		/// </summary>
		/// <value>The height of the curve on the angles.</value>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public float R2
		{
			get { return _edgeHeight; }
		}

		/// <summary>
		/// Gets a RectangleF structure that represents a bounding rectangle for the current RoundRect object.
		/// </summary>
		/// <value>
		/// A RectangleF structure that bounds the current RoundRect object.
		/// </value>
		public RectangleF Bounds
		{
			// The edge sizes are not part of the bounds.
			get { return new RectangleF(_left, _top, _width, _height); }
		}
	}
	#endregion

}
