using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Xml;
using GrapeCity.QuaveRen.Chart.Rendering;

namespace GrapeCity.QuaveRen.Chart
{
	/// <summary>
	/// The <b>Padding</b> structure represents the amount of space between data series and any of the four edges of the chart area.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(PaddingConverter))]
	public struct Padding : IEquatable<Padding>
	{
		#region Fields

		/// <summary>
		/// When _set is false all four sides share one size, kept in _top, and the Left, Right and
		/// Bottom getters report _top instead of their own fields.
		/// </summary>
		private bool _set;
		private int _top;
		private int _left;
		private int _right;
		private int _bottom;

		/// <summary>
		/// <b>Padding</b> structure that represents the amount of space between data series and any of the four edges of the chart area.
		/// </summary>
		public static readonly Padding Empty = new Padding(0);

		/// <summary>
		/// Initializes a new instance of the <see cref="Padding"/> struct using the specified <paramref name="xml"/> string.
		/// </summary>
		/// <param name="xml">String that represents the values for each property in a single object represented in XML format.</param>
		public Padding(string xml) : this(xml, null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Padding"/> struct using the specified <paramref name="xml"/> string and <paramref name="context"/>.
		/// </summary>
		/// <param name="xml">String that represents the values for each property in a single object represented in XML format.</param>
		/// <param name="context">Information about graph XML serialization.</param>
		public Padding(string xml, GraphXmlSerializationContext context) : this(0)
		{
			// The resolver is cleared so loading the string never fetches external DTDs or
			// entities.
			var xmlDoc = new XmlDocument { XmlResolver = null };
			xmlDoc.Load(new System.IO.StringReader(xml));
			var topNode = xmlDoc.FirstChild;
			if (topNode != null)
			{
				// The XML text is split on the first character of the invariant list separator, so
				// a comma-separated "left,top,right,bottom" list is expected in that order; fewer
				// than four parts throws IndexOutOfRangeException, and non-numeric parts throw
				// from int.Parse.
				string[] val = xmlDoc.FirstChild.InnerText.Split(new char[] { CultureInfo.InvariantCulture.TextInfo.ListSeparator[0] });
				_left = int.Parse(val[0]);
				_top = int.Parse(val[1]);
				_right = int.Parse(val[2]);
				_bottom = int.Parse(val[3]);
				// Four equal sides leave _set false, so All reports the shared size instead of -1.
				_set = _top != _left || _top != _right || _top != _bottom;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Padding"/> struct using the specified <paramref name="all"/> padding size.
		/// </summary>
		/// <param name="all">Size of padding to be used for all four sides.</param>
		public Padding(int all)
		{
			_set = false;
			_left = _top = _right = _bottom = all;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Padding"/> struct using the specified <paramref name="left"/> side padding size, <paramref name="top"/> padding size, <paramref name="right"/> padding size and <paramref name="bottom"/> padding size.
		/// </summary>
		/// <param name="left">Padding size value for left  side, specified in pixels.</param>
		/// <param name="top">Padding size value for top side, specified in pixels.</param>
		/// <param name="right">Padding size value for right side, specified in pixels.</param>
		/// <param name="bottom">Padding size value for bottom side, specified in pixels.</param>
		public Padding(int left, int top, int right, int bottom)
		{
			_left = left;
			_top = top;
			_right = right;
			_bottom = bottom;

			_set = _top != _left || _top != _right || _top != _bottom;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets a value indicating the same size of padding for all four sides.
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		public int All
		{
			get
			{
				// -1 signals that the sides differ, so a property grid shows no single shared
				// value.
				if (_set)
				{
					return -1;
				}
				return _top;
			}
			set
			{
				// Compares against All, not _top, so assigning -1 while the sides differ is
				// ignored and the sides are kept.
				if (All == value)
				{
					return;
				}
				_set = false;
				_left = _top = _right = _bottom = value;
			}
		}

		/// <summary>
		/// Gets or sets the padding size value for the bottom edge of the chart area, specified in pixels.
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		public int Bottom
		{
			get
			{
				// While the sides are uniform the stale _bottom field is ignored; setting Top
				// alone therefore moves Bottom too until another side is set.
				if (_set == false)
				{
					return _top;
				}
				return _bottom;
			}
			set
			{
				if (Bottom == value)
				{
					return;
				}
				// If _set was false, _left and _right may still hold old values, so the recomputed
				// flag can mark differences the getters did not show before this set.
				_bottom = value;
				_set = (_top != _left || _top != _right || _top != _bottom);
			}
		}

		/// <summary>
		/// Gets or sets the padding size value for the left edge of the chart area, specified in pixels.
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		public int Left
		{
			get
			{
				if (_set == false)
				{
					return _top;
				}
				return _left;
			}
			set
			{
				if (Left == value)
				{
					return;
				}
				_left = value;
				_set = (_top != _left || _top != _right || _top != _bottom);
			}
		}

		/// <summary>
		/// Gets or sets the padding size value for the right edge of the chart area, specified in pixels.
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		public int Right
		{
			get
			{
				if (_set == false)
				{
					return _top;
				}
				return _right;
			}
			set
			{
				if (Right == value)
				{
					return;
				}
				_right = value;
				_set = (_top != _left || _top != _right || _top != _bottom);
			}
		}

		/// <summary>
		/// Gets or sets the padding size value for the top edge of the chart area, specified in pixels.
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		public int Top
		{
			// Top is never redirected, because _top is where the shared size lives when _set is
			// false.
			get { return _top; }
			set
			{
				if (_top == value)
				{
					return;
				}
				_top = value;
				_set = (_top != _left || _top != _right || _top != _bottom);
			}
		}

		/// <summary>
		/// Inner value (Left + Right).
		/// </summary>
		[Browsable(false)]
		public int Horizontal => Left + Right;

		/// <summary>
		/// Inner value (Top + Bottom).
		/// </summary>
		[Browsable(false)]
		public int Vertical => Top + Bottom;

		/// <summary>
		/// Inner value (Horizontal / Vertical).
		/// </summary>
		[Browsable(false)]
		public Size Size => new Size(Horizontal, Vertical);

		#endregion

		#region Operators

		/// <summary>
		/// Verifies that the <paramref name="p1"/> padding size and the <paramref name="p2"/> padding size are equal.
		/// </summary>
		public static bool operator ==(Padding p1, Padding p2)
		{
			// Compares through the properties, not fields, so two paddings that report the same
			// four sides are equal even when their hidden unused fields differ.
			if (p1.Left != p2.Left) return false;
			if (p1.Top != p2.Top) return false;
			if (p1.Right != p2.Right) return false;
			return p1.Bottom == p2.Bottom;
		}

		/// <summary>
		/// Verifies that the <paramref name="p1"/> padding size and the <paramref name="p2"/> padding size are not equal.
		/// </summary>
		public static bool operator !=(Padding p1, Padding p2)
		{
			return !(p1 == p2);
		}
		#endregion

		#region IEquatable<Padding> Members

		/// <summary>
		/// Determines whether the specified <paramref name="padding"/> is equal to the current <b>Padding</b>.
		/// </summary>
		/// <param name="padding">The <see cref="Padding"/> to compare with the current <b>Padding</b>.</param>
		/// <returns>True if the specified object is equal to the current <b>Padding</b>; otherwise, false.</returns>
		public bool Equals(Padding padding) => padding == this;

		#endregion

		#region Overrides

		/// <summary>
		/// Determines whether the specified <paramref name="obj"/> is equal to the current <b>Padding</b>.
		/// </summary>
		/// <param name="obj">The <paramref name="obj"/> to compare with the current <b>Padding</b>.</param>
		/// <returns>True if the specified object is equal to the current <b>Padding</b>; otherwise, false.</returns>
		public override bool Equals(object obj) => obj is Padding && (Padding)obj == this;

		/// <summary>
		/// Returns a hash code for this instance.
		/// </summary>
		/// <returns>A hash code for this instance.</returns>
		public override int GetHashCode()
		{
			// Hashes the raw fields, which may differ between paddings that == treats as equal
			// when _set is false.
			int hash = 0;
			hash = 29 * hash + _top;
			hash = 29 * hash + _left;
			hash = 29 * hash + _right;
			hash = 29 * hash + _bottom;

			return hash;
		}
		#endregion

		#region Nested Classes

		internal sealed class PaddingConverter : TypeConverter
		{
			public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) =>
				sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);

			public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) =>
				destinationType == typeof(string) || base.CanConvertTo(context, destinationType);

			public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
			{
				var str = value as string;
				if (str != null)
				{
					var text = str.Trim();
					if (text.Length == 0)
					{
						// Blank text yields null, not Padding.Empty.
						return null;
					}
					// The culture's list separator splits the text, so "1, 2, 3, 4" needs a comma
					// in the en-US culture and a semicolon in cultures that use it; the int
					// converter tolerates the spaces ConvertTo inserts.
					string[] array = text.Split(new[] { culture.TextInfo.ListSeparator[0] });
					if (array.Length != 4)
					{
						throw new ArgumentException(Strings.InvalidType, text);
					}
					int[] array2 = new int[array.Length];
					TypeConverter converter = TypeDescriptor.GetConverter(typeof(int));
					for (int i = 0; i < array2.Length; i++)
					{
						array2[i] = (int)converter.ConvertFromString(context, culture, array[i]);
					}
					return new Padding(array2[0], array2[1], array2[2], array2[3]);
				}
				return base.ConvertFrom(context, culture, value);
			}

			public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
			{
				if (destinationType == null)
				{
					throw new ArgumentNullException("destinationType");
				}
				if (value != null)
				{
					var accessor = new PaddingAccessor(value);
					if (destinationType == typeof(string))
					{
						TypeConverter converter = TypeDescriptor.GetConverter(typeof(int));
						string[] values = new string[]
						{
							converter.ConvertToString(context, culture, accessor.LeftValue),
							converter.ConvertToString(context, culture, accessor.TopValue),
							converter.ConvertToString(context, culture, accessor.RightValue),
							converter.ConvertToString(context, culture, accessor.BottomValue)
						};
						// Output like "1, 2, 3, 4" round-trips through ConvertFrom in the same
						// culture.
						return string.Join(culture.TextInfo.ListSeparator + " ", values);
					}
				}
				return base.ConvertTo(context, culture, value, destinationType);
			}

			public override object CreateInstance(ITypeDescriptorContext context, System.Collections.IDictionary propertyValues)
			{
				if (context == null)
				{
					throw new ArgumentNullException(nameof(context));
				}

				if (propertyValues == null)
				{
					throw new ArgumentNullException(nameof(propertyValues));
				}

				var padding = new PaddingAccessor(context.PropertyDescriptor.GetValue(context.Instance));
				var newPadding = (int)propertyValues[nameof(All)];
				// The grid passes every sub-property at once; a changed All wins and resets all
				// four sides, otherwise the individual sides are used.
				if (padding.AllValue != newPadding)
				{
					return new Padding(newPadding);
				}

				return new Padding(
					(int)propertyValues[nameof(Left)],
					(int)propertyValues[nameof(Top)],
					(int)propertyValues[nameof(Right)],
					(int)propertyValues[nameof(Bottom)]
					);
			}

			public override bool GetCreateInstanceSupported(ITypeDescriptorContext context) => true;

			public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes) =>
					TypeDescriptor.GetProperties(typeof(Padding), attributes).Sort(new[] { nameof(Left), nameof(Top), nameof(Right), nameof(Bottom), nameof(All) });

			public override bool GetPropertiesSupported(ITypeDescriptorContext context) => true;

			internal class PaddingAccessor : ExpressionPropertyAccessor
			{
				private readonly object _instance;

				public PaddingAccessor(object instance)
				{
					_instance = instance;
				}

				public int AllValue
				{
					get
					{
						// The lambda reads a captured local rather than its parameter, so the
						// expression names the member to look up on _instance.
						Padding captured = default(Padding);
						return GetPropertyValue<Padding, int>(_instance, padding => captured.All);
					}
				}

				public int LeftValue
				{
					get
					{
						Padding captured = default(Padding);
						return GetPropertyValue<Padding, int>(_instance, padding => captured.Left);
					}
				}

				public int RightValue
				{
					get
					{
						Padding captured = default(Padding);
						return GetPropertyValue<Padding, int>(_instance, padding => captured.Right);
					}
				}

				public int TopValue
				{
					get
					{
						Padding captured = default(Padding);
						return GetPropertyValue<Padding, int>(_instance, padding => captured.Top);
					}
				}

				public int BottomValue
				{
					get
					{
						Padding captured = default(Padding);
						return GetPropertyValue<Padding, int>(_instance, padding => captured.Bottom);
					}
				}
			}
		}
		#endregion
	}
}
