namespace C1.Framework
{
	using System;
	using System.ComponentModel;
    using System.ComponentModel.Design.Serialization;
	using System.Drawing;
	using System.Globalization;
	using System.Windows.Forms;

	#region Thickness

	/// <summary>
	/// Describes the thickness of a frame around a rectangle along its Left, Top, Right, and Bottom sides.
	/// </summary>
    [TypeConverter(typeof(ThicknessConverter))]
	public struct Thickness
	{
		private int _left;
		private int _top;
		private int _right;
		private int _bottom;
		/// <summary>
		/// Never assigned, so Empty is all four sides zero.
		/// </summary>
		private static Thickness _empty;

		/// <summary>
		/// Creates an instance of the <see cref="Thickness" /> with the specified left, top, right and bottom
		/// values.
		/// </summary>
		/// <param name="left">The thickness for the left side of the rectangle.</param>
		/// <param name="top">The thickness for the top side of the rectangle.</param>
		/// <param name="right">The thickness for the right side of the rectangle.</param>
		/// <param name="bottom">The thickness for the bottom side of the rectangle.</param>
		public Thickness(int left, int top, int right, int bottom)
		{
			_left = left;
			_top = top;
			_right = right;
			_bottom = bottom;
		}

		/// <summary>
		/// Creates a new instance of the rectangle with the specified thickness for the left and right sides,
		/// and for the top and bottom sides.
		/// </summary>
		/// <param name="leftRight">The thickness for the left and right sides of the rectangle.</param>
		/// <param name="topBottom">The thickness for the top and bottom sides of the rectangle.</param>
		public Thickness(int leftRight, int topBottom) : this(leftRight, topBottom, leftRight, topBottom)
		{
		}

		/// <summary>
		/// Creates a new instance of the rectangle with the specified thickness for all sides.
		/// </summary>
		/// <param name="width">The thickness for all sides of the rectangle.</param>
		public Thickness(int width) : this(width, width, width, width)
		{
		}


		/// <summary>
		/// Returns a value that represents an empty <see cref="Thickness" />. This field is read-only.
		/// </summary>
		public static Thickness Empty
		{
			get
			{
				return _empty;
			}
		}

		/// <summary>
		/// Gets or sets the thickness for the left side of the rectangle.
		/// </summary>
		[DefaultValue(0)]
		public int Left
		{
			get
			{
				return this._left;
			}
			set
			{
				this._left = value;
			}
		}

		/// <summary>
		/// Gets or sets the thickness for the top side of the rectangle.
		/// </summary>
		[DefaultValue(0)]
		public int Top
		{
			get
			{
				return this._top;
			}
			set
			{
				this._top = value;
			}
		}

		/// <summary>
		/// Gets or sets the thickness for the right side of the rectangle.
		/// </summary>
		[DefaultValue(0)]
		public int Right
		{
			get
			{
				return this._right;
			}
			set
			{
				this._right = value;
			}
		}

		/// <summary>
		/// Gets or sets the thickness for the bottom side of the rectangle.
		/// </summary>
		[DefaultValue(0)]
		public int Bottom
		{
			get
			{
				return this._bottom;
			}
			set
			{
				this._bottom = value;
			}
		}

		/// <summary>
		/// Gets if the thickness consists of zero width and height total.
		/// </summary>
		[Browsable(false)]
		public bool IsEmpty
		{
			get
			{
				// Negative sides count as empty too; Thickness(-1) is empty even though its Width
				// is -2.
				return this._left <= 0 && this._right <= 0 && this._top <= 0 && this._bottom <= 0;
			}
		}

		/// <summary>
		/// Gets total height of the thickness.
		/// </summary>
		[Browsable(false)]
		public int Height
		{
			get
			{
				return _top + _bottom;
			}
		}

		/// <summary>
		/// Gets total width of the thickness.
		/// </summary>
		[Browsable(false)]
		public int Width
		{
			get
			{
				return _left + _right;
			}
		}

		/// <summary>
		/// Inflates by the specified amount.
		/// </summary>
		public Thickness Inflate(int width, int height)
		{
			return new Thickness(this._left + width, this._top + height, this._right + width, this._bottom + height);
		}

