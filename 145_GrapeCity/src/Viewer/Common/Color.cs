using System;

namespace GrapeCity.Viewer.Common
{
	/// <summary>
	/// An ARGB value stored in the low 32 bits of a long, plus a flag telling an unset color apart
	/// from black or transparent.
	/// </summary>
	public struct Color
	{
		/// <summary>
		/// Empty and Transparent both have value 0 but compare unequal, because the empty flag is
		/// part of equality.
		/// </summary>
		public static readonly Color Empty = new Color(true);
		public static readonly Color Blue = new Color(0xff0000ff);
		public static readonly Color Transparent = new Color(0x00000000);
		public static readonly Color White = new Color(0xffffffff);
		public static readonly Color Black = new Color(0xff000000);
		public static readonly Color Red = new Color(0xffff0000);
		public static readonly Color Gray = new Color(0xff808080);
		public static readonly Color DarkBlue = new Color(0xFF00008b);

		private readonly bool _empty;
		private readonly long _value;

		/// <summary>
		///   Initializes a new instance of the <see cref = "Color" /> struct that is empty or not.
		/// </summary>
		private Color(bool empty)
		{
			this._empty = empty;
			this._value = 0;
		}

		public Color(long value)
		{
			this._value = value;
			this._empty = false;
		}

		///	<summary>
		///	Gets the ARGB value of this <see cref="Color"/> structure.
		///	</summary>
		///	<value>An Int64 representing the ARGB value of this <see cref="Color"/>.</value>
		public long Value
		{
			get { return _value; }
		}

		///	<summary>
		///		Gets the red value of this <see cref="Color"/> structure.
		///	</summary>
		///	<value>An byte representing the red value of this <see cref="Color"/>.</value>
		public byte R
		{
			get { return (byte) ((Value >> 16) & 0xFFL); }
		}

		///	<summary>
		///		Gets the green value of this <see cref="Color"/> structure.
		///	</summary>
		///	<value>An byte representing the green value of this <see cref="Color"/>.</value>
		public byte G
		{
			get { return (byte) ((Value >> 8) & 0xFFL); }
		}

		///	<summary>
		///		Gets the blue value of this <see cref="Color"/> structure.
		///	</summary>
		///	<value>An byte representing the blue value of this <see cref="Color"/>.</value>
		public byte B
		{
			get { return (byte) (Value & 0xFFL); }
		}

		///	<summary>
		///		Gets the alpha value of this <see cref="Color"/> structure.
		///	</summary>
		///	<value>An byte representing the alpha value of this <see cref="Color"/>.</value>
		public byte A
		{
			get { return (byte) ((Value >> 24) & 0xFFL); }
		}

		///	<summary>
		///		Specifies whether this <see cref="Color"/> structure is uninitialized.
		///	</summary>
		///	<value>This property returns <see langword="true "/>if this color is uninitialized; otherwise,
		/// <see langword="false"/>.</value>
		public bool IsEmpty
		{
			get { return _empty; }
		}

		public static bool operator !=(Color color1, Color color2)
		{
			return (color1.Value != color2.Value) || (color1._empty != color2._empty);
		}

		public static bool operator ==(Color color1, Color color2)
		{
			return !(color1 != color2);
		}

		public static Color FromArgb(int value)
		{
			return new Color(value & 0xFFFFFFFFL);
		}

		/// <summary>
		/// Truncates to 32 bits. For example, 0xFF0000FF becomes the negative int -16776961.
		/// </summary>
		public int ToArgb()
		{
			return (int) Value;
		}

		/// <summary>
		/// The mask drops the sign extension that alpha &lt;&lt; 24 causes for alpha of 128 or
		/// more. FromArgb(255, 0, 0, 255) gives 0xFF0000FF.
		/// </summary>
		private static long MakeArgb(byte alpha, byte red, byte green, byte blue)
		{
			return (((((long) red) << 16) | (((long) green) << 8) | blue | (alpha << 24))
				& 0xFFFFFFFFL);
		}

		public static Color FromArgb(int a, Color c)
		{
			return FromArgb(a, c.R, c.G, c.B);
		}

		/// <summary>
		///  Creates a <see cref = "T:Color" /> from the specified
		///  8-bit per channel alpha, red, green, and  blue values.
		/// </summary>
		public static Color FromArgb(byte a, byte r, byte g, byte b)
		{
			return new Color(MakeArgb(a, r, g, b));
		}

		/// <summary>
		///   Creates a <see cref="Color"/> from
		///   the specified 8-bit per channel red, green, and blue values.
		///   The alpha value defaults to 255 (fully opaque).
		/// </summary>
		public static Color FromArgb(int r, int g, int b)
		{
			// Arguments are cast to byte, so out-of-range values wrap: 256 becomes 0 and 300
			// becomes 44.
			return new Color(MakeArgb(255, (byte) r, (byte) g, (byte) b));
		}

		/// <summary>
		///   Creates a <see cref="Color"/>  from
		///   the specified 8-bit per channel alpha, red, 
		///   green, and blue values.
		/// </summary>
		public static Color FromArgb(int a, int r, int g, int b)
		{
			return new Color(MakeArgb((byte) a, (byte) r, (byte) g, (byte) b));
		}

		public bool Equals(Color obj)
		{
			return (obj._empty.Equals(_empty) && (obj._value == _value));
		}

		public override bool Equals(object obj)
		{
			if (!(obj is Color))
			{
				return false;
			}
			return Equals((Color) obj);
		}

		public override int GetHashCode()
		{
			return (_empty.GetHashCode()*397) ^ _value.GetHashCode();
		}

		public static implicit operator uint(Color color)
		{
			return ((uint) color.ToArgb());
		}
	}
}
