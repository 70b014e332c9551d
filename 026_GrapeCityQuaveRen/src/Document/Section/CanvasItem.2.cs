using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.IO;
using GrapeCity.QuaveRen.Drawing;

namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// Represents a rectangular area clipped for other drawing actions.
	/// </summary>
	public class IntersectClip : CanvasItem, IBordered
	//===========================
	{
		float _left;
		float _top;
		float _width;
		float _height;
		/// <summary>
		/// A value of -1 means no raw twips value was read and Write must convert from the inch
		/// fields; only Read for files before version 3 replaces it.
		/// </summary>
		int   m_nLeft = -1;
		int   m_nTop = -1;
		int   m_nWidth = -1;
		int   m_nHeight = -1;
		private IntersectClip()
			: base(CanvasType.IntersectClip)
		{
		}
		/// <summary>
		/// This constructor is intended for use only by the report engine. 
		/// Copy data into a new <see cref="IntersectClip"/> instance. 
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public IntersectClip(RectangleF rcClip)
			: base(CanvasType.IntersectClip)
		{
			// Takes the rectangle in inches; the raw twips fields stay at -1 so that an old-format
			// Write converts from these values.
			_left = rcClip.X;
			_top = rcClip.Y;
			_width = rcClip.Width;
			_height = rcClip.Height;
		}

		/// <summary>
		/// Returns a copy of the current instance.
		/// </summary>
		/// <returns></returns>
		public override CanvasItem Clone()
		//------------------------------
		{
			// The copy keeps the inch values but not the cached twips, so an old-format save of a
			// copy converts from inches.
			return new IntersectClip(_left, _top, _width, _height);
		}

		internal IntersectClip(float left, float top, float width, float height)
			: base(CanvasType.IntersectClip)
		{
			_left = left;
			_top = top;
			_width = width;
			_height = height;
		}

		///<summary>
		///		Creates a System.String that represents the current System.Object.
		///	</summary>
		///<returns> A System.String that represents the current System.Object.</returns>
		public override string ToString()
		//-------------------------------
		{
			return String.Format(CultureInfo.InvariantCulture, "IntersectClip Left: {0:0.0000} Top: {1:0.0000} Width: {2:0.0000} Height: {3:0.0000}", _left, _top, _width, _height);
		}

		/// <summary>
		/// This method is intended for use only by the report engine. 
		/// Read data from the specified <see cref="BinaryReader"/> 
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never), SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		public static IntersectClip CreateRead(BinaryReader reader, short fileVersion)
		//---------------------------
		{
			// The private constructor leaves every field at zero, so Read must fill all of them
			// before the item is used.
			IntersectClip clip = new IntersectClip();
			clip.Read(reader, fileVersion);
			return clip;
		}

		/// <summary>
		/// Read data from the BinaryReader passed in.
		/// </summary>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity"), SuppressMessage("Microsoft.Performance", "CA1814:PreferJaggedArraysOverMultidimensional", MessageId = "Write")]
		internal override void Read(BinaryReader reader, short fileVersion)
		//--------------------------------------------------------
		{
			// Files before version 3 store coordinates as Int32 twips after a 16-bit field that is
			// read and discarded; version 3 and later store Single inches with no leading field.
			if (fileVersion < 3)
			{
				reader.ReadInt16();
				// The raw twips are kept in the m_n fields so that Write can emit them again
				// unchanged for old-format files, instead of converting back from inches.
				m_nLeft = reader.ReadInt32();
				m_nTop = reader.ReadInt32();
				m_nWidth = reader.ReadInt32();
				m_nHeight = reader.ReadInt32();
				_left = Globals.TwipsToInchesX(m_nLeft);
				_top = Globals.TwipsToInchesY(m_nTop);
				_width = Globals.TwipsToInchesX(m_nWidth);
				_height = Globals.TwipsToInchesY(m_nHeight);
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
		/// Write the object state to the BinaryWriter passed in.
		/// </summary>
		internal override void Write(BinaryWriter writer, short fileVersion)
		//------------------------------------------
		{
			// The base class writes the item header before the item's own fields; Read does not
			// read that header, so the caller must consume it before calling Read.
			base.Write(writer, fileVersion);
			if (fileVersion < 3)
			{
				// This zero Int16 fills the 16-bit field that Read skips for files before version
				// 3, keeping the old layout aligned.
				short temp = 0;
				writer.Write(temp);

				// When the rectangle came from an old file, the original twips go back out as
				// read, so an old-format load and save does not pass through the inch conversion.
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
		/// This property is intended for use only by the report engine. 
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public RectangleF Rectangle
		//-------------------------
		{
			// A new RectangleF is built on each call, so changing the returned value does not
			// change this item.
			get { return this.Bounds; }
		}
		/// <summary>
		/// Gets the x-coordinate of the upper-left corner of the rectangle.
		/// </summary>
		public float Left
		//--------------
		{
			get { return _left; }
		}
		/// <summary>
		/// Gets the y-coordinate of the upper-left corner of the rectangle.
		/// </summary>
		public float Top
		//-------------
		{
			get { return _top; }
		}
		/// <summary>
		/// Gets the width of the rectangle.
		/// </summary>
		public float Width
		//-------------
		{
			get { return _width; }
		}
		/// <summary>
		/// Gets the height of the rectangle.
		/// </summary>
		public float Height
		//--------------
		{
			get { return _height; }
		}
		/// <summary>
		/// Gets the bounds of the rectangle.
		/// </summary>
		public RectangleF Bounds
		//--------------------
		{
			get { return new RectangleF(_left, _top, _width, _height); }
		}
	}
	/// <summary>
	/// Represents an ellipse drawn on the canvas.
	/// </summary>
	public class Ellipse : CanvasItem, IBordered
	//==========================
	{
		float _left;
		float _top;
		float _width;
		float _height;
		private Ellipse()
			: base(CanvasType.Ellipse)
		{
		}

		internal Ellipse(float left, float top, float width, float height)
			: base(CanvasType.Ellipse)
		{
			_left = left;
			_top = top;
			_width = width;
			_height = height;
		}

		/// <summary>
		/// Returns a copy of the current instance.
		/// </summary>
		/// <returns></returns>
		public override CanvasItem Clone()
		//------------------------------
		{
			return new Ellipse(_left, _top, _width, _height);
		}

		///<summary>
		///		Creates a System.String that represents the current System.Object.
		///	</summary>
		///<returns> A System.String that represents the current System.Object.</returns>
		public override string ToString()
		//-------------------------------
		{
			return String.Format(CultureInfo.InvariantCulture, "Ellipse Left: {0:0.0000} Top: {1:0.0000} Width: {2:0.0000} Height: {3:0.0000}", _left, _top, _width, _height);
		}

		/// <summary>
		/// This method is intended for use only by the report engine. 
		/// Reads data from the specified <see cref="BinaryReader"/>.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static Ellipse CreateRead(BinaryReader reader, short fileVersion)
		//---------------------------
		{
			Ellipse ellipse = new Ellipse();
			ellipse.Read(reader, fileVersion);
			return ellipse;
		}

		/// <summary>
		/// Read data from the <see cref="BinaryReader"/> passed in.
		/// </summary>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity"), SuppressMessage("Microsoft.Performance", "CA1814:PreferJaggedArraysOverMultidimensional", MessageId = "Write")]
		internal override void Read(BinaryReader reader, short fileVersion)
		//--------------------------------------------------------
		{
			// The same layout as IntersectClip: a skipped Int16 and then four Int32 twips for old
			// files, or four Singles in inches from version 3 on.
			if (fileVersion < 3)
			{
				reader.ReadInt16();
				_left = Globals.TwipsToInchesX(reader.ReadInt32());
				_top = Globals.TwipsToInchesY(reader.ReadInt32());
				_width = Globals.TwipsToInchesX(reader.ReadInt32());
				_height = Globals.TwipsToInchesY(reader.ReadInt32());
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
		/// Write the object state to the BinaryWriter passed in.
		/// </summary>
		internal override void Write(BinaryWriter writer, short fileVersion)
		//------------------------------------------
		{
			base.Write(writer, fileVersion);
			if (fileVersion < 3)
			{
				short temp = 0;
				writer.Write(temp);

				// Unlike IntersectClip, no raw twips are cached here, so an old-format save always
				// converts from inches and may round.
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
		/// Gets the x-coordinate of the upper-left corner of the ellipse.
		/// </summary>
		public float Left
		//--------------
		{
			get { return _left; }
		}
		/// <summary>
		/// Gets the y-coordinate of the upper-left corner of the ellipse.
		/// </summary>
		public float Top
		//-------------
		{
			get { return _top; }
		}
		/// <summary>
		/// Gets the width of the ellipse.
		/// </summary>
		public float Width
		//-------------
		{
			get { return _width; }
		}
		/// <summary>
		/// Gets the height of the ellipse.
		/// </summary>
		public float Height
		//--------------
		{
			get { return _height; }
		}
		/// <summary>
		/// Gets the bounds of the ellipse.
		/// </summary>
		public RectangleF Bounds
		//--------------------
		{
			get { return new RectangleF(_left, _top, _width, _height); }
		}
	}
	/// <summary>
	/// Represents a rounded-corner rectangle.
	/// </summary>
	public class RoundRect : CanvasItem, IBordered
	//==========================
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
		/// Constructor is intended for use only by the report engine.
		/// Creates a RoundRect instance.
		/// </summary>
		public RoundRect(float left, float top, float width, float height, float edgeWidth, float edgeHeight)
			: base(CanvasType.RoundRect)
		{
			_left = left;
			_top = top;
			_width = width;
			_height = height;
			//------- Set the Round constant
			_edgeWidth = edgeWidth;
			_edgeHeight = edgeHeight;
		}
		/// <summary>
		/// Returns a copy of the current instance.
		/// </summary>
		/// <returns></returns>

		public override CanvasItem Clone()
		//------------------------------
		{
			return new RoundRect(_left, _top, _width, _height, _edgeWidth, _edgeHeight);
		}
		///<summary>
		///		Creates a System.String that represents the current System.Object.
		///	</summary>
		///<returns> A System.String that represents the current System.Object.</returns>
		public override string ToString()
		//-------------------------------
		{
			return String.Format(CultureInfo.InvariantCulture, "RoundRect Left: {0:0.0000} Top: {1:0.0000} Width: {2:0.0000} Height: {3:0.0000} R1: {4:0.0000} R2: {5:0.0000}", _left, _top, _width, _height, _edgeWidth, _edgeHeight);
		}

		/// <summary>
		/// This method is intended for use only by the report engine.
		/// Reads data from the specified <see cref="BinaryReader"/>.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never), SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		public static RoundRect CreateRead(BinaryReader reader, short fileVersion)
		//---------------------------
		{
			RoundRect rect = new RoundRect();
			rect.Read(reader, fileVersion);
			return rect;
		}

		/// <summary>
		/// Read data from the BinaryReader passed in.
		/// </summary>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity"), SuppressMessage("Microsoft.Performance", "CA1814:PreferJaggedArraysOverMultidimensional", MessageId = "Write")]
		internal override void Read(BinaryReader reader, short fileVersion)
		//--------------------------------------------------------
		{
			// Old files hold six Int32 twips values, the last two being the corner curvature width
			// and height; newer files hold the same six values as Singles in inches.
			if (fileVersion < 3)
			{
				reader.ReadInt16();
				_left = Globals.TwipsToInchesX(reader.ReadInt32());
				_top = Globals.TwipsToInchesY(reader.ReadInt32());
				_width = Globals.TwipsToInchesX(reader.ReadInt32());
				_height = Globals.TwipsToInchesY(reader.ReadInt32());
				_edgeWidth = Globals.TwipsToInchesX(reader.ReadInt32());
				_edgeHeight = Globals.TwipsToInchesY(reader.ReadInt32());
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

		/// <summary>
		/// Write the object state to the BinaryWriter passed in.
		/// </summary>
		internal override void Write(BinaryWriter writer, short fileVersion)
		//------------------------------------------
		{
			base.Write(writer, fileVersion);
			if (fileVersion < 3)
			{
				short temp = 0;
				writer.Write(temp);

				writer.Write(Globals.InchesToTwipsX(_left));
				writer.Write(Globals.InchesToTwipsY(_top));
				writer.Write(Globals.InchesToTwipsX(_width));
				writer.Write(Globals.InchesToTwipsY(_height));
				// The curvature width converts along X and the height along Y, matching the axes
				// used for Left/Width and Top/Height.
				writer.Write(Globals.InchesToTwipsX(_edgeWidth));
				writer.Write(Globals.InchesToTwipsY(_edgeHeight));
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
		/// This property is intended for use only by the report engine.
		/// Gets the width of curvature along the horizontal axis.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public float R1
		//-------
		{
			get { return _edgeWidth; }
		}

		/// <summary>
		/// This property is intended for use only by the report engine.
		/// Gets the height of curvature along the vertical axis.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public float R2
		//-------
		{
			get { return _edgeHeight; }
		}

		/// <summary>
		/// Gets the bounds of the rectangle.
		/// </summary>
		public RectangleF Bounds
		//--------------------
		{
			get { return new RectangleF(_left, _top, _width, _height); }
		}
	}
	/// <summary>
	/// Represents foreground (text etc.) color.
	/// </summary>
	public class ForeColor : CanvasItem
	//=================================
	{
		private Color m_crFore;
		private ForeColor()
			: base(CanvasType.ForeColor)
		{
		}
		/// <summary>
		/// Constructor for use only by the report engine.
		/// Creates a ForeColor instance containing the specified <see cref="Color"/>.
		/// </summary>
		public ForeColor(Color crFore)
			: base(CanvasType.ForeColor)
		{
			m_crFore = crFore;
		}
		/// <summary>
		/// Returns a copy of the current instance.
		/// </summary>
		/// <returns></returns>
		public override CanvasItem Clone()
		//--------------------------
		{
			return new ForeColor(m_crFore);
		}
		///<summary>
		///		Creates a System.String that represents the current System.Object.
		///	</summary>
		///<returns> A System.String that represents the current System.Object.</returns>
		public override string ToString()
		//--------------------------
		{
			// The colour is rebuilt from its ARGB value so the text shows the component values and
			// not a known-colour name.
			return String.Format("ForeColor Color: {0}", Color.FromArgb(m_crFore.ToArgb()));
		}

		/// <summary>
		/// This constructor is intended for use only by the report engine. 
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never), SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		public static ForeColor CreateRead(BinaryReader reader, short fileVersion)
		//--------------------------
		{
			ForeColor fore = new ForeColor();
			fore.Read(reader, fileVersion);
			return fore;
		}

		/// <summary>
		/// Read data from the BinaryReader passed in.
		/// </summary>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity"), SuppressMessage("Microsoft.Performance", "CA1814:PreferJaggedArraysOverMultidimensional", MessageId = "Write")]
		internal override void Read(BinaryReader reader, short fileVersion)
		//--------------------------------------------------------
		{
			if (fileVersion < 3)
			{
				reader.ReadInt16();
				// Old files store the colour as a packed value with red in the low byte, green in
				// the next and blue in the third; the top byte is ignored and the colour comes out
				// fully opaque. For example, 0x00FF8000 gives R=0x00, G=0x80, B=0xFF.
				uint lColor = reader.ReadUInt32();
				m_crFore = Color.FromArgb((byte)lColor, (byte)(lColor >> 8), (byte)(lColor >> 16));
			}
			else {
				// From version 3 on, the full ARGB value is stored, so alpha survives a load and
				// save.
				var cArgb = reader.ReadInt32();
				m_crFore = Color.FromArgb(cArgb);
			}
		}

		/// <summary>
		/// Write the object state to the BinaryWriter passed in.
		/// </summary>
		internal override void Write(BinaryWriter writer, short fileVersion)
		//------------------------------------------
		{
			base.Write(writer, fileVersion);
			if (fileVersion < 3)
			{
				short temp = 0;
				writer.Write(temp);

				// Packs red, green and blue into the low three bytes and drops alpha, which the
				// old format cannot hold. For example, R=0x10, G=0x20, B=0x30 writes 0x00302010.
				int color = (int)m_crFore.R + ((int)m_crFore.G << 8) + ((int)m_crFore.B << 16);
				writer.Write(color);
			}
			else {
				writer.Write(m_crFore.ToArgb());
			}
		}
		/// <summary>
		/// This property is intended for use only by the report engine. 
		/// Gets the <see cref="Color"/> of the canvas foreground.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public Color Color
		//--------------
		{
			get
			{
				return m_crFore;
			}
		}
	}
	/// <summary>
	/// Represents canvas background color.
	/// </summary>
	public class BackColor : CanvasItem
	//=================================
	{
		private Color m_crBack;
		private BackColor()
			: base(CanvasType.BackColor)
		{
		}
		/// <summary>
		/// This constructor is intended for use only by the report engine. 
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public BackColor(Color crBack)
			: base(CanvasType.BackColor)
		{
			m_crBack = crBack;
		}
		/// <summary>
		/// Returns a copy of the current instance.
		/// </summary>
		/// <returns></returns>
		public override CanvasItem Clone()
		//------------------------------
		{
			return new BackColor(m_crBack);
		}
		///<summary>
		///		Creates a System.String that represents the current System.Object.
		///	</summary>
		///<returns> A System.String that represents the current System.Object.</returns>
		public override string ToString()
		//-------------------------------
		{
			return String.Format("BackColor Color: {0}", Color.FromArgb(m_crBack.ToArgb()));
		}

		/// <summary>
		/// This constructor is intended for use only by the report engine. 
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never), SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		public static BackColor CreateRead(BinaryReader reader, short fileVersion)
		//---------------------------
		{
			BackColor back = new BackColor();
			back.Read(reader, fileVersion);
			return back;
		}

		/// <summary>
		/// Read data from the BinaryReader passed in.
		/// </summary>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity"), SuppressMessage("Microsoft.Performance", "CA1814:PreferJaggedArraysOverMultidimensional", MessageId = "Write")]
		internal override void Read(BinaryReader reader, short fileVersion)
		//--------------------------------------------------------
		{
			if (fileVersion < 3)
			{
				reader.ReadInt16();
				uint lColor = reader.ReadUInt32();
				m_crBack = Color.FromArgb((byte)lColor, (byte)((short)lColor >> 8), (byte)(lColor >> 16));
			}
			else 
			{
				var cArgb = reader.ReadInt32();
				m_crBack = Color.FromArgb(cArgb);
			}
		}

		/// <summary>
		/// Write the object state to the BinaryWriter passed in.
		/// </summary>
		internal override void Write(BinaryWriter writer, short fileVersion)
		//------------------------------------------
		{
			base.Write(writer, fileVersion);
			if (fileVersion < 3)
			{
				short temp = 0;
				writer.Write(temp);

				// Packs red, green and blue into the low three bytes and drops alpha, the same
				// layout ForeColor uses for old files.
				int color = (int)m_crBack.R + ((int)m_crBack.G << 8) + ((int)m_crBack.B << 16);
				writer.Write(color);
			}
			else {
				// Version 3 and later keep the full ARGB value, alpha included.
				writer.Write(m_crBack.ToArgb());
			}
		}
		/// <summary>
		/// This property is intended for use only by the report engine. 
		/// Gets the <see cref="Color"/> of the canvas background.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public Color Color
		//--------------
		{
			get
			{
				return m_crBack;
			}
		}
	}
	/// <summary>
	/// Represents text angle.
	/// </summary>
	public class TextAngle : CanvasItem
	//=================================
	{
		private int m_nTextAngle;

		private TextAngle()
			: base(CanvasType.TextAngle)
		{
		}

		internal TextAngle(int textAngle)
			: base(CanvasType.TextAngle)
		{
			m_nTextAngle = textAngle;
		}
		/// <summary>
		/// Returns a copy of the current instance.
		/// </summary>
		/// <returns></returns>
		public override CanvasItem Clone()
		//------------------------------
		{
			return new TextAngle(m_nTextAngle);
		}
		///<summary>
		///		Creates a System.String that represents the current System.Object.
		///	</summary>
		///<returns> A System.String that represents the current System.Object.</returns>
		public override string ToString()
		//-------------------------------
		{
			return String.Format(CultureInfo.InvariantCulture, "TextAngle TextAngle: {0}", m_nTextAngle);
		}

		/// <summary>
		/// This constructor is intended for use only by the report engine.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never), SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		public static TextAngle CreateRead(BinaryReader reader, short fileVersion)
		//---------------------------
		{
			TextAngle angle = new TextAngle();
			angle.Read(reader, fileVersion);
			return angle;
		}

		/// <summary>
		/// Read data from the BinaryReader passed in.
		/// </summary>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity"), SuppressMessage("Microsoft.Performance", "CA1814:PreferJaggedArraysOverMultidimensional", MessageId = "Write")]
		internal override void Read(BinaryReader reader, short fileVersion)
		//--------------------------------------------------------
		{
			if (fileVersion < 3)
			{
				reader.ReadInt16();
				// Old files store the angle with the opposite sign, so it is negated on read. For
				// example, a stored 450 becomes -450.
				m_nTextAngle = -reader.ReadInt32();
			}
			else
				m_nTextAngle = reader.ReadInt32();
		}

		/// <summary>
		/// Write the object state to the BinaryWriter passed in.
		/// </summary>
		internal override void Write(BinaryWriter writer, short fileVersion)
		//------------------------------------------
		{
			base.Write(writer, fileVersion);
			if (fileVersion < 3)
			{
				short temp = 0;
				writer.Write(temp);

				// The sign is flipped again on write so that an old-format load and save returns
				// the original stored value.
				writer.Write(-m_nTextAngle);
			}
			else
				writer.Write(m_nTextAngle);
		}
		/// <summary>
		/// This property is intended for use only by the report engine.
		/// Gets the angle between the baseline of a line of text and the horizontal axis. This angle is measured in degrees counterclockwise.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public int Angle
		//-------------
		{
			get
			{
				return m_nTextAngle;
			}
		}
	}
	/// <summary>
	/// Represents an item on the canvas that forms the boundary for future clip regions.
	/// </summary>
	public class ClipRect : CanvasItem
	//==========================
	{
		/// <summary>
		/// This constructor is intended for use only by the report engine. 
		/// Creates a <see cref="ClipRect"/> instance with the specified <see cref="CanvasType"/>.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public ClipRect(CanvasType ctType)
			: base(ctType)
		//---------------------------------
		{		}
		/// <summary>
		/// Returns a copy of the current instance.
		/// </summary>
		/// <returns></returns>
		public override CanvasItem Clone()
		//------------------------------
		{
			// Push and pop share this class; the type alone tells them apart, so the copy takes it
			// over.
			return new ClipRect(this.Type);
		}
		///<summary>
		///		Creates a System.String that represents the current System.Object.
		///	</summary>
		///<returns> A System.String that represents the current System.Object.</returns>
		public override string ToString()
		//--------------
		{
			// Any type other than PushClipRect is reported as PopClipRect.
			return String.Format((CanvasType.PushClipRect == this.Type) ? "PushClipRect" : "PopClipRect");
		}

		/// <summary>
		/// This method is intended for use only by the report engine. 
		/// Reads data from the <see cref="BinaryReader"/> passed in.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static ClipRect Read(BinaryReader reader, CanvasType type, short fileVersion)
		//---------------------------
		{
			// A clip push or pop has no body; the type read by the caller is all the state, and
			// the reader is not used.
			return new ClipRect(type);
		}
	}
	/// <summary>
	/// Represents object's horizontal alignment.
	/// </summary>
	public class Align : CanvasItem
	//=============================
	{
		internal Align(CanvasType ctType)
			: base(ctType)
		//----------------
		{		}
		/// <summary>
		/// This method is intended for use only by the report engine. 
		/// Initializes a new instance of <see cref="Align"/> class.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public Align(TextAlignment theTextAlignment)
			: this(From(theTextAlignment))
		//----------------------
		{
		}
		/// <summary>
		/// This method is intended for use only by the report engine. 
		/// Initializes a new instance of <see cref="Align"/> class.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public Align(VerticalTextAlignment theVerticalTextAlignment)
			: this(From(theVerticalTextAlignment))
		//------------------------------------
		{
		}
		/// <summary>
		/// This method is intended for use only by the report engine. 
		/// Initializes a new instance of <see cref="Align"/> class.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public Align(TextJustify textJustify)
			: this(From(textJustify))
		//----------------------
		{
		}
		private static CanvasType From(TextAlignment theTextAlignment)
		//-----------------------------------
		{
			switch (theTextAlignment)
			{
				case TextAlignment.Left:
					return CanvasType.AlignLeft;
				case TextAlignment.Center:
					return CanvasType.AlignCenter;
				case TextAlignment.Right:
					return CanvasType.AlignRight;
				case TextAlignment.Justify:
					return CanvasType.AlignJustify;
				// Any other horizontal value maps to AlignTop, a vertical kind.
				default:
					return CanvasType.AlignTop;
			}
		}

		private static CanvasType From(VerticalTextAlignment theVerticalTextAlignment)
		//-------------------------------------------------
		{
			switch (theVerticalTextAlignment)
			{
				case VerticalTextAlignment.Top: return CanvasType.AlignTop;
				case VerticalTextAlignment.Middle: return CanvasType.AlignMiddle;
				case VerticalTextAlignment.Bottom: return CanvasType.AlignBottom;
				// Unknown vertical values fall back to AlignTop, the same as Top.
				default: return CanvasType.AlignTop;
			}
		}

		private static CanvasType From(TextJustify justify)
		//------------------------------
		{
			switch (justify)
			{
				case TextJustify.Distribute:
					return CanvasType.JustifyDistribute;
				case TextJustify.DistributeAllLines:
					return CanvasType.JustifyDistributeAllLines;
				// Any justify value other than the two distribute kinds maps to plain
				// AlignJustify.
				default:
					return CanvasType.AlignJustify;
			}
		}

		/// <summary>
		/// Returns a copy of the current instance.
		/// </summary>
		/// <returns></returns>
		public override CanvasItem Clone()
		//------------------------------
		{
			return new Align(this.Type);
		}

		/// <summary>
		/// Write the object state to the BinaryWriter passed in.
		/// </summary>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity"), SuppressMessage("Microsoft.Performance", "CA1814:PreferJaggedArraysOverMultidimensional", MessageId = "Write")]
		internal override void Write(BinaryWriter writer, short fileVersion)
		//------------------------------------------
		{
			CanvasType val = this.Type;
			if (fileVersion < 3)
			{
				// Old files have no justify or distribute alignment, so those three kinds are
				// written as AlignLeft and come back as AlignLeft when read.
				switch (val)
				{
					case CanvasType.AlignJustify:
					case CanvasType.JustifyDistribute:
					case CanvasType.JustifyDistributeAllLines:
						val = CanvasType.AlignLeft;
						break;
				}
			}
			// Align items write only their type as an Int16 and no base header or body, so the
			// type value itself is the whole record.
			writer.Write((short)val);
		}

		///<summary>
		///		Creates a System.String that represents the current System.Object.
		///	</summary>
		///<returns> A System.String that represents the current System.Object.</returns>
		public override string ToString()
		//----------------------
		{
			switch (this.Type)
			{
				case CanvasType.AlignLeft:
				case CanvasType.AlignRight:
				case CanvasType.AlignCenter:
				case CanvasType.AlignTop:
				case CanvasType.AlignMiddle:
				case CanvasType.AlignBottom:
				case CanvasType.AlignJustify:
					return String.Format("Align: {0}", this.Type);
				case CanvasType.JustifyDistribute:
				case CanvasType.JustifyDistributeAllLines:
					return String.Format("TextJustify: {0}", this.Type);
				default:
					return String.Format("Align");
			}
		}
		/// <summary>
		/// This constructor is intended for use only by the report engine. 
		/// Creates an <see cref="Align"/> instance with the specified <see cref="CanvasType"/>. 
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static Align Read(BinaryReader reader, CanvasType type, short fileVersion)
		//---------------------------
		{
			// The alignment is carried entirely by the CanvasType, so nothing more is read from
			// the stream.
			return new Align(type);
		}
	}
	/// <summary>
	/// Represents the text direction.
	/// </summary>
	public class RTL : CanvasItem
	//===========================
	{
		internal RTL(CanvasType ctType)
			: base(ctType)
		//-------------
		{		}
		/// <summary>
		/// This method is intended for use only by the report engine. 
		/// Creates an <see cref="RTL"/> instance with the specified <see cref="CanvasType"/>.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public RTL(bool rightToLeft)
			: this((CanvasType)((rightToLeft) ? CanvasType.RightToLeft : CanvasType.LeftToRight))
		//------------------------
		{
		}
		/// <summary>
		/// Returns a copy of the current instance.
		/// </summary>
		/// <returns></returns>
		public override CanvasItem Clone()
		//--------------------------
		{
			return new RTL(this.Type);
		}
		///<summary>
		///		Creates a System.String that represents the current System.Object.
		///	</summary>
		///<returns> A System.String that represents the current System.Object.</returns>
		public override string ToString()
		//---------------------
		{
			switch (this.Type) {
				case CanvasType.LeftToRight: return String.Format("RTL: LeftToRight");
				case CanvasType.RightToLeft: return String.Format("RTL: RightToLeft");
				default: return String.Format("RTL");
			}
		}
		/// <summary>
		/// This constructor is intended for use only by the report engine. 
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static RTL Read(BinaryReader reader, CanvasType type, short fileVersion)
		//---------------------------
		{
			// Direction is carried entirely by the CanvasType, so nothing more is read.
			return new RTL(type);
		}
	}
	/// <summary>
	/// Represents whether the control's background is transparent or opaque.
	/// </summary>
	public class BackStyle : CanvasItem
	//===========================
	{
		internal BackStyle(CanvasType ctType)
			: base(ctType)
		{	}
		/// <summary>
		/// Returns a copy of the current instance.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override CanvasItem Clone()
		//--------------------------
		{
			return new BackStyle(this.Type);
		}
		///<summary>
		///		Creates a System.String that represents the current System.Object.
		///	</summary>
		///<returns> A System.String that represents the current System.Object.</returns>
		public override string ToString()
		//---------------------
		{
			switch (this.Type)
			{
				case CanvasType.BackStyleTransparent: return String.Format("BackStyle: BackStyleTransparent");
				case CanvasType.BackStyleOpaque: return String.Format("BackStyle : BackStyleOpaque");
				default: return String.Format("BackStyle");
			}
		}
		/// <summary>
		/// This method is intended for use only by the report engine.
		/// Reads data from the specified <see cref="BinaryReader"/>.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static BackStyle Read(BinaryReader reader, CanvasType type, short fileVersion)
		//---------------------------
		{
			// Transparent or opaque is carried entirely by the CanvasType, so nothing more is
			// read.
			return new BackStyle(type);
		}
	}
	///<summary>
	/// Represents the word wrapping.
	///</summary>
	public class WordWrap : CanvasItem
	//=============================
	{
		internal WordWrap(CanvasType ctType)
			: base(ctType)
		{		}
		/// <summary>
		/// Returns a copy of the current instance.
		/// </summary>
		/// <returns></returns>
		public override CanvasItem Clone()
		//------------------------
		{
			return new WordWrap(this.Type);
		}
		///<summary>
		///		Creates a System.String that represents the current System.Object.
		///	</summary>
		///<returns> A System.String that represents the current System.Object.</returns>
		public override string ToString()
		//---------------------
		{
			// Any type other than WordWrapOn is reported as WordWrapOff.
			return (CanvasType.WordWrapOn != this.Type) ? "WordWrapOff" : "WordWrapOn";
		}
		/// <summary>
		/// This constructor is intended for use only by the report engine. 
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static WordWrap Read(BinaryReader reader, CanvasType type, short fileVersion)
		//---------------------------
		{
			// The wrap state is carried entirely by the CanvasType, so nothing more is read.
			return new WordWrap(type);
		}
	}

	/// <summary>
	/// Represents a font of the canvas item.
	/// </summary>
	public class SelectFont : CanvasItem
	//================================
	{
		/// <summary>
		/// An index into a font table rather than a font, so copying this item never copies font
		/// data.
		/// </summary>
		private short _fontIndex;
		private SelectFont()
			: base(CanvasType.SelectFont)
		{
		}
		/// <summary>
		/// The same font index may be shared by many items; the index is not checked against any
		/// table here.
		/// </summary>
		internal SelectFont(short fontIndex) : base(CanvasType.SelectFont) {
			_fontIndex = fontIndex;
		}

		/// <summary>
		/// This property is intended for use only by the report engine. 
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public short FontIndex { get { return _fontIndex; } set { _fontIndex = value; } }

		/// <summary>
		/// Returns a copy of the current instance.
		/// </summary>
		/// <returns></returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override CanvasItem Clone()
		//------------------------------
		{
			return new SelectFont(_fontIndex);
		}
		///<summary>
		///		Creates a System.String that represents the current System.Object.
		///	</summary>
		///<returns> A System.String that represents the current System.Object.</returns>
		public override string ToString()
		//-------------------------------
		{
			return String.Format("SelectFont FontIndex: {0}", _fontIndex);
		}

		/// <summary>
		/// This constructor is intended for use only by the report engine. 
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never), SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		public static SelectFont CreateRead(BinaryReader reader, short fileVersion)
		//---------------------------
		{
			SelectFont font = new SelectFont();
			font.Read(reader, fileVersion);
			return font;
		}

		/// <summary>
		/// Read data from the BinaryReader passed in.
		/// </summary>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity"), SuppressMessage("Microsoft.Performance", "CA1814:PreferJaggedArraysOverMultidimensional", MessageId = "Write")]
		internal override void Read(BinaryReader reader, short fileVersion)
		//--------------------------------------------------------
		{
			// The font index is one Int16 in every file version; it refers to an entry in a font
			// table held elsewhere in the document.
			_fontIndex = reader.ReadInt16();
		}

		/// <summary>
		/// Write the object state to the BinaryWriter passed in.
		/// </summary>
		internal override void Write(BinaryWriter writer, short fileVersion)
		//------------------------------------------
		{
			base.Write(writer, fileVersion);
			writer.Write(_fontIndex);
		}
	}
	/// <summary>
	/// Represents a line of the text rendered vertically.
	/// </summary>
	public class VerticalText : CanvasItem
	//================================
	{
		private bool _verticalText;
		private VerticalText()
			: base(CanvasType.VerticalText)
		{
		}
		internal VerticalText(bool verticalText) : base(CanvasType.VerticalText) {
			_verticalText = verticalText;
		}
		/// <summary>
		/// Returns a copy of the current instance.
		/// </summary>
		/// <returns></returns>
		public override CanvasItem Clone()
		//------------------------------
		{
			return new VerticalText(_verticalText);
		}
		///<summary>
		///		Creates a System.String that represents the current System.Object.
		///	</summary>
		///<returns> A System.String that represents the current System.Object.</returns>
		public override string ToString()
		//-------------------------------
		{
			// The text does not show whether vertical text is on or off.
			return String.Format("VerticalText");
		}

		/// <summary>
		/// This constructor is intended for use only by the report engine. 
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never), SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		public static VerticalText CreateRead(BinaryReader reader, short fileVersion)
		//---------------------------
		{
			VerticalText text = new VerticalText();
			text.Read(reader, fileVersion);
			return text;
		}

		/// <summary>
		/// Read data from the BinaryReader passed in.
		/// </summary>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity"), SuppressMessage("Microsoft.Performance", "CA1814:PreferJaggedArraysOverMultidimensional", MessageId = "Write")]
		internal override void Read(BinaryReader reader, short fileVersion)
		//--------------------------------------------------------
		{
			// A single Boolean byte in every file version.
			_verticalText = reader.ReadBoolean();
		}

		/// <summary>
		/// Write the object state to the BinaryWriter passed in.
		/// </summary>
		internal override void Write(BinaryWriter writer, short fileVersion)
		//------------------------------------------
		{
			base.Write(writer, fileVersion);
			writer.Write(_verticalText);
		}
		/// <summary>
		/// This property is intended for use only by the report engine. 
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool IsVerticalText
		//-------------
		{
			get { return _verticalText; }
		}
	}
	/// <summary>
	/// Represents a line style. The brush for this is obtained from the foreground.
	/// </summary>
	public class PenStyle : CanvasItem
	//=================================
	{
		PenStyles m_psStyle;

		private PenStyle() : base(CanvasType.PenStyle) {}

		/// <summary>
		/// This constructor is intended for use only by the report engine. 
		/// Constructor for a new instance of canvas item with the specified style.
		/// </summary>
		public PenStyle(PenStyles psStyle) : base(CanvasType.PenStyle) {
			m_psStyle = psStyle;
		}
		/// <summary>
		/// Returns a copy of the current instance.
		/// </summary>
		/// <returns></returns>
		public override CanvasItem Clone()
		//-----------------------------
		{
			return new PenStyle(m_psStyle);
		}

		/// <summary>
		/// Creates a System.String that represents the current System.Object.
		/// </summary>
		/// <returns> A System.String that represents the current System.Object.</returns>
		public override string ToString() {
			return String.Format("PenStyle Style:{0}", m_psStyle);
		}

		/// <summary>
		/// This constructor is intended for use only by the report engine. 
		/// </summary>
		[
			EditorBrowsable(EditorBrowsableState.Never), 
			SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")
		]
		public static PenStyle CreateRead(BinaryReader reader, short fileVersion)
		//---------------------------
		{
			PenStyle style = new PenStyle();
			style.Read(reader, fileVersion);
			return style;
		}

		/// <summary>
		/// Read data from the BinaryReader passed in.
		/// </summary>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity"), SuppressMessage("Microsoft.Performance", "CA1814:PreferJaggedArraysOverMultidimensional", MessageId = "Write")]
		internal override void Read(BinaryReader reader, short fileVersion)
		//--------------------------------------------------------
		{
			// Only the low byte of the stored Int16 is kept, so the style value must fit in 0 to
			// 255.
			m_psStyle = (PenStyles)(byte)reader.ReadInt16();
		}

		/// <summary>
		/// Write the object state to the BinaryWriter passed in.
		/// </summary>
		internal override void Write(BinaryWriter writer, short fileVersion) {
			base.Write(writer, fileVersion);
			// The style is cut to a byte and widened back to Int16 so the record stays two bytes
			// with the high byte zero.
			writer.Write((short)(byte) m_psStyle);
		}
		/// <summary>
		/// This property is intended for use only by the report engine. 
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public PenStyles Style
		//-------------
		{
			get
			{
				return m_psStyle;
			}
		}
	}
	/// <summary>
	/// Represents a line style thickness. The brush for this is obtained from the foreground.
	/// </summary>
	public class PenWidth : CanvasItem
	//=================================
	{
		short m_nPenThickness;

		private PenWidth()
			: base(CanvasType.PenWidth)
		{
		}
		/// <summary>
		/// This constructor is intended for use only by the report engine. 
		/// </summary>
		public PenWidth(short penThickness)
			: base(CanvasType.PenWidth)
		{
			m_nPenThickness = penThickness;
		}

		/// <summary>
		/// Returns a copy of the current instance.
		/// </summary>
		/// <returns></returns>
		public override CanvasItem Clone()
		//-----------------------------
		{
			return new PenWidth(m_nPenThickness);
		}

		/// <summary>
		/// Creates a System.String that represents the current System.Object.
		/// </summary>
		/// <returns> A System.String that represents the current System.Object.</returns>
		public override string ToString()
		//------------------------------
		{
			return String.Format(CultureInfo.InvariantCulture, "PenWidth Thickness: {0}", m_nPenThickness);
		}

		/// <summary>
		/// This constructor is intended for use only by the report engine. 
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never), SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		public static PenWidth CreateRead(BinaryReader reader, short fileVersion)
		//---------------------------
		{
			PenWidth width = new PenWidth();
			width.Read(reader, fileVersion);
			return width;
		}

		/// <summary>
		/// Read data from the BinaryReader passed in.
		/// </summary>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity"), SuppressMessage("Microsoft.Performance", "CA1814:PreferJaggedArraysOverMultidimensional", MessageId = "Write")]
		internal override void Read(BinaryReader reader, short fileVersion)
		//--------------------------------------------------------
		{
			// The thickness is a single Int16 in every file version, with no unit conversion.
			m_nPenThickness = reader.ReadInt16();
		}

		/// <summary>
		/// Write the object state to BinaryWriter passed in.
		/// </summary>
		internal override void Write(BinaryWriter writer, short fileVersion) {
			base.Write(writer, fileVersion);
			writer.Write(m_nPenThickness);
		}
		/// <summary>
		/// This property is intended for use only by the report engine. 
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public short PenThickness
		//-------------
		{
			get
			{
				return m_nPenThickness;
			}
		}
	}
}
