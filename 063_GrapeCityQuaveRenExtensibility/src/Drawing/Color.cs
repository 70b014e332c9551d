using System;
using System.Drawing;

namespace GrapeCity.QuaveRen.Extensibility.Drawing
{
	/// <summary>
	/// Represents a color structure suitable for CoreKit
	/// Based on the System.Drawing.Color Type
	/// </summary>
	public struct ColorEx
	{
		/// <summary>
		/// Get the alpha (transparency) component of the color
		/// </summary>
		public byte A { get { return _a; } }

		/// <summary>
		/// Get the red component of the color
		/// </summary>
		public byte R { get { return _r; } }

		/// <summary>
		/// Gets the green component of the color
		/// </summary>
		public byte G { get { return _g; } }

		/// <summary>
		/// Gets the blue component of the color
		/// </summary>
		public byte B { get { return _b; } }

		/// <summary>
		/// Construct a color with the given alpha, red, green and blue values
		/// </summary>
		/// <param name="a">The alpha value</param>
		/// <param name="r">The red value</param>
		/// <param name="g">The green value</param>
		/// <param name="b">The blue value</param>
		private ColorEx(byte a, byte r, byte g, byte b)
		{
			// The constructor is private, so FromArgb is the only way in. default(ColorEx) has
			// alpha 0 and is transparent.
			_a = a;
			_r = r;
			_g = g;
			_b = b;
		}
		/// <summary>
		/// Returns an copy of an color
		/// </summary>
		/// <param name="colorEx">The color to be copied.</param>
		/// <returns>The color ex.</returns>
		public static ColorEx FromColorEx(ColorEx colorEx)
		{
			// ColorEx is a value type, so this returns an equal, independent value.
			return new ColorEx(colorEx.A, colorEx.R, colorEx.G, colorEx.B);
		}
		/// <summary>
		/// Fabric call used to construct a color object
		/// </summary>
		/// <param name="a">The alpha value</param>
		/// <param name="r">The red value</param>
		/// <param name="g">The green value</param>
		/// <param name="b">The blue value</param>
		/// <returns></returns>
		public static ColorEx FromArgb(byte a, byte r, byte g, byte b)
		{
			return new ColorEx(a, r, g, b);
		}
		/// <summary>
		/// Operator equals 
		/// </summary>
		/// <param name="x">The left hand side</param>
		/// <param name="y">The right hand side</param>
		/// <returns>True if colors are equal</returns>
		public static bool operator==(ColorEx x, ColorEx y)
		{
			// All four channels must match.
			return x._a == y._a && x._r == y._r && x._g == y._g && x._b == y._b;
		}

		/// <summary>
		/// Operator not equals
		/// </summary>
		/// <param name="x">The left hand side</param>
		/// <param name="y">The left hand side</param>
		/// <returns>True if colors are Not equal.</returns>
		public static bool operator!=(ColorEx x, ColorEx y)
		{
			return x._a != y._a || x._r != y._r || x._g != y._g || x._b != y._b;
		}
		/// <summary>
		/// Testing whether the color is transparent
		/// </summary>
		public bool IsTransparent
		{
			get
			{
				return _a == 0;
			}
		}
		
		/// <summary>
		/// Applies an transparency level to an specified color.
		/// </summary>
		/// <param name="color">The color to be applyed to.</param>
		/// <param name="transparency">The level of transparency to be applyed.</param>
		/// <returns>The color with the applyed transparency.</returns>
		public static ColorEx ApplyTransparency( ColorEx color, double transparency )
		{
			// Transparency is a percentage: 0 keeps alpha and 100 gives 0. The product is
			// truncated, so A=255 at 50 gives 127.
			return ColorEx.FromArgb( (byte)(color.A * (1.0-(transparency/100.0) )), color.R, color.G, color.B );
		}

		public override string ToString()
		{
			// An opaque color prints as "#RRGGBB". Any other prints alpha first, so A=128, R=255,
			// G=0, B=0 gives "#80FF0000".
			return string.Format( A == 255 ? "#{0:X2}{1:X2}{2:X2}" : "#{3:X2}{0:X2}{1:X2}{2:X2}", R, G, B, A );
		}

		private readonly byte _a,_r,_g,_b;
	}
	/// <summary>
	/// ColorBlend defines a multicolor blend for a <see cref="LinearGradientBrushEx"/> object.
	/// </summary>
	public sealed class ColorBlendEx
	{
		/// <summary>
		/// Gets or sets the positions along a gradient line.
		/// </summary>
		/// <returns>Array of values indicating the blend position in the interval [0, 1].</returns>
		public float[] Positions
		{
			get
			{
				return _positions;
			}
			set
			{
				_positions = new float[value.Length];
				value.CopyTo(_positions, 0);
			}
		}

		/// <summary>
		/// Gets or sets the colors corresponding to the elements of the <see cref="Positions"/> array.
		/// </summary>
		/// <returns>Array of CoreKit.Drawing.Color values, corresponding to a position along the gradient line.</returns>
		public ColorEx[] Colors
		{
			get
			{
				return _colors;
			}
			set
			{
				// Each color is copied into a new array. A null value throws.
				_colors = new ColorEx[value.Length];
				for (int i=0; i<value.Length; ++i)
					_colors[i] = ColorEx.FromColorEx(value[i]);
			}
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="ColorBlendEx"/>
		/// class with the specified number of colors and positions
		/// </summary>
		/// <param name="count">Number of elements in the <see cref="Colors"/> array and the <see cref="Positions"/> array</param>
		public ColorBlendEx(int count)
		{
			// Both arrays start with count elements. Nothing keeps Colors and Positions the same
			// length after a set.
			_colors = new ColorEx[count];
			_positions = new float[count];
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="ColorBlendEx"/> class.
		/// </summary>
		public ColorBlendEx() : this(0)
		{
		}

		private float[] _positions;
		private ColorEx[] _colors;
	}
}
