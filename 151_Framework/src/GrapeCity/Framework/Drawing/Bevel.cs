/*
 * Value type describing a bevel edge: a base color, a signed width, and lightness and darkness
 * percentages that it turns into a light and shade color pair for drawing a raised or sunken
 * border. The derived ColorScheme is looked up lazily and cached in a non-serialized field.
 * Setters for the color inputs clear that cache through OnChanged, and deserialization starts with
 * it empty. Equality and hashing use only the four stored values.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Runtime.Serialization;
using GrapeCity.Framework.Drawing.Themes;

namespace GrapeCity.Framework.Drawing
{
	[Serializable, TypeConverter(typeof(BevelConverter))]
	internal struct Bevel : ISerializable
	{
		private Color _color;
		private int _width;
		private int _lightness;
		private int _darkness;

		[NonSerialized]
		private ColorScheme _scheme;

		/// <summary>
		/// Deserialization constructor paired with GetObjectData; the four key names must match in
		/// both places.
		/// </summary>
		private Bevel(SerializationInfo info, StreamingContext context)
		{
			_color = (Color)info.GetValue("Color", typeof(Color));
			_lightness = (int)info.GetValue("Lightness", typeof(int));
			_darkness = (int)info.GetValue("Darkness", typeof(int));
			_width = (int)info.GetValue("Width", typeof(int));
			_scheme = null;
		}

		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("Color", _color);
			info.AddValue("Lightness", _lightness);
			info.AddValue("Darkness", _darkness);
			info.AddValue("Width", _width);
		}

		/// <summary>
		/// Its zero width makes Draw a no-op.
		/// </summary>
		public static Bevel Empty
		{
			get
			{
				return new Bevel(Color.Empty, 0, 0, 0);
			}
		}
		/// <summary>
		/// Matches the DefaultValue attributes on the properties; the zero width means nothing is
		/// drawn until a width is set.
		/// </summary>
		public static Bevel Default
		{
			get
			{
				return new Bevel(SystemColors.Control, 0, 25, -25);
			}
		}

		[DefaultValue(typeof(Color), "Control")]
		public Color Color
		{
			get
			{
				return _color;
			}
			set
			{
				if (value != _color)
				{
					_color = value;
					OnChanged(new PropertyChangedEventArgs("Color"));
				}
			}
		}

		[DefaultValue(25)]
		public int Lightness
		{
			get
			{
				return _lightness;
			}
			set
			{
				if (value != _lightness)
				{
					// The range check sits inside the change test, so reassigning the current
					// value never throws; an out-of-range value leaves the field unchanged.
					if (value < -100 || value > 100)
					{
						throw new ArgumentOutOfRangeException();
					}
					_lightness = value;
					OnChanged(new PropertyChangedEventArgs("Lightness"));
				}
			}
		}

		[DefaultValue(-25)]
		public int Darkness
		{
			get
			{
				return _darkness;
			}
			set
			{
				if (value != _darkness)
				{
					if (value < -100 || value > 100)
					{
						throw new ArgumentOutOfRangeException();
					}
					_darkness = value;
					OnChanged(new PropertyChangedEventArgs("Darkness"));
				}
			}
		}

		[DefaultValue(0)]
		public int Width
		{
			get
			{
				return _width;
			}
			// Width does not feed the color scheme, so no cache reset is needed.
			set
			{
				if (value != _width)
				{
					_width = value;
				}
			}
		}

		private void OnChanged(PropertyChangedEventArgs e)
		{
			_scheme = null;
		}

		private ColorScheme Scheme
		{
			get
			{
                if (_scheme == null)
                {
                    // Percentages become fractions before the lookup, so lightness 25 gives 0.25
                    // and darkness -25 gives -0.25.
                    _scheme = ColorScheme.Standards[_color, _color, (float)(_lightness / 100.0), (float)(_darkness / 100.0), 0.5f];
                }
				return _scheme;
			}
		}
				
		public Bevel(Color color, int width, int lightness, int darkness)
		{
			if (lightness < -100 || lightness > 100 || darkness < -100 || darkness > 100)
			{
				throw new ArgumentOutOfRangeException();
			}

			_color = color;
			_width = width; 
			_lightness = lightness;
			_darkness = darkness;
			_scheme = null;
		}

		public void Draw(Graphics g, Rectangle bounds)
		{
			if (bounds == Rectangle.Empty || this.Width == 0)
			{
				return;
			}
			var scheme = Scheme;
			// A positive width draws light then shade. A negative width swaps the colors and
			// passes the magnitude, so -2 draws a 2-pixel bevel with the colors reversed.
			if (_width > 0)
			{
				BoundsHelper.DrawBevel(g, scheme.Light, scheme.Shade, bounds, _width);
			}
			else
			{
				BoundsHelper.DrawBevel(g, scheme.Shade, scheme.Light, bounds, -_width);
			}
		}

		public override bool Equals(object obj)
		{
			if (!(obj is Bevel))
			{
				return false;
			}
			var value = (Bevel)obj;
			return value._color == _color && value._width == _width && value._lightness == _lightness && value._darkness == _darkness;
		}
		public override int GetHashCode()
		{
            int color = ColorTranslator.ToWin32(_color);
			uint width = (uint)_width;
			uint lightness = (uint)_lightness;
			uint darkness = (uint)_darkness;

			// Each field is rotated by a different amount before the XOR, so equal values in
			// different fields don't cancel out.
			return (color ^ (int)(width << 13 | width >> 19) ^ (int)(lightness << 26 | lightness >> 6) ^ (int)(darkness << 7 | darkness >> 25));
		}

		public static bool operator==(Bevel value1, Bevel value2)
		{
			return value1.Equals(value2);
		}

		public static bool operator!=(Bevel value1, Bevel value2)
		{
			return !value1.Equals(value2);
		}
	}
}