		/// <summary>
		/// Inflates by the specified amount.
		/// </summary>
		public Thickness Inflate(int size)
		{
			return Inflate(size, size);
		}

		/// <summary>
		/// Inflates the specified rectangle by the specified amount.
		/// </summary>
		public Rectangle Inflate(Rectangle r)
		{
			// The rectangle grows outward: Thickness(1,2,3,4) turns (10,10,100,50) into
			// (9,8,104,56).
			r.X -= this._left;
			r.Y -= this._top;
			r.Width += (this._left + this._right);
			r.Height += (this._top + this._bottom);
			return r;
		}

		/// <summary>
		/// Inflates the specified rectangle by the specified amount in right-to-left direction.
		/// </summary>
		public Rectangle InflateRtl(Rectangle r)
		{
			// The Rtl versions move X by the right side, as if left and right were mirrored; width
			// and height change as in Inflate.
			r.X -= this._right;
			r.Y -= this._top;
			r.Width += (this._left + this._right);
			r.Height += (this._top + this._bottom);
			return r;
		}

		/// <summary>
		/// Deflates the specified rectangle by the specified amount.
		/// </summary>
		public Rectangle Deflate(Rectangle r)
		{
			r.X += this._left;
			r.Y += this._top;
			// Width and height may go negative when the sides add up to more than the rectangle.
			r.Width -= (this._left + this._right);
			r.Height -= (this._top + this._bottom);
			return r;
		}

		/// <summary>
		/// Deflates the specified rectangle by the specified amount in right-to-left direction.
		/// </summary>
		public Rectangle DeflateRtl(Rectangle r)
		{
			r.X += this._right;
			r.Y += this._top;
			r.Width -= (this._left + this._right);
			r.Height -= (this._top + this._bottom);
			return r;
		}

		/// <summary>
		/// Returns a copy with the left and right sides swapped.
		/// </summary>
		public Thickness SwapLeftRight()
		{
			return new Thickness(this._right, this._top, this._left, this._bottom);
		}

		/// <summary>
		/// Converts the specified width to a thickness.
		/// </summary>
		public static implicit operator Thickness(int width)
		{
			return new Thickness(width);
		}

		/// <summary>
		/// Converts the specified thickness to padding.
		/// </summary>
		public static implicit operator Padding(Thickness thickness)
		{
			return new Padding(thickness.Left, thickness.Top, thickness.Right, thickness.Bottom);
		}

		/// <summary>
		/// Converts the specified padding to a thickness.
		/// </summary>
		public static implicit operator Thickness(Padding padding)
		{
			return new Thickness(padding.Left, padding.Top, padding.Right, padding.Bottom);
		}

		/// <summary>
		/// Returns the hash code for this Thickness.
		/// </summary>
		public override int GetHashCode()
		{
			// Each side is rotated by a different amount before XOR so that swapped sides usually
			// give different hashes.
			return this._left ^ (this._top << 13 | this._top >> 19) ^ (this._right << 26 | this._right >> 6) ^
				   (this._bottom << 7 | this._bottom >> 25);
		}

		/// <summary>
		/// Gets or sets a value indicating whether the specified object
		/// is equal to the current instance.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj is Thickness)
			{
				Thickness thickness = (Thickness)obj;
				return thickness.Left == this._left && thickness.Top == this._top &&
					   thickness.Right == this._right && thickness.Bottom == this._bottom;
			}
			return false;
		}

		/// <summary>
		/// Compares two Thickness structures.
		/// </summary>
		public static bool operator ==(Thickness t1, Thickness t2)
		{
			return t1.Equals(t2);
		}

		/// <summary>
		/// Compares two Thickness structures.
		/// </summary>
		public static bool operator !=(Thickness t1, Thickness t2)
		{
			return !t1.Equals(t2);
		}

