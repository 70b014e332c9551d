/*
 * A boolean that may also be unset, with conversion for property editing, ordering and XML
 * loading. The converter turns trimmed empty text or one resource string into the unset value and
 * hands other text to BooleanConverter. Equality, the == and != operators and CompareTo all go
 * through CompareNullableBooleans, which ranks unset below false and false below true. The XML
 * constructor reads only the inner text of the document's first node.
 */
using GrapeCity.QuaveRen.Chart.Rendering;
using System;
using System.Collections;
using System.ComponentModel;
using System.Xml;
namespace GrapeCity.QuaveRen.Chart
{
	[Serializable]
	[TypeConverter(typeof(NullableBoolean.NullableBooleanConverter))]
	public struct NullableBoolean : IComparable
	{
		internal sealed class NullableBooleanConverter : BooleanConverter
		{
			private StandardValuesCollection values;
			/// <summary>
			/// Text that BooleanConverter cannot parse makes the base call throw, so only empty
			/// text, the marker string or a boolean word gets through.
			/// </summary>
			public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
			{
				if (value is String)
				{
					String strVal = ((String)value).Trim();
					if (strVal == null || strVal.Length == 0 || strVal == ResourceStrings.GetString(31328))
					{
						return new NullableBoolean();
					}
					else
					{
						return new NullableBoolean((bool)(base.ConvertFrom(context, culture, value)));
					}
				}
				return base.ConvertFrom(context, culture, value);
			}
			public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
			{
				if (destinationType == typeof(string))
				{
					NullableBooleanAccessor accessor = new NullableBooleanAccessor(value);
					if (accessor.IsValueSet)
					{
						return accessor.ContainedValue.ToString();
					}
					else
					{
						// Unset values are shown in the editor as a resource string, while
						// ToString gives an empty string for them.
						return ResourceStrings.GetString(31335);
					}
				}
				return base.ConvertTo(context, culture, value, destinationType);
			}
			public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
			{
				// The list is built once per converter instance and then reused; its null entry is
				// the choice for the unset state.
				if (values == null)
				{
					values = new StandardValuesCollection(new Object[]{
						null,
						new NullableBoolean(true),
						new NullableBoolean(false)
					});
				}
				return values;
			}

			private const string NullValueString = "Auto";

			internal class NullableBooleanAccessor : ExpressionQueryBase
			{
				readonly object target; public NullableBooleanAccessor(Object value) { target = value; }
				public bool IsValueSet { get { return ExpressionQueryBase.Query<NullableBoolean, bool>(target, xe => xe.HasValue); } }
				public bool ContainedValue { get { return ExpressionQueryBase.Query<NullableBoolean, bool>(target, xe => xe.Value); } }
			}
		}

		bool _hasValue;
		bool _value;

		public NullableBoolean(bool value)
		{
			_hasValue = true;
			_value = value;
		}
			
		/// <summary>
		/// Example: a unset and b set to true gives -1; both set to false and true gives -1; two
		/// unset values give 0.
		/// </summary>
		private static int CompareNullableBooleans(NullableBoolean a, NullableBoolean b)
		{
			if (a._hasValue)
			{
				if (b._hasValue)
				{
					return Comparer.Default.Compare(a._value, b._value);
				}
				else
				{
					return 1;
				}
			}
			else if (b._hasValue)
			{
				return -1;
			}
			return 0;
		}

		public static implicit operator NullableBoolean(bool value)
		{
			return new NullableBoolean(value);
		}

		/// <summary>
		/// No _hasValue check is made, so an unset value converts to false.
		/// </summary>
		public static explicit operator bool(NullableBoolean value)
		{
			return value._value;
		}
		
		/// <summary>
		/// Both branches reach the same comparison, so the result does not depend on operand order;
		/// two unset values are equal.
		/// </summary>
		public static bool operator ==(NullableBoolean x, NullableBoolean y)
		{
			if (x._hasValue)
			{
				return x.Equals(y);
			}
			else
			{
				return y.Equals(x);
			}
		}

		public static bool operator !=(NullableBoolean x, NullableBoolean y)
		{
			if (x._hasValue)
			{
				return !x.Equals(y); 
			}
			else
			{
				return !y.Equals(x);
			}
		}
		
		/// <summary>
		/// A boxed plain bool is not a NullableBoolean, so it is never equal here, even when the
		/// value matches.
		/// </summary>
		public override bool Equals(object other)
		{
			return other is NullableBoolean && CompareTo((NullableBoolean) other) == 0;
		}

		public bool Equals(NullableBoolean other)
		{
			return (CompareNullableBooleans(this, other) == 0);
		}
		
		public override int GetHashCode()
		{
			if (!_hasValue)
			{
				return 0;
			}
			return _value.GetHashCode();
		}

		public override string ToString()
		{
			if (_hasValue)
			{
				return _value.ToString();
			}
			return String.Empty;
		}

		/// <summary>
		/// Unboxing fails for any other type, and for null, so this throws instead of returning a
		/// sign.
		/// </summary>
		int IComparable.CompareTo(object obj)
		{
			return CompareTo((NullableBoolean) obj);
		}

		public int CompareTo(NullableBoolean other)
		{
			return CompareNullableBooleans(this, other);
		}
		
		public NullableBoolean(string xml)
			: this(xml, null)
		{
		}
		public NullableBoolean(string xml, GraphXmlSerializationContext context)
		{
			_hasValue = false;
			_value = false;
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			doc.Load(new System.IO.StringReader(xml));
			// Example: "<b>True</b>" sets the value to true; empty text or text that TryParse
			// rejects leaves the value unset.
			if (doc.FirstChild != null)
			{
				string s = doc.FirstChild.InnerText;
				if (!String.IsNullOrEmpty(s))
				{
					_hasValue = Boolean.TryParse(s, out _value);
				}
			}
		}
		
		/// <summary>
		/// Gets a value indicating whether the current NullableBoolean object holds a value.
		/// </summary>
		public bool HasValue { get { return _hasValue; } }
		/// <summary>
		/// gets the value of the current NullableBoolean boolean value.
		/// </summary>
		public bool Value { get { return _value; } }
	}
}
