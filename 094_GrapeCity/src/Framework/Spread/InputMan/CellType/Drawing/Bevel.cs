/*
 * A serializable bevel value: a base color, a signed width, and lightness and darkness percentages
 * in -100..100 from which a ColorScheme of light and shade colors is built lazily and cached until
 * Color, Lightness or Darkness changes. Drawing passes those two colors to
 * ComponentRender.DrawBevel, ordered by the sign of the width. BevelConverter lets designers edit
 * it as a list-separated string, expand its properties, rebuild it from property values, and emit
 * it as a four-argument constructor call.
 */
namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing
{
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.ComponentModel.Design.Serialization;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Drawing.Design;
	using System.Globalization;
	using System.Drawing.Drawing2D;
	using System.Drawing.Imaging;
	using System.Drawing.Text;
	using System.Reflection;
	using System.Runtime.Serialization;
	using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders;
	using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes;

	[
	Serializable(),
	TypeConverter(typeof(BevelConverter))
	]
	internal struct Bevel : ISerializable
	{
		private Color _color;
		/// <summary>
		/// Zero disables drawing; the sign picks whether light or shade goes first, and the
		/// magnitude is what DrawBevel receives.
		/// </summary>
		private int _width;
		private int _lightness;
		private int _darkness;

		/// <summary>
		/// Reads the four keys GetObjectData writes; the cached scheme isn't stored and starts
		/// null, to be rebuilt on first use.
		/// </summary>
		private Bevel(SerializationInfo info, StreamingContext context)
		{
			_color = (Color)info.GetValue("Color", typeof(Color));
			_lightness = (int)info.GetValue("Lightness", typeof(int));
			_darkness = (int)info.GetValue("Darkness", typeof(int));
			_width = (int)info.GetValue("Width", typeof(int));
			_colorScheme = null;
		}

		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("Color", _color);
			info.AddValue("Lightness", _lightness);
			info.AddValue("Darkness", _darkness);
			info.AddValue("Width", _width);
		}

		/// <summary>
		/// All fields zero; the zero width makes Draw paint nothing.
		/// </summary>
		public static Bevel Empty
		{
			get
			{
				return new Bevel(Color.Empty, 0, 0, 0);
			}
		}

		/// <summary>
		/// Matches the DefaultValue attributes: Control color, width 0, lightness 25, darkness -25.
		/// </summary>
		public static Bevel Default
		{
			get
			{
				return new Bevel(SystemColors.Control, 0, 25, -25);
			}
		}

		[
		DefaultValue(typeof(Color), "Control"),
		]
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
					OnPropertiesChanged(new PropertyChangedEventArgs("Color"));
				}
			}
		}

		[
		DefaultValue(25),
		]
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
					// Range is checked only when the value changes; an out-of-range value throws
					// before the field or cache is touched.
					if (value < -100 || value > 100)
					{
						throw new ArgumentOutOfRangeException();
					}
					_lightness = value;
					OnPropertiesChanged(new PropertyChangedEventArgs("Lightness"));
				}
			}
		}

		[
		DefaultValue(-25),
		]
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
					OnPropertiesChanged(new PropertyChangedEventArgs("Darkness"));
				}
			}
		}

		[
		DefaultValue(0),
		]
		public int Width
		{
			get
			{
				return _width;
			}
			set
			{
				if (value != _width)
				{
					_width = value;
				}
			}
		}

		/// <summary>
		/// Clearing the cached scheme makes the ColorScheme getter rebuild it from the new values.
		/// </summary>
		private void OnPropertiesChanged(PropertyChangedEventArgs e)
		{
			_colorScheme = null;
		}

		[NonSerialized()]
		private ColorScheme _colorScheme;

		/// <summary>
		/// Builds the scheme from Standards on first use, passing the color twice, lightness and
		/// darkness scaled to -1..1 (25 becomes 0.25), and a fixed 0.5.
		/// </summary>
		private ColorScheme ColorScheme
		{
			get
			{
				if (_colorScheme == null)
				{
					_colorScheme = ColorScheme.Standards[_color, _color, _lightness / 100f, _darkness / 100f, 0.5f];
				}
				return _colorScheme;
			}
		}

		public Bevel(Color color, int width, int lightness, int darkness)
		{
			if (lightness < -100 || lightness > 100 ||
				darkness < -100 || darkness > 100)
			{
				throw new ArgumentOutOfRangeException();
			}

			_color = color;
			_width = width;
			_lightness = lightness;
			_darkness = darkness;
			_colorScheme = null;
		}

		/// <summary>Draws the bevel on a GDI device context (the calendar views paint through one).</summary>
		public void Draw(Gdi.Graphics graphics, Rectangle rectangle)
		{
			if (this.Width == 0)
				return;
			using (Graphics gdiplusGraphics = Gdi.Graphics.ToGdiplusGraphics(graphics))
				Draw(gdiplusGraphics, rectangle);
		}

		public void Draw(Graphics graphics, Rectangle rectangle)
		{
			if (this.Width == 0)
			{
				return;
			}
			ColorScheme _colors = ColorScheme;
			// Positive width draws light then shade; negative swaps them and negates, so width -2
			// calls DrawBevel(shade, light, rectangle, 2).
			bool toReverse = _width > 0;
			if (toReverse)
			{
				ComponentRender.DrawBevel(graphics, _colors.Light, _colors.Shade, rectangle, _width);
			}
			else
			{
				ComponentRender.DrawBevel(graphics, _colors.Shade, _colors.Light, rectangle, -_width);
			}
		}

		/// <summary>
		/// Compares the four stored values; the cached scheme is ignored, so a bevel with a built
		/// scheme equals one without.
		/// </summary>
		public override bool Equals(object value)
		{
			if (!(value is Bevel))
			{
				return false;
			}

			Bevel bevel = (Bevel)value;
			return
				bevel._color == _color &&
				bevel._width == _width &&
				bevel._lightness == _lightness &&
				bevel._darkness == _darkness;
		}

		/// <summary>
		/// XORs the Win32 color value with width, lightness and darkness, each rotated by a
		/// different number of bits so equal fields don't cancel each other.
		/// </summary>
		public override int GetHashCode()
		{
			uint c = (uint)ColorTranslator.ToWin32(_color);
			uint w = (uint)_width;
			uint l = (uint)_lightness;
			uint d = (uint)_darkness;
			uint retVal = c ^ (w << 13 | w >> 19) ^ (l << 26 | l >> 6) ^ (d << 7 | d >> 25);
			return (int)retVal;
		}

		public static bool operator ==(Bevel value1, Bevel value2)
		{
			return value1.Equals(value2);
		}

		public static bool operator !=(Bevel value1, Bevel value2)
		{
			return !value1.Equals(value2);
		}
	}

	internal class BevelConverter : TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if (sourceType == typeof(string))
				return true;
			return base.CanConvertFrom(context, sourceType);
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if (destinationType == typeof(InstanceDescriptor))
				return true;
			return base.CanConvertTo(context, destinationType);
		}

		/// <summary>
		/// Parses text such as "Control, 2, 25, -25" when the culture's list separator is a comma:
		/// it splits on the separator's first character into exactly four tokens, each parsed by
		/// the Color or int converter for that culture. Blank text returns null; any other token
		/// count falls through to the base converter. Out-of-range lightness or darkness makes the
		/// Bevel constructor throw.
		/// </summary>
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is string)
			{
				string text = ((string)value).Trim();
				if (text.Length == 0) return null;

				if (culture == null) culture = CultureInfo.CurrentCulture;
				char sep = culture.TextInfo.ListSeparator[0];
				string[] tokens = text.Split(sep);
				if (tokens.Length == 4)
				{
					Color color = (Color)TypeDescriptor.GetConverter(typeof(Color)).ConvertFromString(context, culture, tokens[0]);
					int width = (int)TypeDescriptor.GetConverter(typeof(int)).ConvertFromString(context, culture, tokens[1]);
					int lightness = (int)TypeDescriptor.GetConverter(typeof(int)).ConvertFromString(context, culture, tokens[2]);
					int darkness = (int)TypeDescriptor.GetConverter(typeof(int)).ConvertFromString(context, culture, tokens[3]);
					return new Bevel(color, width, lightness, darkness);
				}
			}
			return base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == null)
			{
				throw new ArgumentNullException();
			}
			else if (destinationType == typeof(string) && value is Bevel)
			{
				Bevel bevel = (Bevel)value;

				if (culture == null) culture = CultureInfo.CurrentCulture;
				// Joining with separator plus space produces the form ConvertFrom splits again.
				string sep = culture.TextInfo.ListSeparator + " ";

				string[] text = new string[4];
				text[0] = TypeDescriptor.GetConverter(typeof(Color)).ConvertToString(context, culture, bevel.Color);
				text[1] = TypeDescriptor.GetConverter(typeof(int)).ConvertToString(context, culture, bevel.Width);
				text[2] = TypeDescriptor.GetConverter(typeof(int)).ConvertToString(context, culture, bevel.Lightness);
				text[3] = TypeDescriptor.GetConverter(typeof(int)).ConvertToString(context, culture, bevel.Darkness);
				return String.Join(sep, text);
			}
			else if (destinationType == typeof(InstanceDescriptor) && value != null && value is Bevel)
			{
				Bevel bevel = (Bevel)value;
				// Emits a call to the public four-argument constructor so designer-generated code
				// can recreate the value.
				ConstructorInfo info = typeof(Bevel).GetConstructor(new Type[] { typeof(Color), typeof(int), typeof(int), typeof(int) });
				if (info != null)
				{
					return new InstanceDescriptor(info, new object[] { bevel.Color, bevel.Width, bevel.Lightness, bevel.Darkness });
				}
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			return TypeDescriptor.GetProperties(value, attributes);
		}

		public override bool GetPropertiesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
		{
			// Instance creation is refused only when a context is given without a property
			// descriptor.
			if (context != null && context.PropertyDescriptor == null)
			{
				return false;
			}
			return true;
		}

		public override object CreateInstance(ITypeDescriptorContext context, System.Collections.IDictionary propertyValues)
		{
			// Keys must match the property names exposed through GetProperties; a missing key
			// gives null and the unboxing cast throws.
			return new Bevel((Color)propertyValues["Color"], (int)propertyValues["Width"], (int)propertyValues["Lightness"], (int)propertyValues["Darkness"]);
		}
	}
}