		/// <summary>
		/// Converts this Thickness to a human-readable string.
		/// </summary>
		public override string ToString()
		{
			// The invariant list separator is a comma, so Thickness(1,2,3,4) gives "1, 2, 3, 4".
			CultureInfo culture = CultureInfo.InvariantCulture;
			string separator = culture.TextInfo.ListSeparator + " ";
			string[] a;
			// The shortest form that the converter can parse back: one value when all sides match,
			// two when left equals right and top equals bottom.
			if (this._left == this._right && this._left == this._top && this._left == this._bottom)
			{
				a = new[] {
                    Left.ToString(culture)
                };
			}
			else if (this._left == this._right && this._top == this._bottom)
			{
				// Thickness(5,2,5,2) gives "5, 2", which parses back as left/right 5 and
				// top/bottom 2.
				a = new[] {
                    Left.ToString(culture),
                    Top.ToString(culture)
                };
			}
			else
			{
				a = new[] {
                    Left.ToString(culture),
                    Top.ToString(culture),
                    Right.ToString(culture),
                    Bottom.ToString(culture)
                };
			}
			return string.Join(separator, a);
		}
	}

	/// <summary>
	/// Converts a <see cref="Thickness" /> to and from other types.
	/// </summary>
	internal class ThicknessConverter : TypeConverter
	{
		#region Type converters

		/// <summary>
		/// Returns a value indicating whether this converter can convert an object in the
		/// specified source type to a <see cref="Thickness" />.
		/// </summary>
		/// <param name="context">An object that provides a format context.</param>
		/// <param name="sourceType">A Type object that represents the type you want to convert from.</param>
		/// <returns>true if the conversion is possible; otherwise, false.</returns>
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
		}

		/// <summary>
		/// Returns a value indicating whether this converter can convert a
		/// <see cref="Thickness" /> to the specified destination type.
		/// </summary>
		/// <param name="context">An object that provides a format context.</param>
		/// <param name="destinationType">A Type object that represents the type you want to convert to.</param>
		/// <returns>true if the conversion is possible; otherwise, false.</returns>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
            return destinationType == typeof(InstanceDescriptor) || base.CanConvertTo(context, destinationType);
		}

		/// <summary>
		/// Converts a string to <see cref="Thickness" />.
		/// </summary>
		/// <param name="context">An object that provides a format context.</param>
		/// <param name="culture">A CultureInfo object. If null is passed, the current culture is assumed.</param>
		/// <param name="value">The object to convert.</param>
		/// <returns>The converted object.</returns>
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string s = value as string;
			if (s != null)
			{
				s = s.Trim();
			}
			// Null, non-string and blank input go to the base, which throws NotSupportedException.
			if (s == null || s.Length == 0)
			{
				// Yes use base: TypeConverter checks can convert
				return base.ConvertFrom(context, culture, value);
			}

			if (culture == null)
			{
				culture = CultureInfo.InvariantCulture;
			}
			// Only the first character of the culture's separator is used; the spaces after it are
			// handled by the int converter.
			string[] a = s.Split(culture.TextInfo.ListSeparator[0]);
			int[] x = new int[a.Length];
			TypeConverter ic = TypeDescriptor.GetConverter(typeof(int));
			for (int i = 0; i < x.Length; i++)
			{
				x[i] = (int)ic.ConvertFromString(context, culture, a[i]);
			}
			// Three values are rejected because no three-side form is defined.
			switch (x.Length)
			{
				case 1: return new Thickness(x[0]);
				case 2: return new Thickness(x[0], x[1]);
				case 4: return new Thickness(x[0], x[1], x[2], x[3]);

				default:
					throw new ArgumentException("Cannot parse string value into Thickness.");
			}
		}

		/// <summary>
		/// Converts a <see cref="Thickness" /> to another type.
		/// </summary>
		/// <param name="context">An object that provides a format context.</param>
		/// <param name="culture">A CultureInfo object. If null is passed, the current culture is
		/// assumed. </param>
		/// <param name="value">The object to convert.</param>
		/// <param name="destinationType">The type to convert the object to.</param>
		/// <returns>The converted object.</returns>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == null)
			{
				throw new ArgumentNullException("Missing destinationType.");
			}

            // This first branch reads the four properties by reflection and works for any value
            // that has them; the branch below is reached only when it returns nothing.
            if (destinationType == typeof(InstanceDescriptor))
			{
				Type[] argumentTypes = {
                    typeof(int),
                    typeof(int),
                    typeof(int),
                    typeof(int)
                };
				System.Reflection.ConstructorInfo ctor = typeof(Thickness).GetConstructor(argumentTypes);
				if (ctor != null)
				{
					object[] values = GetPropertyValues(value, properties);
					if (values != null)
					{
						return new InstanceDescriptor(ctor, values);
					}
				}
			}
			if (value is Thickness)
			{
				Thickness or = (Thickness)value;
				if (destinationType == typeof(string))
				{
					TypeConverter c = TypeDescriptor.GetConverter(typeof(int));
					if (culture == null)
					{
						culture = CultureInfo.InvariantCulture;
					}
					// The culture's separator is used, so text written in one culture may not
					// parse in another; themes use the invariant culture.
					string separator = culture.TextInfo.ListSeparator + " ";
					string[] a;
					if (or.Left == or.Right && or.Left == or.Top && or.Left == or.Bottom)
					{
						a = new string[] {
                            c.ConvertToString(context, culture, or.Left)
                        };
					}
					else if (or.Left == or.Right && or.Top == or.Bottom)
					{
						a = new string[] {
                            c.ConvertToString(context, culture, or.Left),
                            c.ConvertToString(context, culture, or.Top)
                        };
					}
					else
					{
						a = new string[] {
                            c.ConvertToString(context, culture, or.Left),
                            c.ConvertToString(context, culture, or.Top),
                            c.ConvertToString(context, culture, or.Right),
                            c.ConvertToString(context, culture, or.Bottom)
                        };
					}
					return string.Join(separator, a);
				}
                if (destinationType == typeof(InstanceDescriptor))
				{
					Type[] argumentTypes = {
                        typeof(int),
                        typeof(int),
                        typeof(int),
                        typeof(int)
                    };
					System.Reflection.ConstructorInfo ctor = typeof(Thickness).GetConstructor(argumentTypes);
					if (ctor != null)
					{
						object[] values = {
                            or.Left,
                            or.Top,
                            or.Right,
                            or.Bottom
                        };
                        return new InstanceDescriptor(ctor, values);
					}
				}
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}

		/// <summary>
		/// Creates an instance of the converter type using the specified context and
		/// set of property values for the component.
		/// </summary>
		/// <param name="context">An object that provides a format context.</param>
		/// <param name="propertyValues">A dictionary of new property values.</param>
		/// <returns>A <see cref="Thickness" /> built from the given IDictionary, or a null reference
		/// (Nothing in Visual Basic) if the object cannot be created.</returns>
		public override object CreateInstance(ITypeDescriptorContext context, System.Collections.IDictionary propertyValues)
		{
			if (propertyValues == null)
			{
				return null;
			}

			object[] values = new object[properties.Length];
			for (int pass = 0; pass < properties.Length; pass++)
			{
				values[pass] = propertyValues[properties[pass]];
				// Every side must be present as a boxed int, otherwise null is returned and no
				// partial Thickness is made.
				if (values[pass] == null || (!(values[pass] is int)))
				{
					return null;
				}
			}

			return new Thickness((int)values[0], (int)values[1], (int)values[2], (int)values[3]);
		}

		/// <summary>
		/// Requests that this instance of a <see cref="TypeConverter" /> return a new instance
		/// of the current type.
		/// </summary>
		/// <param name="context">A <see cref="TypeConverter" />  that provides a format context.</param>
		/// <returns>true if changing a property on this object requires a call to
		/// <see cref="TypeConverter.CreateInstance" /> to create a new value;
		/// otherwise, false.</returns>
		public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		/// <summary>
		/// Returns a collection of properties for the type of array specified by the value parameter,
		/// using the specified context and attributes.
		/// </summary>
		/// <param name="context">A <see cref="TypeConverter" /> that provides a format context.</param>
		/// <param name="value">An <see cref="Object" /> that specifies the type of array for which
		/// to get properties.</param>
		/// <param name="attributes">An array of type <see cref="Attribute" /> that is used as a filter.
		/// </param>
		/// <returns>A <see cref="PropertyDescriptorCollection" /> with the properties that are exposed
		/// for this data type, or a null reference (Nothing in Visual Basic) if there are no properties.
		/// </returns>
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			PropertyDescriptorCollection pdc;
			pdc = TypeDescriptor.GetProperties(typeof(Thickness), attributes);
			// Sorted by the fixed list so the grid shows Left, Top, Right, Bottom instead of
			// alphabetical order.
			return pdc.Sort(properties);
		}

		/// <summary>
		/// Returns whether this object supports properties, using the specified context.
		/// </summary>
		/// <param name="context">A <see cref="TypeConverter" /> that provides a format
		/// context.</param>
		/// <returns>.</returns>
		public override bool GetPropertiesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		#endregion

		/// <summary>
		/// Order matches the four-int constructor; CreateInstance and the InstanceDescriptor rely
		/// on it.
		/// </summary>
		private static string[] properties = { "Left", "Top", "Right", "Bottom" };
        internal static object[] GetPropertyValues(object obj, params string[] properties)
        {
            Type type = obj.GetType();
            object[] values = new object[properties.Length];
            for (int i = 0; i < properties.Length; i++)
            {
                System.Reflection.PropertyInfo pi = type.GetProperty(properties[i]);
                if (pi == null)
                {
                    // A missing property makes the whole result null instead of a partial array.
                    return null;
                }
                values[i] = pi.GetValue(obj, null);
            }
            return values;
        }
    }
	#endregion

	#region TextElement

	/// <summary>
	/// Represents an element that displays plain text.
	/// </summary>
	public class TextElement : ContentElement
	{
		#region Fields

		private string _text = string.Empty;

		#endregion

		#region Constructors and initializers

		/// <summary>
		/// Creates a new instance of the <see cref="TextElement" /> class with the specified style
		/// and text.
		/// </summary>
		/// <param name="style">The element's style.</param>
		/// <param name="text">The text of the element.</param>
		public TextElement(Style style, string text)
		{
			Style = style;
			Text = text;
		}

		/// <summary>
		/// Creates a new instance of the <see cref="TextElement" /> class with default text.
		/// </summary>
		/// <param name="style">The element's style.</param>
		public TextElement(Style style) : this(style, null)
		{
		}

		/// <summary>
		/// Creates a new instance of the <see cref="TextElement" /> class with the specified text
		/// and default style.
		/// </summary>
		/// <param name="text">The text of the element.</param>
		public TextElement(string text) : this(null, text)
		{
		}

		/// <summary>
		/// Creates a new instance of the <see cref="TextElement" /> class with default text and style.
		/// </summary>
		public TextElement() : this(null, null)
		{
		}

		#endregion

		#region Instance members

		/// <summary>
		/// Gets or sets the text of the element.
		/// </summary>
		public string Text
		{
			get
			{
				return _text;
			}
			set
			{
				// Null is stored as empty, so Text never returns null and ForceLineBreak can call
				// EndsWith safely.
				if (value == null)
				{
					value = string.Empty;
				}
				if (_text != value)
				{
					_text = value;
					// With AutoSize the size may change, so layout is marked dirty; otherwise a
					// repaint is enough, and only when visible.
					if (AutoSize)
					{
						SetDirty();
					}
					else if (IsVisible)
					{
						Invalidate();
					}
				}
			}
		}

		/// <summary>
		/// Gets the value of the element.
		/// </summary>
		public override object GetValue()
		{
			return _text;
		}

		/// <summary>
		/// Gets an indicator if the content is terminated with a line break before or after the content.
		/// </summary>
		public override LineBreak ForceLineBreak
		{
			get
			{
				// Only a trailing "\n" counts; a text ending in "\r" or with line breaks inside it
				// gives None.
				return _text.EndsWith("\n") ? LineBreak.After : LineBreak.None;
			}
		}

		#endregion

		#region Accessibility

		/// <summary>
		/// Represents the hidden _UiaName property used in UIA information.
		/// Gets element name for accessibility, returns Text property by default.
		/// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override string UiaName
		{
			get
			{
                return Text;
			}
		}

		#endregion
	}

	#endregion
}
