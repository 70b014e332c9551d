/*
 * Represents a three-state boolean: true, false, or no value at all, which is what
 * default(NullableBoolean) holds. Values come from the bool constructor or implicit conversion,
 * from XML text, or from the nested BooleanConverter. That converter maps a blank string, or one
 * table entry, to no value and reads any other string as a boolean. Equality, ordering and hashing
 * all go through CompareValues, where no value sorts before false and false before true.
 */
using GrapeCity.QuaveRen.Chart.Rendering;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.IO;
using System.Linq.Expressions;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;

namespace GrapeCity.QuaveRen.Chart
{
	[Serializable]
	[TypeConverter(typeof(NullableBooleanConverter))]
	public struct NullableBoolean : IComparable
	{
		internal sealed class NullableBooleanConverter : BooleanConverter
		{
			/// <summary>
			/// Reads HasValue and Value from the wrapped object by passing the inherited
			/// GetPropertyValue a lambda expression that names the matching getter.
			/// </summary>
			internal class ExpressionValueReader : ExpressionPropertyAccessor
			{
				internal sealed class HasValueClosure
				{
					public NullableBoolean Target;
				}

				internal sealed class ValueClosure
				{
					public NullableBoolean Target;
				}

				private readonly object source;

				public ExpressionValueReader(object source)
				{
					this.source = source;
				}

				public bool HasValueFlag
				{
					get
					{
						HasValueClosure closure = new HasValueClosure();
						closure.Target = default(NullableBoolean);
						ParameterExpression parameterExpression = Expression.Parameter(typeof(NullableBoolean), StringTable.GetString(35655));
						MemberExpression body = Expression.Property(Expression.Field(Expression.Constant(closure, typeof(HasValueClosure)), typeof(HasValueClosure).GetField("Target")), typeof(NullableBoolean).GetMethod("get_HasValue", new Type[0]));
						return GetPropertyValue<NullableBoolean, bool>(source, Expression.Lambda<Func<NullableBoolean, bool>>(body, new ParameterExpression[1]
						{
							parameterExpression
						}));
					}
				}

				public bool ValueFlag
				{
					get
					{
						ValueClosure closure = new ValueClosure();
						closure.Target = default(NullableBoolean);
						ParameterExpression parameterExpression = Expression.Parameter(typeof(NullableBoolean), StringTable.GetString(35653));
						MemberExpression body = Expression.Property(Expression.Field(Expression.Constant(closure, typeof(ValueClosure)), typeof(ValueClosure).GetField("Target")), typeof(NullableBoolean).GetMethod("get_Value", new Type[0]));
						return GetPropertyValue<NullableBoolean, bool>(source, Expression.Lambda<Func<NullableBoolean, bool>>(body, new ParameterExpression[1]
						{
							parameterExpression
						}));
					}
				}
			}

			private TypeConverter.StandardValuesCollection standardValues;

			private const string AutoText = "Auto";

			public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
			{
				string text = value as string;
				if (text != null)
				{
					// Surrounding whitespace is ignored for the no-value check, so "  " gives no
					// value. Any other string goes to BooleanConverter, which throws for text it
					// cannot read as a boolean.
					string text2 = ((string)value).Trim();
					if (text2 == null || text2.Length == 0 || text2 == StringTable.GetString(35641))
					{
						NullableBoolean result = default(NullableBoolean);
						return result;
					}
					return new NullableBoolean((bool)base.ConvertFrom(context, culture, value));
				}
				return base.ConvertFrom(context, culture, value);
			}

			public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
			{
				if (destinationType == typeof(string))
				{
					ExpressionValueReader valueReader = new ExpressionValueReader(value);
					// When HasValue is false, the result is a fixed table string rather than the
					// empty string that ToString returns.
					if (valueReader.HasValueFlag)
					{
						bool value2 = valueReader.ValueFlag;
						return value2.ToString();
					}
					return StringTable.GetString(35644);
				}
				return base.ConvertTo(context, culture, value, destinationType);
			}

			public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
			{
				// Built once per converter and then reused; null stands for the no-value choice.
				if (standardValues == null)
				{
					standardValues = new TypeConverter.StandardValuesCollection(new object[3]
					{
						null,
						new NullableBoolean(true),
						new NullableBoolean(false)
					});
				}
				return standardValues;
			}
		}

		private bool _hasValue;

		private bool _value;

		public NullableBoolean(bool value)
		{
			_hasValue = true;
			_value = value;
		}

		public NullableBoolean(string xml)
			: this(xml, null)
		{
		}

		public NullableBoolean(string xml, GraphXmlSerializationContext context)
		{
			// Assigning default first makes every field definitely assigned before the constructor
			// touches the struct's members.
			this = default(NullableBoolean);
			_value = false;
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.XmlResolver = null;
			xmlDocument.Load(new StringReader(xml));
			if (xmlDocument.FirstChild != null)
			{
				string innerText = xmlDocument.FirstChild.InnerText;
				// HasValue is true only when the text parses. For example, <b>True</b> gives
				// HasValue true and Value true, while <b>yes</b> leaves both false because
				// TryParse writes false on failure.
				_hasValue = (!string.IsNullOrEmpty(innerText) && bool.TryParse(innerText, out _value));
			}
		}

		/// <summary>
		/// No value sorts below any value, and two values compare as booleans with false before
		/// true. Example: no value against false returns -1, and true against false gives a
		/// positive result.
		/// </summary>
		private static int CompareValues(NullableBoolean x, NullableBoolean y)
		{
			if (x._hasValue)
			{
				if (y._hasValue)
				{
					return Comparer.Default.Compare(x._value, y._value);
				}
				return 1;
			}
			if (y._hasValue)
			{
				return -1;
			}
			return 0;
		}

		public static implicit operator NullableBoolean(bool value)
		{
			return new NullableBoolean(value);
		}

		public static explicit operator bool(NullableBoolean value)
		{
			// Returns the stored bool without checking HasValue, so an instance with no value
			// converts to false.
			return value._value;
		}

		public static bool operator ==(NullableBoolean x, NullableBoolean y)
		{
			// Both branches end in CompareValues, which is symmetric, so two no-value instances
			// are equal and no value never equals false.
			if (x._hasValue)
			{
				return x.Equals(y);
			}
			return y.Equals(x);
		}

		public static bool operator !=(NullableBoolean x, NullableBoolean y)
		{
			if (x._hasValue)
			{
				return !x.Equals(y);
			}
			return !y.Equals(x);
		}

		public override bool Equals(object other)
		{
			// Null, or an object of any other type, is never equal.
			return other is NullableBoolean && CompareTo((NullableBoolean)other) == 0;
		}

		public bool Equals(NullableBoolean other)
		{
			return CompareValues(this, other) == 0;
		}

		public override int GetHashCode()
		{
			// Equal instances hash alike: every no-value instance gives 0.
			if (!_hasValue)
			{
				return 0;
			}
			return _value.GetHashCode();
		}

		public override string ToString()
		{
			if (!_hasValue)
			{
				return string.Empty;
			}
			return _value.ToString();
		}

		int IComparable.CompareTo(object other)
		{
			// The cast throws for anything that is not a boxed NullableBoolean, including null.
			return CompareTo((NullableBoolean)other);
		}

		public int CompareTo(NullableBoolean other)
		{
			return CompareValues(this, other);
		}

		public bool HasValue
		{
			get
			{
				return _hasValue;
			}
		}

		public bool Value
		{
			get
			{
				// Reads false when HasValue is false.
				return _value;
			}
		}
	}
}
